using UnityEngine;

public class DisplayLevel : MonoBehaviour {
	public string m_Level;
	// Use this for initialization
	void Start () {
		// Uses the first active GUICallbacks object; its CurrentLevel/Label shows the level text.
		GameObject current = System.Array.Find(GameObject.FindObjectsOfType<GUICallbacks>(), delegate(GUICallbacks x){return x.gameObject.activeSelf;}).gameObject;
		Utility.RecurseFind("Label", Utility.RecurseFind("CurrentLevel", current.transform)).gameObject.GetComponent<UILabel>().text = "Level: " + m_Level; 
	}
	
	// Update is called once per frame
	void Update () {
	}
}
