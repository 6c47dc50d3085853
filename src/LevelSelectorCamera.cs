/*
 * Drives the level-select camera. Each frame it follows its look-at target and clamps the view.
 * Unless the settings overlay is open, the pointer is over UI, or a level is loading, it turns
 * stick steps, accept presses, mouse clicks and short taps into selection moves in the LevelGrid
 * or into a level start. Starting a level saves the camera position and orthographic size, fades
 * out to the node's scene, spawns a click effect and fires a "clicked" trigger through the node's
 * hierarchy. While m_Locked is set, input only starts and waits out an animation.
 */
using UnityEngine;
using System;

public class LevelSelectorCamera : CameraMovementBase
{
    ScreenTransitionHandler screenTransitionHandler;
    /// <summary>
    /// Pixels a single touch has moved since it began; a release counts as a tap only below 4.05.
    /// </summary>
    float m_MovedTotal = 0.0f;

    /// <summary>
    /// Settings overlay; while it is active, Update stops after following and clipping.
    /// </summary>
    GameObject m_GUI;
    public GameObject m_ClickEffectCompleted;
    public GameObject m_ClickEffectUnlocked;

    bool m_Locked = false;
    bool m_StartedAnim = false;

    bool m_Loading = false;

    /// <summary>
    /// Previous stick value, so a step happens only when an axis crosses the 0.1 dead zone.
    /// </summary>
    Vector2 m_LastSelectAxis = new Vector2(0, 0);
    /// <summary>
    /// Set by multi-touch or a touch over a UI widget other than the root, and cleared only when no
    /// touches remain, so the rest of that gesture can't pick a level.
    /// </summary>
    bool m_DenyLevelSelect = false;
    /// <summary>
    /// Becomes true once the mouse moves more than about a pixel, so hovering picks the selection;
    /// a stick step clears it again.
    /// </summary>
    bool m_MouseSelect = false;
    Vector2 m_LastMousePos;

    public void Start()
    {
        m_LastMousePos = Input.mousePosition;

        GUICallbacks baseGUI = Array.Find<GUICallbacks>(GameObject.FindObjectsOfType<GUICallbacks>(), x => x.gameObject.activeSelf);

        m_GUI = Utility.RecurseFind("SettingsOverlay", baseGUI.transform).gameObject;

        Application.targetFrameRate = 60;
        screenTransitionHandler = GetComponent<ScreenTransitionHandler>();
        m_Grid = GameObject.FindObjectOfType<LevelGrid>().gameObject;

        Vector4 v = SaveStateManager.Instance().m_LastWorldCamPos;

        base.Start();
    }

    /// <summary>
    /// Walks the hierarchy depth first, setting the trigger on every Animator and sending "Clicked"
    /// to objects that have a legacy Animation, with no receiver required.
    /// </summary>
    private void RecurseApplyTrigger(string a_Trigger, Transform a_Current)
    {
        Animator anim = a_Current.gameObject.GetComponent<Animator>();
        Animation animation = a_Current.gameObject.GetComponent<Animation>();

        if (anim != null)
        {
            anim.SetTrigger(a_Trigger);
        }

        if (animation != null)
        {
            a_Current.SendMessage("Clicked", SendMessageOptions.DontRequireReceiver);
        }

        for( int t = 0; t < a_Current.childCount; ++t )
        {
            RecurseApplyTrigger(a_Trigger, a_Current.GetChild(t));
        }
    }

    private void StartLevel(GameObject a_GO)
    {
        Camera cam = gameObject.GetComponent<Camera>();

        Vector3 p = transform.localPosition;
        
        // The orthographic size is packed into w beside the position.
        SaveStateManager.Instance().m_LastWorldCamPos = new Vector4(p.x, p.y, p.z, cam.orthographicSize);


        screenTransitionHandler.FadeOut(a_GO.GetComponent<LevelNode>().Level, 0.1f);

        LevelNode node = a_GO.GetComponent<LevelNode>();
        if (node.CurrentLevelState == LevelState.Completed || node.CurrentLevelState == LevelState.JustCompleted)
        {
            Instantiate(m_ClickEffectCompleted, a_GO.transform.position, Quaternion.identity);
        }
        else
        {
            Instantiate(m_ClickEffectUnlocked, a_GO.transform.position, Quaternion.identity);
        }

        RecurseApplyTrigger("clicked", a_GO.transform);

        // From here on Update returns before reading input, so the level can't be started twice
        // during the fade.
        m_Loading = true;
    }


