/*
 * Records m_TileSet as the last loaded tile set on start, and attaches an empty handler to
 * FinnishedLevel when a GridLogic object exists.
 */
using UnityEngine;

public class TitleScreenSaver : MonoBehaviour {

	public string m_TileSet;
	public string m_TilesetName;
	
	// Use this for initialization
	void Start () {
		SaveStateManager.Instance().LastTileSetLoaded = m_TileSet;
		GameObject gl = GameObject.Find("GridLogic");
		if(gl != null)
		{
			gl.GetComponent<GridLogic>().FinnishedLevel += LevelCompleted;
		}
	}

	void LevelCompleted()
	{
	
	}
}
