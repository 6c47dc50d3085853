using UnityEngine;

public class SplashToWorldmap : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		bool anyKey = Input.anyKeyDown;
		if(anyKey || Input.touchCount > 0)
		{
			// Loads build index 1 on any key press or touch.
			Application.LoadLevel(1);
		}
	}
}
