/*
 * Returns to a title screen on the frame after any key goes down, fading out through the named
 * camera's ScreenTransitionHandler.
 */
using UnityEngine;

public class AnyKeyToScene : MonoBehaviour {
	public string m_Camera;
	bool m_AnyKey = false;

	// Update is called once per frame
	void Update () {
		// m_AnyKey holds last frame's anyKeyDown, so this fires once per press. An empty
		// LastTileSetLoaded falls back to T1_TitleScreen.
		if(m_AnyKey && !Input.anyKeyDown) {
			ScreenTransitionHandler gCamScreenTransitionHandler = GameObject.Find(m_Camera).GetComponent<ScreenTransitionHandler>();
			string lastTileSet = SaveStateManager.Instance().LastTileSetLoaded;
			gCamScreenTransitionHandler.FadeOut(lastTileSet.Length > 0 ? lastTileSet+"_TitleScreen" : "T1_TitleScreen", 0.1f);
		}
		m_AnyKey = Input.anyKeyDown;
		
	}
}
