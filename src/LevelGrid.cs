/*
 * Builds the level selector map from its child LevelNode objects, keying each by a Point2DI made
 * from its local position. It aims the camera and places the selector on the level last played, or
 * on m_StartLevel. In Start it may first unlock the final level when all required levels are
 * complete. It then messages every child with DoUnlocks and, afterwards, ApplyGraphics, so nodes
 * can read each other's states. Without the full version, it shows the buy prompt once no free
 * level is at JustCompleted or earlier. Last, it clears the last-level and step fields in
 * SaveStateManager, and GetCell and SetSelected let other code move the selector over the grid.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level grids.
/// Contains a preset grid of levels
/// This shows the progression of the levels
/// </summary>
public class LevelGrid : MonoBehaviour {

	// Where to move the camera at the start
	public string m_StartLevel="Start_02";
	public float m_UnlockOffset = 0.5f;
	public float m_UnlockOffsetIncrease = 0.3f;

	public GameObject m_Selector;
	private GameObject m_InstSelector;

	/// <summary>
	/// Grid containing all of the bits
	/// </summary>
	private SortedDictionary<Point2DI, GameObject> m_Grid 
		= new SortedDictionary<Point2DI, GameObject>();

	/// <summary>
	/// Whether nor the grid has been applied to set anything graphically
	/// Only do when scene is first loaded so not random
	/// </summary>
	private bool m_AppliedGraphics = false;

	public List<string> m_FinalRequiresCompleted = new List<string>();
	public string m_FinalLevel;

    public GameObject sfx_selectorMove;

	// Use this for initialization
	void Start () {

		string startLevel;
		// LastLevelLoaded is empty on first launch and can name the selector itself. Both cases
		// fall back to m_StartLevel.
		if (SaveStateManager.Instance().LastLevelLoaded.Length != 0 && SaveStateManager.Instance().LastLevelLoaded != "LevelSelector")
        {
			startLevel = SaveStateManager.Instance().LastLevelLoaded;
        }
        else
        {
            startLevel = m_StartLevel;
        }

		// Stick all levels in the grid
		for (int i =0; i < transform.childCount; ++i) {
			GameObject curObj = transform.GetChild(i).gameObject;
			LevelNode node = curObj.GetComponent<LevelNode>();


			if(node != null)
			{
				// SortedDictionary.Add throws if two children produce the same Point2DI key, so
				// each cell holds one level.
				m_Grid.Add(new Point2DI(curObj.transform.localPosition), curObj); 
				if(node.Level == startLevel)
				{
                    // m_InstSelector is created only here, so GetSelected and SetSelected depend
                    // on some node's Level matching startLevel.
                    GameObject.Find("Main Camera").GetComponent<LevelSelectorCamera>().SetLookAt(curObj);
					//Create a Selector attach and position
					m_InstSelector = GameObject.Instantiate(m_Selector, Vector3.zero, Quaternion.identity) as GameObject;
					m_InstSelector.transform.parent = transform;
					m_InstSelector.transform.localPosition = curObj.transform.localPosition;
				}
			}
		}

		if(SaveStateManager.Instance().GetState(m_FinalLevel) == LevelState.Locked){
			// Also check if the required levels are complete

			bool allComplete = true;
			foreach(string level in m_FinalRequiresCompleted){
				// This relies on the LevelState ordering: any state ordered before Completed
				// counts as unfinished.
				if(SaveStateManager.Instance().GetState(level) < LevelState.Completed)
				{
					allComplete = false;
					break;
				}

			}

			if(allComplete){

				// JustUnlocked is saved before the DoUnlocks pass below, so the final node can
				// play its unlock on this visit.
				SaveStateManager.Instance().SetState(m_FinalLevel, LevelState.JustUnlocked);
			}
 		}


		// Do this second to allow the grid to be completely populated
		// Updates the levels with states from save data
		for (int i =0; i < transform.childCount; ++i) {
			transform.GetChild(i).SendMessage("DoUnlocks", SendMessageOptions.DontRequireReceiver);

		}

		// Perform graphics setup
		for (int i =0; i < transform.childCount; ++i) {
				transform.GetChild(i).SendMessage("ApplyGraphics", SendMessageOptions.DontRequireReceiver);
			
		}

        if (!SaveStateManager.Instance().IsFull)
        {
            bool allTutorial = true;

            LevelNode[] curLvls = GetComponentsInChildren<LevelNode>();
            foreach (LevelNode curLvl in curLvls)
            {

                // Any level playable without the full version that is still at JustCompleted or
                // earlier in the enum order means free content remains.
                if (curLvl.CurrentLevelState <= LevelState.JustCompleted && !curLvl.m_FullOnly)
                {
                    allTutorial = false;
                }
            }


            if (allTutorial)
            {

                Transform st = Utility.RecurseFind("BuyFullPrompt", FindObjectOfType<GUICallbacks>().transform);
                if (st != null)
                {
                    st.gameObject.SetActive(true);
                }
            }
        }

		// Cleanup
		SaveStateManager.Instance ().LastLevelLoaded = string.Empty;
		// Clears the stored MemoryStream list and step counter once play returns to the selector.
		SaveStateManager.Instance ().m_SavedStates = new List<System.IO.MemoryStream> ();
		SaveStateManager.Instance ().m_Step = 0;
	}

	public void Update(){
	}



	/// <summary>
	/// Raises the application quit event.
	/// </summary>
	private void OnApplicationQuit(){
		SaveStateManager.Instance ().Save ();
	}


	/// <summary>
	/// Which cell is currently selected.
	/// </summary>
	/// <returns>The selected.</returns>
	public Point2DI GetSelected(){
		return new Point2DI(m_InstSelector.transform.localPosition);
	}

	/// <summary>
	/// Sets the selected cell
	/// </summary>
	/// <param name="a_Cell">A cell.</param>
	public void SetSelected(Point2DI a_Cell){
		// GetCell returns null for an empty cell, so callers must pass a cell that holds a level.
		m_InstSelector.transform.localPosition = GetCell (a_Cell).transform.localPosition;
        GameObject.Instantiate(sfx_selectorMove);
	}

	/// <summary>
	/// Given a cell, returns the game object from the grid (if exists)
	/// otherwise null
	/// </summary>
	/// <returns>The cell in the grid.</returns>
	public GameObject GetCell(Point2DI a_Cell){
		return m_Grid.ContainsKey (a_Cell) ? m_Grid [a_Cell] : null;
	}
}
