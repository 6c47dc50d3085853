/*
 * Handlers for the menu and in-level UI widgets. Start restores the saved music and SFX toggles
 * from SaveStateManager's value map and applies them. It also syncs the quality, fullscreen and
 * resolution widgets, and hides the purchase buttons once the full version is owned. Navigation
 * handlers fade out through the ScreenTransitionHandler on "GameCamera". Gameplay handlers forward
 * to GridLogic or GameCameraMovement, and become no-ops after GridLogic's FinnishedLevel event
 * sets m_LevelComplete. m_Played lets Play and BackToMap start only one transition between them.
 */
using UnityEngine;

public class GUICallbacks : MonoBehaviour {
    /// <summary>
    /// Receives the activeSelf state of the "Container" child, as raised by GUIVisibleChanged.
    /// </summary>
    public delegate void ActiveChanged(bool a_Value);

    public event ActiveChanged m_ActiveChanged;

	public void Awake () {
		// Start sends the same "Refresh" broadcast again after it has changed the toggles and the
		// resolution label.
		NGUITools.Broadcast("Refresh");
	}

    /// <summary>
    /// Subscribed to GridLogic.FinnishedLevel in Start. Nothing in this class clears the flag, so
    /// from then on Undo, Redo, Restart, the Move handlers and BackToMap all return early.
    /// </summary>
    void LevelCompleted()
    {
        m_LevelComplete = true;
    }

	public void Start () {
        // When no "GridLogic" object exists, the subscription is skipped and m_LevelComplete stays
        // false.
        GameObject l_Grid = GameObject.Find("GridLogic");
        if(l_Grid != null)
        {
            l_Grid.GetComponent<GridLogic>().FinnishedLevel += new GridLogic.FinnishedLevelDelegate(LevelCompleted);
        }

        // Music
        if(SaveStateManager.Instance().m_ValMap.ContainsKey("Music"))
        {
            // MusicState stores the value with bool.ToString, so it reads back as "True" or
            // "False"; bool.Parse throws on any other text.
            bool l_MusicVal = bool.Parse(SaveStateManager.Instance().m_ValMap["Music"]);
            Utility.RecurseFind("Music", transform).GetComponent<UIToggle>().value = l_MusicVal;
            SetMusicState(l_MusicVal);
        }

        // SFX
        if(SaveStateManager.Instance().m_ValMap.ContainsKey("SFX"))
        {
            bool l_SFXVal = bool.Parse(SaveStateManager.Instance().m_ValMap["SFX"]);
            Utility.RecurseFind("Sound", transform).GetComponent<UIToggle>().value = l_SFXVal;
            SetSFXState(l_SFXVal);
        }

        // Graphics
        if(QualitySettings.GetQualityLevel() != 0)
        {
            Transform l_T = Utility.RecurseFind("HighQuality", transform);
            if(l_T != null)
            {
                l_T.GetComponent<UIToggle>().value = false;
            }
        }

        // Once the full version is owned, both the buy and restore buttons are hidden.
        if(SaveStateManager.Instance().IsFull)
        {
            Transform l_T = Utility.RecurseFind("BuyFullButton", transform);
            if(l_T != null)
            {
                l_T.gameObject.SetActive(false);
            }

            l_T = Utility.RecurseFind("RestorePurchase", transform);
            if (l_T != null)
            {
                l_T.gameObject.SetActive(false);
            }
        }

        if(!Screen.fullScreen)
        {
            Transform l_T = Utility.RecurseFind("Fullscreen", transform);
            if(l_T != null)
            {
                l_T.GetComponent<UIToggle>().value = false;
            }
        }

        Transform l_Label = Utility.RecurseFind("DropDownList_Label", transform);
        if(l_Label != null)
        {
            // Shows the current resolution, for example "1280 x 720".
            l_Label.GetComponent<UILabel>().text = Screen.width + " x " + Screen.height;
        }

		NGUITools.Broadcast("Refresh");
	}

    /// <summary>
    /// Set by Play or BackToMap and never cleared here, so only the first of those calls starts a
    /// fade-out.
    /// </summary>
    bool m_Played = false;
	public void Play()
	{
        if(m_Played)
        {
            return;
        }

        m_Played = true;

        // The destination is "Tutorial" until the tutorial state is Completed or JustCompleted.
        // After that it is the last level loaded, or "LevelSelector" when that name is the empty
        // string.
        string l_LevelDestination = 
            SaveStateManager.Instance().GetState("Tutorial") != LevelState.Completed && SaveStateManager.Instance().GetState("Tutorial") != LevelState.JustCompleted
            ? "Tutorial"
            : (
                SaveStateManager.Instance().LastLevelLoaded.Length == 0
                ? "LevelSelector"
                : SaveStateManager.Instance().LastLevelLoaded);

        ScreenTransitionHandler l_STH = GameObject.Find("GameCamera").GetComponent<ScreenTransitionHandler>();
        // A destination that can't be loaded falls back to "LevelSelector".
        if (Application.CanStreamedLevelBeLoaded(l_LevelDestination))
        {
            l_STH.FadeOut(l_LevelDestination, 0.1f);
        }
        else
        {
            l_STH.FadeOut("LevelSelector", 0.1f);
        }
    }

    public void GoToCredits()
    {
        ScreenTransitionHandler l_STH = GameObject.Find("GameCamera").GetComponent<ScreenTransitionHandler>();
        l_STH.FadeOut("CreditsFromMenu", 0.1f);
    }

    public void Undo()
    {
        if(m_LevelComplete)
        {
            return;
        }

        // The "UndoEffect" message goes to components on this GameObject; GameCameraMovement sends
        // the same message to the settings overlay when it undoes a step.
        SendMessage("UndoEffect");

        GridLogic l_GL = GameObject.Find("GridLogic").GetComponent<GridLogic>();
        l_GL.CurrentStep--;
    }

