using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A snake on the grid. Its children are the head (SnakeHead, at its own cell) and one SnakeBody
/// per further cell, in order; the shape holds their cells as offsets from the head.
/// </summary>
public class Snake : IOccupier, ISavesState, IIsResolved, IGridEntryNotified
{
	public Color m_SnakeColor = Color.red;

	// Set by whatever is about to kill the snake; it can no longer move.
	public bool m_Killed = false;

	// Set once killed: the snake stays where it is but leaves the grid.
	internal bool m_Dead = false;

	public float m_SuckInterval = 0.15f;

	public delegate void DropControlsDelegate();
	public delegate void SuckingDelegate(int a_Left);

	/// <summary>
	/// Raised when the snake can no longer be steered: killed or sucked into the goal.
	/// </summary>
	public event DropControlsDelegate m_DropControls;

	/// <summary>
	/// Raised each time the goal takes a part, with the number of parts left.
	/// </summary>
	public event SuckingDelegate m_Sucking;

	bool m_BeingSucked = false;
	float m_SuckTimer;
	bool m_Selected = false;
	int m_ColorIdx = 0;

	public Snake() : base(EType.Snake)
	{
	}

	void Awake()
	{
		m_Shape = new List<Point2DI>();
		foreach(Transform l_Part in Parts())
		{
			m_Shape.Add(new Point2DI(l_Part.localPosition));
		}
	}

	GridLogic Grid()
	{
		return transform.parent.GetComponent<GridLogic>();
	}

	/// <summary>
	/// The head and body parts, spare ones included, in order.
	/// </summary>
	List<Transform> Parts()
	{
		List<Transform> l_Parts = new List<Transform>();
		for(int i = 0; i < transform.childCount; ++i)
		{
			Transform l_Child = transform.GetChild(i);
			if(l_Child.GetComponent<SnakeHead>() != null || l_Child.GetComponent<SnakeBody>() != null)
			{
				l_Parts.Add(l_Child);
			}
		}
		return l_Parts;
	}

	/// <summary>
	/// The cells the snake covers, head first.
	/// </summary>
	public List<Point2DI> Cells()
	{
		Point2DI l_Head = Grid().GetPosition(gameObject);
		return m_Shape.ConvertAll(x => l_Head + x);
	}

	public bool IsDead()
	{
		return m_Dead;
	}

	public bool IsSucking()
	{
		return m_BeingSucked;
	}

	public bool IsResolved()
	{
		return !m_BeingSucked;
	}

	/// <summary>
	/// One step of the head; the body follows, or stays and grows when the head eats a fruit.
	/// Refused while the grid resolves, for a dead or sucked snake, into its own cells, out
	/// through the sides or the top, and into a cell whose occupier blocks it.
	/// </summary>
	public bool Move(Vector3 a_Dir)
	{
		GridLogic l_GL = Grid();
		if(!l_GL.IsResolved() || m_Killed || m_Dead || m_BeingSucked || !gameObject.activeInHierarchy)
		{
			return false;
		}

		List<Point2DI> l_Old = Cells();
		Point2DI l_Target = l_Old[0] + new Point2DI(a_Dir);
		if(l_Old.Exists(x => x.Equals(l_Target)) || l_Target.X < 0 || l_Target.X >= l_GL.m_Width || l_Target.Y >= l_GL.m_Height)
		{
			return false;
		}

		List<GameObject> l_There = l_GL.WhatOccupies(l_Target);
		GameObject l_Fruit = l_There.Find(x => x.GetComponent<Food>() != null);
		if(l_There.Exists(x => x != l_Fruit && x.GetComponent<IOccupier>().Blocks(gameObject)))
		{
			return false;
		}

		List<Point2DI> l_New = new List<Point2DI>(l_Old);
		l_New.Insert(0, l_Target);
		if(l_Fruit == null)
		{
			l_New.RemoveAt(l_New.Count - 1);
		}

		SetCells(l_New);
		for(int i = 0; i < l_New.Count; ++i)
		{
			PlayPart(i, false, Bend(l_Old, i) + "_to_" + Bend(l_New, i));
		}

		if(l_Fruit != null)
		{
			l_Fruit.GetComponent<Food>().Eaten(gameObject);
		}

		List<Point2DI> l_From = new List<Point2DI>(l_Old);
		if(l_Fruit != null)
		{
			l_From.Add(null);
		}
		l_GL.StartStep();
		l_GL.Moved(gameObject, l_From, l_New);
		return true;
	}

