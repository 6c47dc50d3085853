/*
 * A goal cell that opens once no Food remains under the same parent and then pulls in snakes that
 * reach it. Setup subscribes FinnishedLoad to the parent GridLogic, which recounts living snakes
 * and relocks the goal if food is present again. AddedGrid and RemovedGrid register Entered for
 * this cell. Entered takes one snake at a time: it turns the SnakeMask toward the snake's second
 * segment and starts sucking either at once or, after a vertical move, once the grid resolves the
 * step. The snake reports its remaining length through m_Sucking. At zero the mask closes, the
 * count drops, and the last snake calls AllSnakesInGoal.Complete.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Worm goal.
/// Is an open hole for the snake
/// Opens when its the last one to be eaten
/// When snake is inside it gets sucked into hole
/// </summary>
public class WormGoal : MonoBehaviour, IGridEntryNotified{

	// When true the goal is open
	// when last food piece is eaten it is set to true
	public bool m_Open = false;

	// How many snakes are left for the goal to do?
	// when it gets to zero call All worms in goals complete entered on parent
	private int m_SnakesLeft = 0;

	public GameObject m_SuckingEffect;

	/// <summary>
	/// The currently sucking snake
	/// 
	/// Only sucks one snake at a time
	/// nulled after a sucking event ends
	/// </summary>
	private GameObject m_CurSucking = null;

	private Goal2UV m_Goal2UV;

	/// <summary>
	/// The animator attached to us
	/// was animator locked
	/// </summary>
    private Animator anim;

	/// <summary>
	/// Finds all the animators in the child
	/// returns the first
	/// </summary>
	/// <returns>The animator.</returns>
	/// <param name="a_Current">Current object to search.</param>
    private Animator FindAnimator(Transform a_Current)
    {
        // Depth-first search: this object is checked before its children, and each child subtree
        // before the next child.
        Animator a = a_Current.GetComponent<Animator>();
        if (a != null)
        {
            return a;
        }

        for (int i = 0; i < a_Current.childCount; ++i)
        {
            a = FindAnimator(a_Current.GetChild(i));
            if (a != null)
            {
                return a;
            }
        }

        return null;

    }


	// Use this for initialization
	void Start () {
        // anim drives the lock trigger used in FinnishedLoad.
        anim = FindAnimator(transform);
        m_Goal2UV = GetComponentInChildren<Goal2UV>();
	}

	/// <summary>
	/// Called by grid look at setting this.
	/// Subscribes to process when all level objects are loaded
	/// </summary>
	public void Setup(){
		GridLogic gridLogic = transform.parent.gameObject.GetComponent<GridLogic> ();
		gridLogic.FinnishedLoad += FinnishedLoad;
	}

	/// <summary>
	/// Setup if snake counts at the end of a game play action
	/// </summary>

	public void FinnishedLoad(){
		GridLogic gridLogic = transform.parent.gameObject.GetComponent<GridLogic> ();

		Snake[] snakes = gridLogic.GetComponentsInChildren<Snake>();

		// The count is rebuilt on every load, so dead snakes, which never enter, do not hold back
		// completion.
		m_SnakesLeft = 0;
		foreach (Snake snake in snakes) 
		{
			if (!snake.IsDead ()) {
				++m_SnakesLeft; 
			}
		}


		// If food pieces exist at load time, the goal is locked again so the open state matches
		// the board.
		if (m_Open && transform.parent.GetComponentsInChildren<Food>().Length != 0) {
            anim.SetTrigger("lock");
            m_Open = false;
		}

	}

	/// <summary>
	/// Goal moved down the line
	/// Start the animation process so it can eat snake
	/// </summary>
	/// <param name="a_From">From.</param>
	/// <param name="a_To">To.</param>
	/// <param name="a_Object">Object.</param>
	private void Entered(Point2DI a_From, Point2DI a_To, GameObject a_Object){
		if (!m_Open) {
			
			return;
		}

        if (m_CurSucking != null)
        {
            return;
        }

				
		GridLogic gridLogic = transform.parent.GetComponent<GridLogic>();


		Point2DI myCell = gridLogic.GetPosition(gameObject);
		Point2DI snakeCell = gridLogic.GetPosition(a_Object); 

		if (a_Object.GetComponent<Snake>() != null)
        {
            // Acts only when the snake's grid position equals the cell it moved into, meaning its
            // head has arrived here.
            if (snakeCell.Equals(a_To) && m_CurSucking != a_Object)
            {
                // Is a snake
                bool called = false;
                Utility.RecurseApplyBool(true, "enterGoal", a_Object.transform);

                m_CurSucking = a_Object;

                // Get the direction it is already at
                // move mask to one past here
                List<Point2DI> shape = IOccupier.GetShape(m_CurSucking);
                // shape[1] is the offset of the segment behind the head, so Atan2(Y, X) turns the
                // mask toward the body. For example, an offset of (0,-1) gives -90 degrees.
                Point2DI offsetPoint = shape[1];

                // atan2 => degrees
                transform.FindChild("SnakeMask").localRotation = Quaternion.AngleAxis(Mathf.Rad2Deg * Mathf.Atan2(offsetPoint.Y, offsetPoint.X), Vector3.forward);


                // When it rotated then open, otherwise it rotated as it opened (ugly!)
                if ((a_From - a_To).Y != 0)
                {
                    // After a vertical move, the start waits for the grid's ResolvedStep so the
                    // mask rotates before it opens. StartSuckingWorm removes itself from that
                    // event.
                    gridLogic.ResolvedStep += StartSuckingWorm;

                } else {
                    StartSuckingWorm(ref called);
                }

                // Do animation this way
                StartAnimateMask();

            }
        }
	
	}


	/// <summary>
	/// Starts the sucking worm.
	/// </summary>
	/// <param name="a_StillUnresolved">If set to <c>true</c> a_ still unresolved.</param>
	public void StartSuckingWorm(ref bool a_StillUnresolved){
		// The flag is set to true on every call, including the direct call from Entered, where the
		// value is not read.
		a_StillUnresolved = true;

        GridLogic gridLogic = transform.parent.GetComponent<GridLogic>();

        gridLogic.ResolvedStep -= StartSuckingWorm;
        // Send the snake that sucking has begun
        // Animate it

        m_CurSucking.GetComponent<Snake> ().m_Sucking += Sucking;
		// Sucking is attached to m_Sucking before GetSucked, so the snake can report from its
		// first step.
		m_CurSucking.GetComponent<Snake> ().GetSucked ();

		GameObject.Instantiate (m_SuckingEffect, transform.position, Quaternion.identity);
	
	}


	/// <summary>
	/// Remember to remove callback!
	/// </summary>
	public void AddedGrid(){
		m_Open = false;

		GridLogic gridLogic = transform.parent.GetComponent<GridLogic>();
		// The position is read when the subscription is made, so RemovedGrid has to run while the
		// goal is still at that cell to unsubscribe.
		gridLogic.SubCellEntered(gridLogic.GetPosition (gameObject), Entered);
	}


    public void RemovedGrid()
    {
        GridLogic gridLogic = transform.parent.GetComponent<GridLogic>();
        gridLogic.UnSubCellEntered(gridLogic.GetPosition(gameObject), Entered);
    }

	/// <summary>
	/// Trigger the mask animation
	///
	/// Hardcoded for worm
	/// </summary>
	public void StartAnimateMask(){
        Transform tr = transform.FindChild("SnakeMask");

        tr.gameObject.SetActive(true);

        Animator anim = tr.GetComponent<Animator>();
        if (anim != null) { 
            anim.SetTrigger("Open");
        }
    }


	/// <summary>
	/// Sucking the specified a_Left.
	/// </summary>
	/// <param name="a_Left">A left.</param>
	private void Sucking(int a_Left)
	{
        // Pulses irrespective of the value of a_Left
        m_Goal2UV.suckPulse = true;

        // a_Left of zero means the snake is fully inside. Only then does the mask close and the
        // goal become free for the next snake.
        if (a_Left == 0)
        {

            // Begin closing sequence
            Transform tr = transform.FindChild("SnakeMask");
            tr.gameObject.SetActive(false);

            Animator anim = tr.GetComponent<Animator>();
            if (anim != null)
            {
                anim.SetTrigger("Close");
            }

			// Remove the snake
			--m_SnakesLeft; 

			// Complete runs only when the count taken in FinnishedLoad reaches exactly zero.
			if (m_SnakesLeft == 0) {
				transform.parent.GetComponent<AllSnakesInGoal>().Complete();
			}


            m_CurSucking = null;

            m_Goal2UV.EndPulse();

        }
}

	/// <summary>
	/// Unopens the goal in the update frame if there are more food peices
	/// on the board
	/// 
	/// This has to happen at the very end of the update frame to ensure all 
	/// food has been eaten the very frame the worms eat the last one. ie
	/// frame1 last food eaten
	/// frame2 (all openers register last worm eating last food!)
	/// frame3 return back to update and set bool
	/// </summary>
	void Update(){

		// Update only ever opens the goal, and locking happens in FinnishedLoad.
		if (!m_Open && transform.parent.GetComponentsInChildren<Food> ().Length == 0) {
			m_Open = true;
		}
	}
}
