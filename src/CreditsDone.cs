/*
 * Returns to a title screen when a touch begins or mapped Cancel or Menu is pressed.
 */
using UnityEngine;

public class CreditsDone : MonoBehaviour {

	// Update is called once per frame
	public void Update () {
		bool touchPressed = false;
		foreach(Touch t in Input.touches){
			if(t.phase == TouchPhase.Began)
				touchPressed = true;
		}
		if(touchPressed || MappedInput.Instance().m_Cancel.WasPressed || MappedInput.Instance().m_Menu.WasPressed)
		{
			Done();
		}	
	}
	
	public void Done()
	{
		// Needs an object named "Main Camera" with a ScreenTransitionHandler; an empty
		// LastTileSetLoaded falls back to T1_TitleScreen.
		ScreenTransitionHandler gCamScreenTransitionHandler = GameObject.Find("Main Camera").GetComponent<ScreenTransitionHandler>();
		string lastTileSet = SaveStateManager.Instance().LastTileSetLoaded;
		gCamScreenTransitionHandler.FadeOut(lastTileSet.Length > 0 ? lastTileSet+"_TitleScreen" : "T1_TitleScreen", 0.1f);
		
	}
}