	/// <summary>
	/// Gravity: the whole snake drops one row; below row 0 it is killed.
	/// </summary>
	public void Drop()
	{
		List<Point2DI> l_Old = Cells();
		List<Point2DI> l_New = l_Old.ConvertAll(x => x + new Point2DI(0, -1));
		SetCells(l_New);
		Grid().Moved(gameObject, l_Old, l_New);

		if(l_New.Exists(x => x.Y < 0) && !m_Dead)
		{
			m_Killed = true;
			TriggerKilled();
			Kill(gameObject);
		}
	}

	/// <summary>
	/// "left", "right" or "straight" for the bend at part a_Idx; "nothing" where there is no part.
	/// </summary>
	static string Bend(List<Point2DI> a_Cells, int a_Idx)
	{
		if(a_Idx >= a_Cells.Count)
		{
			return "nothing";
		}
		if(a_Idx == 0 || a_Idx == a_Cells.Count - 1)
		{
			return "straight";
		}
		Point2DI l_In = a_Cells[a_Idx] - a_Cells[a_Idx + 1];
		Point2DI l_Out = a_Cells[a_Idx - 1] - a_Cells[a_Idx];
		int l_Cross = l_In.X * l_Out.Y - l_In.Y * l_Out.X;
		return l_Cross > 0 ? "left" : (l_Cross < 0 ? "right" : "straight");
	}

	/// <summary>
	/// Plays a_Anim on the head or body of part a_Idx, or shows its end pose.
	/// </summary>
	void PlayPart(int a_Idx, bool a_Pose, string a_Anim)
	{
		Transform l_Part = Parts()[a_Idx];
		SnakeHead l_Head = l_Part.GetComponent<SnakeHead>();
		SnakeBody l_Body = l_Part.GetComponent<SnakeBody>();
		if(l_Head != null)
		{
			if(a_Pose) l_Head.Pose(a_Anim); else l_Head.PlayAnim(a_Anim);
		}
		else
		{
			if(a_Pose) l_Body.Pose(a_Anim); else l_Body.PlayAnim(a_Anim);
		}
	}

	/// <summary>
	/// Moves the snake and its parts onto the given cells, head first. Parts past the last cell
	/// are put aside inactive; missing ones are copied from the last body part.
	/// </summary>
	void SetCells(List<Point2DI> a_Cells)
	{
		List<Transform> l_Parts = Parts();
		while(l_Parts.Count < a_Cells.Count)
		{
			Transform l_Last = l_Parts[l_Parts.Count - 1];
			GameObject l_Copy = Instantiate(l_Last.gameObject) as GameObject;
			Utility.ReparentNoFuck(l_Copy.transform, transform);
			l_Copy.SetActive(true);
			l_Copy.SendMessage("Setup", SendMessageOptions.DontRequireReceiver);
			SnakeBody l_Body = l_Copy.GetComponent<SnakeBody>();
			l_Body.SetColor(m_ColorIdx);
			l_Body.UpdateSelected(m_Selected ? 1.0f : 0.0f);
			l_Parts.Add(l_Copy.transform);
		}

		if(a_Cells.Count != 0)
		{
			Vector3 l_Pos = transform.localPosition;
			transform.localPosition = new Vector3(a_Cells[0].X, a_Cells[0].Y, l_Pos.z);
		}

		m_Shape = new List<Point2DI>();
		for(int i = 0; i < l_Parts.Count; ++i)
		{
			l_Parts[i].gameObject.SetActive(i < a_Cells.Count);
			if(i < a_Cells.Count)
			{
				m_Shape.Add(a_Cells[i] - a_Cells[0]);
				l_Parts[i].localPosition = new Vector3(m_Shape[i].X, m_Shape[i].Y, l_Parts[i].localPosition.z);
			}
		}
	}

