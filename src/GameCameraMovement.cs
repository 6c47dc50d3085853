/*
 * Camera controller for the puzzle grid. It picks which snake is controlled, turns mouse drags,
 * touch taps and swipes, and mapped input axes into Snake.Move calls, and handles undo and reset.
 * It also keeps a pointer arrow at the screen edge for each off-screen goal. Start wires GridLogic
 * events: FinnishedLoad defers snake selection to the next frame, and FinnishedLevel reselects a
 * snake and fades to m_FinnishedLevel. Each frame, Update runs UpdateImpl and then places the goal
 * pointers. m_CurSnakeColor remembers the selected snake's color so FindSnake can find it again or
 * step to the next one.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCameraMovement : CameraMovementBase
{
    public enum MouseMethods { Difference, TowardsPointer };
    public MouseMethods m_MouseMethod = MouseMethods.TowardsPointer;

    public delegate void SwappedBirdDelegate();

    /// <summary>
    /// Raised only when the selection changes from one snake to another, not when the first snake
    /// is selected.
    /// </summary>
    public event SwappedBirdDelegate SwappedBird;

    /// <summary>
    /// Drag arrows shown while the mouse is held: index 0 shows the horizontal part of the drag and
    /// index 1 the vertical part.
    /// </summary>
    GameObject[] m_MoveHelperInst = new GameObject[2];
    /// <summary>
    /// m_First is the instantiated pointer and m_Second is the goal object it points at.
    /// </summary>
    struct GOPair
    {
        public GameObject m_First;
        public GameObject m_Second;

        public GOPair(GameObject a_First, GameObject a_Second)
        {
            m_First = a_First;
            m_Second = a_Second;
        }
    }
    List<GOPair> m_GoalPointersInst = new List<GOPair>();

    /// <summary>
    /// White means no color is chosen yet; FindSnake then takes the first living snake.
    /// </summary>
    Color m_CurSnakeColor = Color.white;
    ScreenTransitionHandler screenTransitionHandler;
    GameObject m_GUI;
    public GameObject m_CurSnake;
    public GameObject m_SnakeGridHelper;
    public GameObject m_FinnishedLevelEffect;
    public GameObject m_SnakeMouseMoveHelper;
    public GameObject m_UndoFailed;
    public GameObject m_UndoSucceeded;
    public GameObject m_RestartLevel;
    public GameObject m_GoalPointer;
    Vector2 m_LastMoveAxis = new Vector2(0.0f, 0.0f);

    public float m_GoalArrowPadding = 0.2f;
    public float m_GoalArrowVisibleDistance = 0.2f;

    public float m_MoveSensitivity = 0.01f;
    public float m_FinnishedFadeTime = 3.1f;
    public bool m_SupportHurry = true;
    public string m_FinnishedLevel = "LevelSelector";

    Vector3 m_Start;
    Vector2 m_StartTouch;
    /// <summary>
    /// While true, mouse-drag moves are blocked. Button-up and every touch start set it; a mouse
    /// press and ResetSnake clear it. In the touch path it picks swipe handling over the
    /// drag-to-follow branch.
    /// </summary>
    bool m_Swiping = true;

    /// <summary>
    /// Set as soon as more than one finger is down and cleared only when no touches remain, so
    /// single-finger input is ignored after a multi-touch gesture until all fingers lift.
    /// </summary>
    bool m_DenyingSingle = false;

    public Color GetCurColor()
    {
        return m_CurSnakeColor;
    }

    /// <summary>
    /// Set by GLFinnishedLoad and consumed at the start of the next UpdateImpl.
    /// </summary>
    bool m_FindSnake = false;
    /// <summary>
    /// Once set by FinnishedLevel, UpdateImpl only handles presses that hurry the fade.
    /// </summary>
    bool m_Finnished = false;

    int m_SnakeFingerId = -1;

    /// <summary>
    /// While m_PotentialUndo is set, UpdateImpl skips axis movement.
    /// </summary>
    public void NoPotentialUndo()
    {
        m_PotentialUndo = false;
    }

    public void SetCurColor(Color a_Color)
    {
        m_SnakeFingerId = -1;
        m_CurSnakeColor = a_Color;
    }

    public void Start()
    {
        screenTransitionHandler = GetComponent<ScreenTransitionHandler>();

        // Find GUICallbacks
        var l_gc = System.Array.Find(FindObjectsOfType<GUICallbacks>(), delegate(GUICallbacks x)
        {
            return x.gameObject.activeSelf;
        });

        // get SettingsOverlay from GUICallbacks
        m_GUI = Utility.RecurseFind("SettingsOverlay", l_gc.transform).gameObject;

        // Get GridLogic
        GridLogic l_GL = FindObjectOfType(typeof(GridLogic)) as GridLogic;
		m_Grid = l_GL.gameObject;
        l_GL.FinnishedLoad += new GridLogic.FinnishedLoadDelegate(GLFinnishedLoad);

        //
        // Instantiate Goal Pointers and attach them to their respective place
        //
        WormGoal[] l_Goals = m_Grid.GetComponentsInChildren<WormGoal>();
        foreach(WormGoal l_WG in l_Goals)
        {
            m_GoalPointersInst.Add(new GOPair(Instantiate(m_GoalPointer,
                l_WG.transform.position, Quaternion.identity) as GameObject, l_WG.gameObject));
        }

        // Create move helpers
        for (int i = 0; i < m_MoveHelperInst.Length; i++)
        {
            m_MoveHelperInst[i] = Instantiate(m_SnakeMouseMoveHelper) as GameObject;
            m_MoveHelperInst[i].SetActive(false);
        }

        // Multicast delegates run in subscription order, so ResetSnake runs before FinnishedLevel
        // on the same event.
        l_GL.FinnishedLevel += new GridLogic.FinnishedLevelDelegate(ResetSnake);
        l_GL.FinnishedLevel += new GridLogic.FinnishedLevelDelegate(FinnishedLevel);

        base.Start();
    }

    void FinnishedLevel()
    {
        m_Finnished = true;

        if (m_FinnishedLevelEffect != null)
        {
            // The effect is placed 1.5 units in front of the camera and parented to it, so it
            // follows the camera.
            GameObject l_GLE = Instantiate(m_FinnishedLevelEffect, transform.position + Vector3.forward * 1.5f, Quaternion.identity) as GameObject;
            l_GLE.transform.parent = this.transform;
        }

		screenTransitionHandler.FadeOut(m_FinnishedLevel, m_FinnishedFadeTime);
    }

    /// <summary>
    /// Runs on level finish and whenever the selected snake raises m_DropControls. Clearing
    /// m_CurSnake before SetSnake stops SetSnake from unsubscribing and deselecting a second time,
    /// and keeps SwappedBird from firing.
    /// </summary>
    void ResetSnake()
    {
        if(m_CurSnake != null)
            m_CurSnake.GetComponent<Snake>().m_DropControls -= ResetSnake;

        // Offset 1 steps to the snake after the one that matches the current color.
        GameObject l_NewSnake = FindSnake(m_CurSnakeColor, 1);
        if(l_NewSnake != m_CurSnake && l_NewSnake != null)
        {
            if(m_CurSnake != null)
                m_CurSnake.GetComponent<Snake>().LostSelected();

            m_CurSnake = null;
            SetSnake(l_NewSnake);
        }

        m_Swiping = false;
        m_SnakeFingerId = -1;
    }

    public void SetSnake(GameObject a_Snake)
    {
        // Selecting the same snake again does nothing, so handlers are not added twice.
        if(m_CurSnake == a_Snake)
        {
            return;
        }

        // Only a change from one snake to another counts as swapping birds.
        bool l_Swapped = m_CurSnake != null;
        if (m_CurSnake != null)
        {
            m_CurSnake.GetComponent<Snake>().m_DropControls -= ResetSnake;
            m_CurSnake.GetComponent<Snake>().LostSelected();
        }

        m_CurSnake = a_Snake;

        if (m_CurSnake != null)
        {
            m_TargetLookAt = m_CurSnake;
            // The subscription is removed again when this snake loses selection, so at most one
            // snake has ResetSnake attached.
            m_CurSnake.GetComponent<Snake>().m_DropControls += ResetSnake;
            m_CurSnake.GetComponent<Snake>().GotSelected();

            m_CurSnakeColor = m_CurSnake.GetComponent<Snake>().m_SnakeColor;

            if (l_Swapped && SwappedBird != null)
            {
                SwappedBird();
            }
        }
    }

    /// <summary>
    /// Searches by m_CurSnakeColor. With white, it returns the first living snake in child order.
    /// Otherwise it finds the first living snake of that color at index i and returns the snake at
    /// (i+offset) mod count. For example, with 3 snakes, a match at i=2 and offset 1 gives
    /// (2+1+3)%3 = 0. Adding Length keeps the index non-negative for an offset of -1.
    /// </summary>
    GameObject FindSnake(Color a_Color, int a_Offset)
    {
        Snake[] l_Snakes = m_Grid.GetComponentsInChildren<Snake>();
        if (m_CurSnakeColor == Color.white)
        {
            for (int i = 0; i < l_Snakes.Length; ++i)
            {
                if (!l_Snakes[i].IsDead())
                {
                    return l_Snakes[i].gameObject;
                }
            }
        }
        else
        {
            for (int i = 0; i < l_Snakes.Length; ++i)
            {
                if (l_Snakes[i].m_SnakeColor == m_CurSnakeColor && !l_Snakes[i].IsDead())
                {
                    return l_Snakes[(i + a_Offset + l_Snakes.Length) % l_Snakes.Length].gameObject;
                }
            }
        }
        // Reached when nothing matched: the first snake if it is alive, otherwise null.
        return (l_Snakes.Length > 0 && !l_Snakes[0].IsDead()) ? l_Snakes[0].gameObject : null;
    }

    // Yeah this is not the most efficient way but it will work
    //  in places where there's only few snakes
    void RecurseSetScale(Transform a_Cur, float a_Val)
    {
        MeshRenderer l_MR = a_Cur.GetComponent<MeshRenderer>();
        if (l_MR != null)
        {
            a_Cur.localScale = Vector3.one * a_Val;
        }

        for (int i = 0; i < a_Cur.childCount; ++i)
        {
            RecurseSetScale(a_Cur.GetChild(i), a_Val);
        }
    }

    void PositionMoveHelper(int a_Idx, Vector3 a_Diff, Vector3 a_SnakePos, Quaternion a_Rot)
    {
        Transform l_ToMove = m_MoveHelperInst[a_Idx].transform;
        l_ToMove.localPosition = a_SnakePos;
        // Drag length is capped at 1. For example, a 0.4 drag puts "MovingArrow" at x=0.4 and
        // scales the meshes to 0.4, while any drag of 1 or more shows full size.
        float l_Length = Mathf.Min(1.0f, a_Diff.magnitude);
        l_ToMove.FindChild("MovingArrow").transform.localPosition = new Vector3(l_Length, 0.0f, -2.0f);
        l_ToMove.localRotation = a_Rot;
        RecurseSetScale(l_ToMove, l_Length);
    }

	void GLFinnishedLoad()
	{
        m_FindSnake = true;
	}

    bool m_PotentialUndo = false;

    /// <summary>
    /// Per-frame pointer handling, checked in this order: mouse press, mouse held, mouse release, a
    /// single allowed touch, and otherwise hide the drag arrows.
    /// </summary>
    void DoTowardsPointer()
    {
        GridLogic l_GL = m_Grid.GetComponent<GridLogic>();
        Camera l_Cam = GetComponent<Camera>();
        // When the mouse button is pressed
        if (Input.GetMouseButtonDown(0))
        {
            Ray l_Mouse = l_Cam.ScreenPointToRay(Input.mousePosition);

            // Make sure to put everything into the local space
            l_Mouse.direction = m_Grid.transform.worldToLocalMatrix * new Vector4(l_Mouse.direction.x, l_Mouse.direction.y, l_Mouse.direction.z, 0.0f);
            l_Mouse.origin = m_Grid.transform.worldToLocalMatrix.MultiplyPoint(l_Mouse.origin);

            // Intersects the ray with the grid's local z=0 plane. For example, origin z=-10 and
            // direction z=1 give t=10, which lands on z=0.
            Vector3 l_Res = l_Mouse.origin + l_Mouse.direction * Mathf.Abs(1.0f / l_Mouse.direction.z * l_Mouse.origin.z);

            // Picks the first occupant of the clicked cell that has a Snake component.
            var l_ClickTest = l_GL.WhatOccupies(new Point2DI(l_Res));
            GameObject l_Snake = l_ClickTest.Find(delegate(GameObject x)
            {
                return x.GetComponent<Snake>() != null;
            });
            if (l_Snake != null)
            {
                SetSnake(l_Snake.gameObject);
                m_TargetLookAt = m_CurSnake;
            }

            m_Swiping = false;
            // Screen-space drag origin, reset after each successful step so the next step is
            // measured from there.
            m_Start = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0) && m_CurSnake != null && !m_Swiping && l_GL.IsResolved())
        {
            //
            // Find start and current world space position
            //
            Ray l_Mouse = l_Cam.ScreenPointToRay(Input.mousePosition);

            // Make sure to put everything into the local space
            l_Mouse.direction = m_Grid.transform.worldToLocalMatrix * new Vector4(l_Mouse.direction.x, l_Mouse.direction.y, l_Mouse.direction.z, 0.0f);
            l_Mouse.origin = m_Grid.transform.worldToLocalMatrix.MultiplyPoint(l_Mouse.origin);

            Vector3 l_Res = l_Mouse.origin + l_Mouse.direction * Mathf.Abs(1.0f / l_Mouse.direction.z * l_Mouse.origin.z);

            l_Mouse = l_Cam.ScreenPointToRay(m_Start);

            // Make sure to put everything into the local space
            l_Mouse.direction = m_Grid.transform.worldToLocalMatrix * new Vector4(l_Mouse.direction.x, l_Mouse.direction.y, l_Mouse.direction.z, 0.0f);
            l_Mouse.origin = m_Grid.transform.worldToLocalMatrix.MultiplyPoint(l_Mouse.origin);

            Vector3 l_Out = l_Mouse.origin + l_Mouse.direction * Mathf.Abs(1.0f / l_Mouse.direction.z * l_Mouse.origin.z);

            // Show helpervector
            for (int i = 0; i < m_MoveHelperInst.Length; ++i)
            {
                m_MoveHelperInst[i].SetActive(true);
            }

            Vector3 l_SnakeLocal = m_CurSnake.transform.position;
            // Start minus current, so dragging right gives a negative x. For example, start x=2
            // and current x=3.4 give -1.4; (int) truncates that to -1, and Move(-dir) steps right.
            Vector3 l_MDiff = l_Out - l_Res;
            if (l_MDiff.x > 0.0f)
            {
                // The arrow's rotation follows the sign of each component so it points the way the
                // snake would move.
                PositionMoveHelper(0, new Vector3(l_MDiff.x, 0.0f), l_SnakeLocal, Quaternion.AngleAxis(180.0f, Vector3.forward));
            }
            else
            {
                PositionMoveHelper(0, new Vector3(l_MDiff.x, 0.0f), l_SnakeLocal, Quaternion.identity);
            }

            if (l_MDiff.y > 0.0f)
            {
                PositionMoveHelper(1, new Vector3(0.0f, l_MDiff.y), l_SnakeLocal, Quaternion.AngleAxis(-90.0f, Vector3.forward));
            }
            else
            {
                PositionMoveHelper(1, new Vector3(0.0f, l_MDiff.y), l_SnakeLocal, Quaternion.AngleAxis(90.0f, Vector3.forward));
            }

            // Which direction should we move to, gimme the biggest difference
            int l_BiggestDiff = Mathf.Abs(l_MDiff.x) > Mathf.Abs(l_MDiff.y) ? 0 : 1;

            // If the diff is over a certain amount, move
            if (Mathf.Abs(l_MDiff[l_BiggestDiff]) > 1.0f)
            {
                // Same as ternary as well, does the opposing direction
                int l_NotBiggestDiff = (l_BiggestDiff + 1) % 2;

                Point2DI l_BiggestDir = new Point2DI();
                l_BiggestDir[l_BiggestDiff] = (int)l_MDiff[l_BiggestDiff];
                l_BiggestDir[l_NotBiggestDiff] = 0;
                l_BiggestDir.Normalize();

                Point2DI l_SecondDir = new Point2DI();
                l_SecondDir[l_NotBiggestDiff] = (int)l_MDiff[l_NotBiggestDiff];
                l_SecondDir[l_BiggestDiff] = 0;
                l_SecondDir.Normalize();

                // If the major axis is blocked and the minor axis also exceeds 1, the minor axis
                // is tried; m_Start is reset only when a move succeeds.
                if (m_CurSnake.GetComponent<Snake>().Move(-l_BiggestDir)
                    || (Mathf.Abs(l_MDiff[l_NotBiggestDiff]) > 1.0f && m_CurSnake.GetComponent<Snake>().Move(-l_SecondDir))) // Try the other direction aswell
                {
                    m_Start = Input.mousePosition;
                }
            }

        }
        else if (Input.GetMouseButtonUp(0))
        {
            // Releasing the button ends drag moves until the next press.
            m_Swiping = true;
        }
        else if (Input.touchCount == 1 && !m_DenyingSingle)
        {
            var l_Touch = Input.touches[0];
            if (l_Touch.phase == TouchPhase.Began)
            {
                Ray l_Mouse = l_Cam.ScreenPointToRay(l_Touch.position);

                // Make sure to put everything into the local space
                l_Mouse.direction = m_Grid.transform.worldToLocalMatrix * new Vector4(l_Mouse.direction.x, l_Mouse.direction.y, l_Mouse.direction.z, 0.0f);
                l_Mouse.origin = m_Grid.transform.worldToLocalMatrix.MultiplyPoint(l_Mouse.origin);

                Vector3 l_Res = l_Mouse.origin + l_Mouse.direction * Mathf.Abs(1.0f / l_Mouse.direction.z * l_Mouse.origin.z);

                Point2DI l_Test = new Point2DI(l_Res);

                var l_ClickTest = l_GL.WhatOccupies(l_Test);
                var l_FoundSnake = l_ClickTest.Find(delegate(GameObject x)
                {
                    return x.GetComponent<Snake>() != null;
                });

                m_StartTouch = l_Touch.position;

                // Either way the new touch is handled as a swipe; tapping a snake also selects it.
                if (l_FoundSnake != null)
                {
                    SetSnake(l_FoundSnake.gameObject);
                    m_Swiping = true;
                }
                else
                {
                    m_Swiping = true;
                }
            }
            else if(m_CurSnake != null && l_GL.IsResolved())
            {
                Ray l_Mouse = l_Cam.ScreenPointToRay(l_Touch.position);

                // Make sure to put everything into the local space
                l_Mouse.direction = m_Grid.transform.worldToLocalMatrix * new Vector4(l_Mouse.direction.x, l_Mouse.direction.y, l_Mouse.direction.z, 0.0f);
                l_Mouse.origin = m_Grid.transform.worldToLocalMatrix.MultiplyPoint(l_Mouse.origin);

                Vector3 l_Res = l_Mouse.origin + l_Mouse.direction * Mathf.Abs(1.0f / l_Mouse.direction.z * l_Mouse.origin.z);

                // Grid position of the selected snake, compared with the finger's grid-plane
                // point.
                Vector3 l_SnakeLocal = (Vector3)l_GL.GetPosition(m_CurSnake);

                // Drag-to-follow: once the finger is more than 0.7 units from the snake, it steps
                // one cell toward the finger. This branch is reached only while m_Swiping is
                // false.
                if (!m_Swiping && (l_Res - l_SnakeLocal).magnitude > 0.7f)
                {
                    Point2DI l_Test = new Point2DI(l_Res);

                    Point2DI l_Diff = (l_Test - l_SnakeLocal).Normalize();

                    if(!l_Diff.Equals(new Point2DI(0,0)))
                    {
                        m_CurSnake.GetComponent<Snake>().Move(l_Diff);
                    }
                }

                else if (m_Swiping && l_Touch.phase == TouchPhase.Ended && (m_StartTouch - l_Touch.position).magnitude > 40.0f)
                {
                    Vector2 l_Diff = (l_Touch.position - m_StartTouch);
                    l_Diff.Normalize();
                    // Atan2 gives radians in (-π, π], split into quarter sectors: up (π/4, 3π/4),
                    // right (-π/4, π/4), down (-3π/4, -π/4), and left for the rest, including
                    // exact boundaries. For example, a swipe of (30, 100) gives about 1.28, which
                    // is up.
                    double l_Direction = System.Math.Atan2(l_Diff.y, l_Diff.x);

                    // UP
                    const double l_Error = System.Math.PI / 4.0;
                    Point2DI l_Dir;
                    if (l_Direction > l_Error && l_Direction < System.Math.PI - l_Error)
                    {
                        l_Dir = new Point2DI(0, 1);
                    }
                    // RIGHT
                    else if (l_Direction < l_Error && l_Direction > 0 - l_Error)
                    {
                        l_Dir = new Point2DI(1, 0);
                    }
                    // DOWN
                    else if (l_Direction > 0 - l_Error * 3.0 && l_Direction < 0 - l_Error)
                    {
                        l_Dir = new Point2DI(0, -1);
                    }
                    // LEFT
                    else
                    {
                        l_Dir = new Point2DI(-1, 0);
                    }

                    m_CurSnake.GetComponent<Snake>().Move(l_Dir);
                    m_TargetLookAt = m_CurSnake;
                }
            }
        }
        // Just reset them
        else
        {
            // With no pointer input, both drag arrows are hidden.
            for (int i = 0; i < m_MoveHelperInst.Length; ++i)
            {
                m_MoveHelperInst[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Entry point for the GUI move buttons; it does nothing without a selected snake or while the
    /// grid is unresolved.
    /// </summary>
    public void Move(Vector3 a_Dir)
    {
        if (m_CurSnake && m_Grid.GetComponent<GridLogic>().IsResolved())
        {
            m_CurSnake.GetComponent<Snake>().Move(a_Dir);
        }
    }

    void UpdateImpl()
    {
		// Deferred selection after the grid finishes loading, searching with offset 0 so the
		// current color is kept.
		if(m_FindSnake)
		{
            GameObject l_Snake = FindSnake(m_CurSnakeColor, 0);
            if(l_Snake)
            {
                SetSnake(l_Snake);
            }

			m_FindSnake = false;
		}

        // Look-at and clipping run before the overlay check, so the camera keeps updating while
        // the settings overlay is open.
        HandleLookAt();
        Clip();

        if (m_GUI.activeSelf)
        {
            return;
        }

        //
        // Press anywhere on the screen to hurry
        //
        if (m_Finnished && m_SupportHurry)
        {
            bool l_Hurry = (Input.GetMouseButtonDown(0) || Input.anyKeyDown);
            for(int i = 0; i < Input.touchCount && !l_Hurry; ++i)
            {
                l_Hurry = Input.touches[i].phase == TouchPhase.Began;
            }

            if(l_Hurry)
            {
                screenTransitionHandler.Hurry();
            }

            return;
        }
        else if(Input.touchCount == 0)
        {
            m_DenyingSingle = false;
        }
        else if(Input.touchCount > 1)
        {
            m_DenyingSingle = true;
        }
        
        // Reset rewinds the grid to step 0 and skips the rest of this frame.
        if (MappedInput.Instance().m_ResetLevel.WasPressed)
        {
		    GridLogic l_GL = m_Grid.GetComponent<GridLogic>();
		    l_GL.CurrentStep = 0;

            return;
        }

        HandlePan();
        HandleZoom();

        DoTowardsPointer();

        // Clipping runs again because pan, zoom and pointer handling may have moved the camera.
        Clip();

        GridLogic l_GLF = m_Grid.GetComponent<GridLogic>();
        // Bird changes, axis moves and undo wait until the grid is resolved.
        if(!l_GLF.IsResolved())
        {
            return;
        }

        if (MappedInput.Instance().m_ChangeBird.WasPressed)
        {
            GameObject l_Snake = FindSnake(m_CurSnakeColor, 1);
            if (l_Snake)
            {
                SetSnake(l_Snake);
            }
        }
        else if(m_CurSnake && !m_PotentialUndo)
        {
            // A move fires only when an axis crosses ±0.1 since the last frame, so a held stick
            // gives one step. Left is checked first, then right, up and down; for example, going
            // from (0,0) to (-0.5,0.8) moves left only.
            var l_Axis = MappedInput.Instance().m_Move.Value;
        
            if(l_Axis.x < -0.1f && m_LastMoveAxis.x >= -0.1f)
            {
                m_CurSnake.GetComponent<Snake>().Move(new Vector3(-1, 0));
            }
            else if(l_Axis.x > 0.1f && m_LastMoveAxis.x <= 0.1f)
            {
                m_CurSnake.GetComponent<Snake>().Move(new Vector3(1, 0));
            }
            else if(l_Axis.y > 0.1f && m_LastMoveAxis.y <= 0.1f)
            {
                m_CurSnake.GetComponent<Snake>().Move(new Vector3(0, 1));
            }
            else if (l_Axis.y < -0.1f && m_LastMoveAxis.y >= -0.1f)
            {
                m_CurSnake.GetComponent<Snake>().Move(new Vector3(0, -1));
            }

            if (l_Axis.magnitude > 0.1f)
            {
                m_TargetLookAt = m_CurSnake;
            }
            
            m_LastMoveAxis = l_Axis;
        }

        int l_Undo = 0;
        // Middle mouse or the undo binding undoes one step only when CurrentStep > 0.
        // DontRequireReceiver avoids an error when nothing handles "UndoEffect".
        if(Input.GetMouseButtonDown(2) || MappedInput.Instance().m_Undo.WasPressed)
        {
            if(l_GLF.CurrentStep > 0)
            {
                l_Undo = -1;

                m_GUI.SendMessage("UndoEffect", SendMessageOptions.DontRequireReceiver);
            }
        }

        if(l_Undo != 0 )
        {
            l_GLF.CurrentStep += l_Undo;
        }
    }

    // Update is called once per frame
    void Update () 
    {
        UpdateImpl();

        Camera l_Cam = GetComponent<Camera>();
        // Pointers are clamped to the orthographic half-extents minus padding. For example, size
        // 5, aspect 1.6 and padding 0.2 give l_XMax = 7.8.
        float l_XMax = l_Cam.orthographicSize * l_Cam.aspect - m_GoalArrowPadding;
        float l_YMax = l_Cam.orthographicSize - m_GoalArrowPadding;
        float l_XVisible = l_Cam.orthographicSize * l_Cam.aspect + m_GoalArrowVisibleDistance;
        float l_YVisible = l_Cam.orthographicSize + m_GoalArrowVisibleDistance;
        Vector3 l_CamPos = gameObject.transform.position;

        foreach (var it in m_GoalPointersInst)
        {
            Vector3 l_GoalPos = it.m_Second.transform.position;
            Vector3 l_Diff = l_GoalPos - l_CamPos;
            l_Diff.z = 0.0f;

            // A pointer shows only when its goal lies more than m_GoalArrowVisibleDistance outside
            // the view. For example, with size 5, aspect 1.6 and distance 0.2, l_XVisible is 8.2,
            // so a goal 9 units to the right shows its pointer.
            bool l_Visible = Mathf.Abs(l_Diff.x) > l_XVisible || Mathf.Abs(l_Diff.y) > l_YVisible;
            it.m_First.transform.SendMessage("Visible", l_Visible, SendMessageOptions.DontRequireReceiver);

            l_Diff.x = Mathf.Clamp(l_Diff.x, -l_XMax, l_XMax);
            l_Diff.y = Mathf.Clamp(l_Diff.y, -l_YMax, l_YMax);
            
            // Places the pointer in world space, one unit in front of the camera on z.
            l_Diff = new Vector3(l_Diff.x + l_CamPos.x, l_Diff.y + l_CamPos.y, l_CamPos.z + 1.0f);

            it.m_First.transform.position = l_Diff;

            if(l_Visible)
            {
                Vector3 l_ToGoalDir = (new Vector3(l_GoalPos.x - l_Diff.x, l_GoalPos.y - l_Diff.y, 0.0f)).normalized;
                // Atan2 measures from +x, so subtracting 90 degrees turns the pointer's local up
                // axis toward the goal.
                float l_Angle = Mathf.Atan2(l_ToGoalDir.y, l_ToGoalDir.x) * Mathf.Rad2Deg - 90.0f;
                it.m_First.transform.rotation = Quaternion.Euler(0.0f, 0.0f, l_Angle);                
            }
        }
    }
}
