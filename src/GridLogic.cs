using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The level's grid. Cells are the rounded local positions under this object; occupiers are the
/// children with an IOccupier. Resolves each step (spikes, falls, the goal), keeps the undo
/// history and tells when the level is done.
/// </summary>
public class GridLogic : MonoBehaviour
{
	public int m_Width;
	public int m_Height;

	public delegate void FinnishedLevelDelegate();
	public delegate void FinnishedLoadDelegate();
	public delegate void ResolvedStepDelegate(ref bool a_StillUnresolved);
	public delegate void CellDelegate(Point2DI a_From, Point2DI a_To, GameObject a_Object);

	public event FinnishedLevelDelegate FinnishedLevel;
	public event FinnishedLoadDelegate FinnishedLoad;
	public event ResolvedStepDelegate ResolvedStep;

	SortedDictionary<Point2DI, CellDelegate> m_Entered = new SortedDictionary<Point2DI, CellDelegate>();
	SortedDictionary<Point2DI, CellDelegate> m_Left = new SortedDictionary<Point2DI, CellDelegate>();

	bool m_Loaded = false;
	bool m_Resolving = false;
	bool m_Done = false;

	public void SubCellEntered(Point2DI a_Cell, CellDelegate a_Callback)
	{
		m_Entered[a_Cell] = m_Entered.ContainsKey(a_Cell) ? m_Entered[a_Cell] + a_Callback : a_Callback;
	}

	public void UnSubCellEntered(Point2DI a_Cell, CellDelegate a_Callback)
	{
		if(m_Entered.ContainsKey(a_Cell))
		{
			m_Entered[a_Cell] -= a_Callback;
		}
	}

	public void SubCellLeft(Point2DI a_Cell, CellDelegate a_Callback)
	{
		m_Left[a_Cell] = m_Left.ContainsKey(a_Cell) ? m_Left[a_Cell] + a_Callback : a_Callback;
	}

	public void UnSubCellLeft(Point2DI a_Cell, CellDelegate a_Callback)
	{
		if(m_Left.ContainsKey(a_Cell))
		{
			m_Left[a_Cell] -= a_Callback;
		}
	}

	/// <summary>
	/// The cell of the object's position in the grid's space; for a snake that is its head.
	/// </summary>
	public Point2DI GetPosition(GameObject a_Object)
	{
		return new Point2DI(transform.worldToLocalMatrix.MultiplyPoint(a_Object.transform.position));
	}

	/// <summary>
	/// Occupiers on the grid: active children with an IOccupier, but no snake that was killed.
	/// </summary>
	List<IOccupier> Occupiers()
	{
		List<IOccupier> l_Result = new List<IOccupier>();
		for(int i = 0; i < transform.childCount; ++i)
		{
			IOccupier l_Occ = transform.GetChild(i).GetComponent<IOccupier>();
			if(l_Occ != null && l_Occ.gameObject.activeSelf && !(l_Occ is Snake && ((Snake)l_Occ).m_Dead))
			{
				l_Result.Add(l_Occ);
			}
		}
		return l_Result;
	}

	public List<GameObject> WhatOccupies(Point2DI a_Cell)
	{
		List<GameObject> l_Result = new List<GameObject>();
		foreach(IOccupier l_Occ in Occupiers())
		{
			Point2DI l_Pos = GetPosition(l_Occ.gameObject);
			if(l_Occ.m_Shape.Exists(x => (l_Pos + x).Equals(a_Cell)))
			{
				l_Result.Add(l_Occ.gameObject);
			}
		}
		return l_Result;
	}

	public bool ContainsGameObject(GameObject a_Object)
	{
		return Occupiers().Exists(x => x.gameObject == a_Object);
	}

	public bool IsResolved()
	{
		return m_Loaded && !m_Resolving;
	}

	/// <summary>
	/// A move was made: the step resolves from the next pass on.
	/// </summary>
	public void StartStep()
	{
		m_Resolving = true;
	}

	/// <summary>
	/// Part i of a_Object went from a_From[i] to a_To[i] (null where the part did not exist or is
	/// gone). Left fires for each cell no longer covered, then Entered for each newly covered one.
	/// </summary>
	public void Moved(GameObject a_Object, List<Point2DI> a_From, List<Point2DI> a_To)
	{
		for(int i = 0; i < a_From.Count; ++i)
		{
			if(a_From[i] != null && !a_To.Exists(x => a_From[i].Equals(x)) && m_Left.ContainsKey(a_From[i]) && m_Left[a_From[i]] != null)
			{
				m_Left[a_From[i]](a_From[i], a_To[i], a_Object);
			}
		}
		for(int i = 0; i < a_To.Count; ++i)
		{
			if(a_To[i] != null && !a_From.Exists(x => a_To[i].Equals(x)) && m_Entered.ContainsKey(a_To[i]) && m_Entered[a_To[i]] != null)
			{
				m_Entered[a_To[i]](a_From[i], a_To[i], a_Object);
			}
		}
	}

	public int MaxStep
	{
		get { return SaveStateManager.Instance().m_SavedStates.Count - 1; }
	}

	/// <summary>
	/// Setting a recorded step (0..MaxStep) loads it; other values change nothing.
	/// </summary>
	public int CurrentStep
	{
		get { return SaveStateManager.Instance().m_Step; }
		set
		{
			if(value >= 0 && value <= MaxStep)
			{
				LoadStep(value);
			}
		}
	}

