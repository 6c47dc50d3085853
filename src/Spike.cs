/*
 * A static grid occupier that kills snakes entering its cell. AddedGrid subscribes Entered to its
 * own cell; Entered marks a snake killed and remembers it; the next Update sends Kill if the snake
 * is still in the grid. IsResolved is false while a kill is pending.
 */
using UnityEngine;

public class Spike : StaticOccupier, IGridEntryNotified, IIsResolved
{
	GameObject m_ToKill;

	void Entered(Point2DI a_From, Point2DI a_To, GameObject a_Object)
	{
		GridLogic grid = transform.parent.GetComponent<GridLogic>();
		if(a_To != null && a_To.Equals(grid.GetPosition(gameObject)))
		{
			m_ToKill = a_Object;
			Snake snake = m_ToKill.GetComponent<Snake>();
			if(snake != null)
			{
				snake.m_Killed = true;
				snake.TriggerKilled();
			}
		}
	}

	public override bool Blocks(GameObject a_GO)
	{
		// Every object without a Snake component is blocked; snakes may enter.
		if(a_GO.GetComponent<Snake>() == null) return true;
		
		return false;
	}

	public bool IsResolved()
	{
		return m_ToKill == null;
	}

	public void AddedGrid()
	{
		GridLogic grid = transform.parent.GetComponent<GridLogic>();
		grid.SubCellEntered(grid.GetPosition(gameObject), Entered);
	}

	public void RemovedGrid()
	{
		GridLogic grid = transform.parent.GetComponent<GridLogic>();
		// Unsubscribes using the current cell, so the spike must be in the cell it held when
		// AddedGrid ran.
		grid.UnSubCellEntered(grid.GetPosition(gameObject), Entered);
	}

	void Update()
	{
		if(m_ToKill != null)
		{
			if(transform.parent.GetComponent<GridLogic>().ContainsGameObject(m_ToKill))
			{
				m_ToKill.SendMessage("Kill", gameObject);
			}
			m_ToKill = null;
		}
	}
}