    public void Redo()
    {
        if (m_LevelComplete)
        {
            return;
        }

        GridLogic l_GL = GameObject.Find("GridLogic").GetComponent<GridLogic>();
        // Redo never advances past MaxStep.
        if (l_GL.CurrentStep != l_GL.MaxStep)
        {
            l_GL.CurrentStep++;
        }
    }

    public void GUIVisibleChanged()
    {
        if(m_ActiveChanged != null)
        {
            // Subscribers get the active state of the "Container" child, found anew on each call.
            m_ActiveChanged(Utility.RecurseFind("Container", transform).gameObject.activeSelf);
        }
    }

    public void Restart()
    {
        if (m_LevelComplete)
        {
            return;
        }

        GameObject l_GCO = GameObject.Find("GameCamera");
        // Spawns the camera's m_RestartLevel prefab at the camera position, then rewinds the grid
        // to step 0.
        Instantiate(l_GCO.GetComponent<GameCameraMovement>().m_RestartLevel, l_GCO.transform.position, Quaternion.identity);

		
        GridLogic l_GL = GameObject.Find("GridLogic").GetComponent<GridLogic>();
        l_GL.CurrentStep = 0;
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void BackToMap()
    {
        // BackToMap shares m_Played with Play, so after either one has run, both are ignored.
        if(m_LevelComplete || m_Played)
        {
            return;
        }

        m_Played = true;

        ScreenTransitionHandler l_STH = GameObject.Find("GameCamera").GetComponent<ScreenTransitionHandler>();
        l_STH.FadeOut("LevelSelector", 0.1f);
    }

    public void MoveLeft()
    {
        if (m_LevelComplete)
        {
            return;
        }

        GameCameraMovement l_GCM = GameObject.Find("GameCamera").GetComponent<GameCameraMovement>();
        // GameCameraMovement.Move passes the unit step on only when a snake is selected and the
        // grid is resolved.
        l_GCM.Move(new Vector3(-1.0f, 0.0f, 0.0f));
    }
    public void MoveRight()
    {
        if (m_LevelComplete)
        {
            return;
        }

        GameCameraMovement l_GCM = GameObject.Find("GameCamera").GetComponent<GameCameraMovement>();
        l_GCM.Move(new Vector3(1.0f, 0.0f, 0.0f));
    }
    public void MoveUp()
    {
        if (m_LevelComplete)
        {
            return;
        }

        GameCameraMovement l_GCM = GameObject.Find("GameCamera").GetComponent<GameCameraMovement>();
        l_GCM.Move(new Vector3(0.0f, 1.0f, 0.0f));
    }
    public void MoveDown()
    {
        if (m_LevelComplete)
        {
            return;
        }

        GameCameraMovement l_GCM = GameObject.Find("GameCamera").GetComponent<GameCameraMovement>();
        l_GCM.Move(new Vector3(0.0f, -1.0f, 0.0f));
    }

    bool m_LevelComplete = false;

    /// <summary>
    /// Called by a toggle; UIToggle.current is the toggle whose change is being handled. Without a
    /// "MasterAudio" object, the value is neither saved nor applied.
    /// </summary>
    public void MusicState()
    {
		if(GameObject.Find("MasterAudio") == null) return;
    	
        if(SaveStateManager.Instance().m_ValMap.ContainsKey("Music"))
        {
            SaveStateManager.Instance().m_ValMap["Music"] = UIToggle.current.value.ToString();
        }
        else
        {
            SaveStateManager.Instance().m_ValMap.Add("Music", UIToggle.current.value.ToString());
        }

        SetMusicState(UIToggle.current.value);
    }

    public void Restore()
    {
        // FindObjectOfType already returns the component, and GetComponent gets the same type
        // again from its object.
        var IAP = FindObjectOfType<IAPStartUp>();
        if (IAP)
        {
            var MyIAP = IAP.GetComponent<IAPStartUp>();
            MyIAP.RestorePurch();
        }
    }

    public void BuyGame()
    {
        Debug.Log("Buying");
        var IAP = FindObjectOfType<IAPStartUp>();
        if (IAP)
        {
            var MyIAP = IAP.GetComponent<IAPStartUp>();
            MyIAP.BuyFull();
        }
    }

    void SetMusicState(bool a_Val)
    {
        // Music covers two playlists, and both are muted or unmuted together.
        if(a_Val)
        {
            MasterAudio.UnmutePlaylist("PlaylistController");
            MasterAudio.UnmutePlaylist("PlaylistController_Ambience");
        }
        else
        {
            MasterAudio.MutePlaylist("PlaylistController");
            MasterAudio.MutePlaylist("PlaylistController_Ambience");
        }
    }

    /// <summary>
    /// Works like MusicState, but stores the "SFX" key and drives the SFX bus.
    /// </summary>
    public void SFXState()
    {
		if(GameObject.Find("MasterAudio") == null) return;
    	
        if (SaveStateManager.Instance().m_ValMap.ContainsKey("SFX"))
        {
            SaveStateManager.Instance().m_ValMap["SFX"] = UIToggle.current.value.ToString();
        }
        else
        {
            SaveStateManager.Instance().m_ValMap.Add("SFX", UIToggle.current.value.ToString());
        }

        SetSFXState(UIToggle.current.value);
    }

    void SetSFXState(bool a_Val)
    {
        if (a_Val)
        {
            MasterAudio.UnmuteBus("SFX");
        }
        else
        {
            MasterAudio.MuteBus("SFX");
        }
    }
}