	void Update()
	{
		if(!m_Loaded)
		{
			FirstLoad();
			return;
		}

		if(!m_Resolving)
		{
			return;
		}

		foreach(IIsResolved l_Part in GetComponentsInChildren<IIsResolved>())
		{
			if(!l_Part.IsResolved())
			{
				return;
			}
		}

		bool l_StillUnresolved = false;
		if(ResolvedStep != null)
		{
			ResolvedStep(ref l_StillUnresolved);
		}

		if(Fall() || l_StillUnresolved)
		{
			return;
		}

		m_Resolving = false;
		RecordStep();

		foreach(IGoal l_Goal in GetComponents<IGoal>())
		{
			if(!l_Goal.Completed())
			{
				return;
			}
		}

		if(!m_Done)
		{
			m_Done = true;
			string l_Level = Application.loadedLevelName;
			if(SaveStateManager.Instance().GetState(l_Level) != LevelState.Completed)
			{
				SaveStateManager.Instance().SetState(l_Level, LevelState.JustCompleted);
			}
			if(FinnishedLevel != null)
			{
				FinnishedLevel();
			}
		}
	}

	/// <summary>
	/// Runs after every Start: sets the children up, then resumes the saved history of this level
	/// or starts a new one.
	/// </summary>
	void FirstLoad()
	{
		m_Loaded = true;
		BroadcastMessage("Setup", SendMessageOptions.DontRequireReceiver);
		foreach(IGridEntryNotified l_Entry in GetComponentsInChildren<IGridEntryNotified>())
		{
			l_Entry.AddedGrid();
		}

		SaveStateManager l_SSM = SaveStateManager.Instance();
		string l_Level = Application.loadedLevelName;
		if(l_SSM.LastLevelLoaded == l_Level && l_SSM.m_SavedStates.Count != 0)
		{
			LoadStep(l_SSM.m_Step);
			return;
		}

		l_SSM.m_SavedStates = new List<MemoryStream>();
		l_SSM.m_Step = 0;
		l_SSM.m_SavedStates.Add(SaveStep());
		l_SSM.LastLevelLoaded = l_Level;
		if(FinnishedLoad != null)
		{
			FinnishedLoad();
		}
	}

	void OnDestroy()
	{
		foreach(IGridEntryNotified l_Entry in GetComponentsInChildren<IGridEntryNotified>())
		{
			l_Entry.RemovedGrid();
		}
	}

	/// <summary>
	/// One row of gravity. A snake is held when a cell under it holds a blocking occupier that is
	/// not a snake, or a snake that is itself held; a sucking snake holds itself. Snakes that are
	/// not held drop one row, and a snake that drops below row 0 is killed.
	/// </summary>
	bool Fall()
	{
		List<Snake> l_Loose = new List<Snake>();
		List<Snake> l_Held = new List<Snake>();
		foreach(IOccupier l_Occ in Occupiers())
		{
			if(l_Occ is Snake)
			{
				(((Snake)l_Occ).IsSucking() ? l_Held : l_Loose).Add((Snake)l_Occ);
			}
		}

		bool l_Changed = true;
		while(l_Changed)
		{
			l_Changed = false;
			foreach(Snake l_Snake in l_Loose.ToArray())
			{
				foreach(Point2DI l_Cell in l_Snake.Cells())
				{
					GameObject l_Under = WhatOccupies(l_Cell + new Point2DI(0, -1)).Find(x => x != l_Snake.gameObject
						&& (x.GetComponent<Snake>() != null ? l_Held.Contains(x.GetComponent<Snake>()) : x.GetComponent<IOccupier>().Blocks(l_Snake.gameObject)));
					if(l_Under != null)
					{
						l_Loose.Remove(l_Snake);
						l_Held.Add(l_Snake);
						l_Changed = true;
						break;
					}
				}
			}
		}

		foreach(Snake l_Snake in l_Loose)
		{
			l_Snake.Drop();
		}
		return l_Loose.Count != 0;
	}

	MemoryStream SaveStep()
	{
		MemoryStream l_Stream = new MemoryStream();
		BinaryWriter l_Writer = new BinaryWriter(l_Stream);
		foreach(ISavesState l_State in GetComponentsInChildren<ISavesState>(true))
		{
			l_Writer.Write(((Component)l_State).gameObject.activeSelf);
			l_State.Save(ref l_Writer);
		}
		l_Writer.Flush();
		return l_Stream;
	}

	/// <summary>
	/// A resolved step is recorded after the current one; the steps past it (left by an undo) go.
	/// </summary>
	void RecordStep()
	{
		SaveStateManager l_SSM = SaveStateManager.Instance();
		int l_Next = l_SSM.m_Step + 1;
		l_SSM.m_SavedStates.RemoveRange(l_Next, l_SSM.m_SavedStates.Count - l_Next);
		l_SSM.m_SavedStates.Add(SaveStep());
		l_SSM.m_Step = l_Next;
	}

	void LoadStep(int a_Step)
	{
		SaveStateManager l_SSM = SaveStateManager.Instance();
		MemoryStream l_Stream = l_SSM.m_SavedStates[a_Step];
		l_Stream.Position = 0;
		BinaryReader l_Reader = new BinaryReader(l_Stream);
		foreach(ISavesState l_State in GetComponentsInChildren<ISavesState>(true))
		{
			((Component)l_State).gameObject.SetActive(l_Reader.ReadBoolean());
			l_State.Load(ref l_Reader);
		}
		l_SSM.m_Step = a_Step;
		m_Resolving = false;

		if(FinnishedLoad != null)
		{
			FinnishedLoad();
		}
	}
}