    void Update()
    {
        HandleLookAt();
        // Called before the early returns so the view stays clamped while input is blocked, and
        // again after pan and zoom.
        Clip();

        if (m_GUI.activeSelf || UICamera.isOverUI)
        {
            return;
        }

        if (m_Loading) return;

        if(m_Locked)
        {
            m_CurPan = Input.mousePosition;
            Animation anim = GetComponent<Animation>();

            // Any key or touch plays the animation once; the lock lifts on the first frame after
            // it has played and stopped.
            if(Input.anyKeyDown || Input.touchCount > 0)
            {
                if (!anim.isPlaying)
                {
                    anim.Play();
                    m_StartedAnim = true;
                }

                return;
            }

            if( !anim.isPlaying && m_StartedAnim)
            {
                m_Locked = false;
            }

            return;
        }



        if ((m_LastMousePos - new Vector2(Input.mousePosition.x, Input.mousePosition.y)).magnitude > 1.01f)
            m_MouseSelect = true;

        m_LastMousePos = Input.mousePosition;

        Camera cam = gameObject.GetComponent<Camera>();
        
        Vector2 s = MappedInput.Instance().m_Move.Value;
        Point2DI move = new Point2DI(0, 0);
        // Edge detection: s.x going from -0.05 to -0.8 gives move.X = -1, but holding -0.8 on the
        // next frame gives nothing until the stick returns past -0.1.
        if (s.x < -0.1f && m_LastSelectAxis.x >= -0.1f)
            move.X = -1;
        else if (s.x > 0.1f && m_LastSelectAxis.x <= 0.1f)
            move.X = 1;

        if (s.y > 0.1f && m_LastSelectAxis.y <= 0.1f)
            move.Y = 1;
        else if (s.y < -0.1f && m_LastSelectAxis.y >= -0.1f)
            move.Y = -1;

        m_LastSelectAxis = s;

        if (!move.Equals(new Point2DI(0, 0)) )
        {
            m_MouseSelect = false;
            LevelGrid grid = m_Grid.GetComponent<LevelGrid>();
            
            Point2DI selIdx = grid.GetSelected() + move;
            GameObject selected = grid.GetCell(selIdx);
            // Moves into empty, inactive or locked cells are ignored, so the selection stays where
            // it was.
            if ( selected != null && selected.activeSelf && selected.GetComponent<LevelNode>().CurrentLevelState != LevelState.Locked)
            {
                m_TargetLookAt = selected;
                grid.SetSelected(selIdx);
            }
        }

        if (MappedInput.Instance().m_Accept.WasPressed)
        {
            LevelGrid grid = m_Grid.GetComponent<LevelGrid>();
            GameObject curSelected = grid.GetCell(grid.GetSelected());
            StartLevel(curSelected);
            return;
        }

        HandleZoom();
        HandlePan();
        Clip();

        // Null means no click or tap landed this frame.
        Point2DI pressedLevel = null;
        if( Input.touchCount == 0)
        {
            m_DenyLevelSelect = false;
        }
        else if( Input.touchCount > 1 || (UICamera.hoveredObject != null && UICamera.hoveredObject.GetComponent<UIRoot>() == null) )
        {
            m_DenyLevelSelect = true;
        }

        // Mouse clicks count only when nothing in the UI is hovered or the hovered object is the
        // UI root.
        if ( (Input.GetMouseButtonDown(0) && ((UICamera.hoveredObject == null || UICamera.hoveredObject.GetComponent<UIRoot>() != null))) )
        {
            pressedLevel = new Point2DI(ScreenToXYPlane(Input.mousePosition));
        }
        else if (Input.touchCount == 1 && !m_DenyLevelSelect)
        {
            Touch t = Input.touches[0];

            if (t.phase == TouchPhase.Began)
            {
                m_MovedTotal = 0;
            }
            else if (t.phase == TouchPhase.Moved)
            {
                m_MovedTotal += t.deltaPosition.magnitude;
            }
            else if (t.phase == TouchPhase.Ended && m_MovedTotal < 4.05f)
            {
                pressedLevel = new Point2DI(ScreenToXYPlane(t.position));
            }
        }

        LevelGrid gridB = m_Grid.GetComponent<LevelGrid>();

        if (pressedLevel != null)
        {
            GameObject go = gridB.GetCell(pressedLevel);
            if (go != null && go.activeSelf)
            {
                LevelNode levelNode = go.GetComponent<LevelNode>();
                if (levelNode != null && levelNode.CurrentLevelState > LevelState.Locked)
                {
                    StartLevel(go);
                }
            }
        }

        // With no click, the cell under the mouse is used for hover selection.
        if( pressedLevel == null )
        {
            pressedLevel = new Point2DI(ScreenToXYPlane(Input.mousePosition));
        }

        // Hover selection only applies after real mouse movement and to active cells that are not
        // locked.
        if (m_MouseSelect && !pressedLevel.Equals(gridB.GetSelected()))
        {
            GameObject go = gridB.GetCell(pressedLevel);

            if (go != null && go.activeSelf && go.GetComponent<LevelNode>().CurrentLevelState > LevelState.Locked)
            {
                gridB.SetSelected(pressedLevel);
            }
        }
    }
}
