/*
 * A target area that counts as complete when every offset of its occupier shape, added to its own
 * grid position, holds an object tagged m_Tag. AddedGrid subscribes Entered and Left for its own
 * cell. Each snake entry or exit there recomputes completeness and switches the animator between
 * the GoalEntered and GoalLeft triggers. IsComplete lets other code read the result.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A single goal point for a worm to sit on
/// </summary>
public class WormPartGoalSlot : MonoBehaviour, IGridEntryNotified {

	private bool m_Completed = false;

	// Tag an occupier of each cell must have
	public string m_Tag;


	// Use this for initialization
	public void Start () {
		// animator must be set before Setup or any grid event calls UpdateGraphics.
		animator = GetComponent<Animator>();
	}

	/// <summary>
	/// Whether or not the goal is completed
	/// </summary>
	/// <returns><c>true</c>, if complete was ised, <c>false</c> otherwise.</returns>
	public bool IsComplete(){
		return m_Completed;
	}

	/// <summary>
	/// Updates the graphics once set up.
	/// </summary>
	public void Setup(){
		UpdateGraphics ();
	}

	/// <summary>
	/// Subscribe when added t grid
	/// </summary>
	public void AddedGrid(){

		GridLogic gridLogic = transform.parent.GetComponent<GridLogic>();
		Point2DI refPos;

		refPos = gridLogic.GetPosition (gameObject);
		// Only entries and exits at this object's own cell trigger a recheck, even though the
		// check covers every shape offset.
		gridLogic.SubCellEntered (refPos, Entered);
		gridLogic.SubCellLeft (refPos, Left);
	}

	/// <summary>
	/// UnSubscribe when removed from grid
	/// </summary>
	public void RemovedGrid(){
		GridLogic gridLogic = transform.parent.GetComponent<GridLogic>();
		Point2DI refPos;
		
		refPos = gridLogic.GetPosition (gameObject);
		gridLogic.UnSubCellEntered (refPos, Entered);
		gridLogic.UnSubCellLeft (refPos, Left);
	}

    private Animator animator;

	/// <summary>
	/// Updates the graphics.
	/// </summary>
	private void UpdateGraphics(){
        if (m_Completed)
        {
            // Resetting the opposite trigger stops a leftover one from firing after a quick enter
            // and leave.
            animator.ResetTrigger("GoalLeft");
            animator.SetTrigger("GoalEntered");
        }
        else
        {
            animator.ResetTrigger("GoalEntered");
            animator.SetTrigger("GoalLeft");
        }
	}

	/// <summary>
	/// Something entered this goal
	/// </summary>
	/// <param name="a_From">A from.</param>
	/// <param name="a_To">A to.</param>
	/// <param name="a_Object">A object.</param>
	private void Entered(Point2DI a_From, Point2DI a_To, GameObject a_Object)
	{
		// Only snakes change the result, and any other occupier is ignored.
		if (a_Object.GetComponent<Snake> () == null) {
			return;
		}


		UpdateCompleted ();
		UpdateGraphics ();
	}

	/// <summary>
	/// Updates whether or not all the pieces are completed
	/// </summary>
	private void UpdateCompleted()
	{

		GridLogic gridLogic = transform.parent.GetComponent<GridLogic>();
		Point2DI refPos;
		
		refPos = gridLogic.GetPosition (gameObject);
		
		List<Point2DI> shape = IOccupier.GetShape (gameObject);
		
		// Starts as true, so an empty shape counts as complete.
		m_Completed = true;
		foreach (Point2DI part in shape) {

			// One offset without a tagged occupier fails the whole goal. For example, a shape of
			// (0,0),(1,0) at (3,2) needs tagged objects at (3,2) and (4,2).
			if(gridLogic.WhatOccupies(refPos + part).Find(x=>x.CompareTag(m_Tag)) == null) 
			{
				m_Completed = false;
				break;
			}
			
			
		}
	}

	/// <summary>
	/// Called when somehting left
	/// </summary>
	/// <param name="a_From">A from.</param>
	/// <param name="a_To">A to.</param>
	/// <param name="a_Object">A object.</param>
	private void Left(Point2DI a_From, Point2DI a_To, GameObject a_Object)
	{
		if (a_Object.GetComponent<Snake> () == null) {
			return;
		}
		
		UpdateCompleted ();
		UpdateGraphics ();
	}
}
