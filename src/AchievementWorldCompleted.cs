using UnityEngine;

public class AchievementWorldCompleted : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		// Throws if there is no GridLogic object in the scene.
		GameObject.Find ("GridLogic").GetComponent<GridLogic> ().FinnishedLevel += LevelCompleted;
	}
	
	void LevelCompleted()
	{
	}
	
	// Update is called once per frame
	void Update () {

	}
}