	public void GotSelected()
	{
		m_Selected = true;
		GetComponentInChildren<SnakeHead>().GetComponent<Animator>().SetBool("sleeping", false);
		foreach(SnakeBody l_Body in GetComponentsInChildren<SnakeBody>())
		{
			l_Body.UpdateSelected(1.0f);
		}
	}

	public void LostSelected()
	{
		m_Selected = false;
		foreach(SnakeBody l_Body in GetComponentsInChildren<SnakeBody>())
		{
			l_Body.UpdateSelected(0.0f);
		}
	}

	/// <summary>
	/// Each body takes the colour row of the snake's index among the grid's snakes.
	/// </summary>
	public void AddedGrid()
	{
		m_ColorIdx = System.Array.IndexOf(Grid().GetComponentsInChildren<Snake>(true), this);
		foreach(SnakeBody l_Body in GetComponentsInChildren<SnakeBody>(true))
		{
			l_Body.SetColor(m_ColorIdx);
		}
	}

	public void RemovedGrid()
	{
	}

	/// <summary>
	/// Plays the death animation on every animator of the snake.
	/// </summary>
	public void TriggerKilled()
	{
		Utility.RecurseTrigger("killed", transform);
	}

	/// <summary>
	/// The snake dies where it is, stays visible and leaves the grid. Controls drop while it still
	/// counts as alive, so the camera moves on to the snake after it.
	/// </summary>
	public void Kill(GameObject a_Killer)
	{
		m_Killed = true;
		if(m_DropControls != null)
		{
			m_DropControls();
		}
		m_Dead = true;
	}

	/// <summary>
	/// The goal pulls the snake in, a part each m_SuckInterval from the tail.
	/// </summary>
	public void GetSucked()
	{
		m_BeingSucked = true;
		m_SuckTimer = m_SuckInterval;
	}

	void Update()
	{
		if(!m_BeingSucked)
		{
			return;
		}

		m_SuckTimer -= Time.deltaTime;
		if(m_SuckTimer > 0.0f)
		{
			return;
		}
		m_SuckTimer = m_SuckInterval;

		List<Point2DI> l_Old = Cells();
		List<Point2DI> l_New = l_Old.GetRange(0, l_Old.Count - 1);
		SetCells(l_New);
		List<Point2DI> l_To = new List<Point2DI>(l_New);
		l_To.Add(null);
		Grid().Moved(gameObject, l_Old, l_To);

		if(m_Sucking != null)
		{
			m_Sucking(l_New.Count);
		}

		if(l_New.Count == 0)
		{
			// The goal is done with this snake; a later suck subscribes anew.
			m_BeingSucked = false;
			m_Sucking = null;
			gameObject.SetActive(false);
			if(m_DropControls != null)
			{
				m_DropControls();
			}
		}
	}

	public void Save(ref BinaryWriter a_Sink)
	{
		Point2DI l_Head = Grid().GetPosition(gameObject);
		l_Head.Save(ref a_Sink);
		a_Sink.Write(m_Shape.Count);
		foreach(Point2DI l_Offset in m_Shape)
		{
			l_Offset.Save(ref a_Sink);
		}
		a_Sink.Write(m_Killed);
		a_Sink.Write(m_Dead);
	}

	public void Load(ref BinaryReader a_Source)
	{
		Point2DI l_Head = new Point2DI();
		l_Head.Load(ref a_Source);
		List<Point2DI> l_Cells = new List<Point2DI>();
		int l_Count = a_Source.ReadInt32();
		for(int i = 0; i < l_Count; ++i)
		{
			Point2DI l_Offset = new Point2DI();
			l_Offset.Load(ref a_Source);
			l_Cells.Add(l_Head + l_Offset);
		}
		m_Killed = a_Source.ReadBoolean();
		m_Dead = a_Source.ReadBoolean();

		m_BeingSucked = false;
		m_Sucking = null;
		SetCells(l_Cells);
		if(gameObject.activeInHierarchy)
		{
			for(int i = 0; i < l_Cells.Count; ++i)
			{
				string l_Bend = Bend(l_Cells, i);
				PlayPart(i, true, l_Bend + "_to_" + l_Bend);
			}
		}
	}
}
