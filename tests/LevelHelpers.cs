using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Base of the level tests: a fresh engine and data folder with the example's scenes registered; any error the
/// engine logs fails the test. Drives a level as a player does and reads the grid as the example prints it.
/// </summary>
public abstract class LevelBase : GameTest
{
	protected LevelBase()
	{
		Scenes.Register();
	}

	protected static GridLogic GL { get { return Object.FindObjectOfType<GridLogic>(); } }
	protected static GameCameraMovement Cam { get { return Object.FindObjectOfType<GameCameraMovement>(); } }
	protected static SaveStateManager SSM { get { return SaveStateManager.Instance(); } }
	protected static Snake Snk(int i) { return GL.GetComponentsInChildren<Snake>(true)[i]; }

	/// <summary>A level scene "Test" made by the example's MakeLevel from text rows, loaded and settled.</summary>
	protected static GridLogic Level(params string[] a_Rows)
	{
		Engine.AddScene("Test", () => Scenes.MakeLevel("T", a_Rows));
		return Load("Test");
	}

	protected static GridLogic Load(string a_Scene)
	{
		Engine.LoadScene(a_Scene);
		Settle();
		return GL;
	}

	/// <summary>Frames until at least a_Min have run and the grid (if any) has resolved.</summary>
	protected static void Settle(int a_Min = 3)
	{
		for(int i = 0; i < 1200 && (i < a_Min || (GL != null && !GL.IsResolved())); ++i) Engine.Frame();
	}

	/// <summary>Frames until the scene of that name is loaded (at most 20 s).</summary>
	protected static void WaitScene(string a_Scene)
	{
		for(int i = 0; i < 1200 && Application.loadedLevelName != a_Scene; ++i) Engine.Frame();
		Assert.Equal(a_Scene, Application.loadedLevelName);
		Settle(90);
	}

	/// <summary>A key held for one frame, then the grid left to resolve.</summary>
	protected static void Key(KeyCode a_Key, int a_Settle = 3)
	{
		Input.SetKey(a_Key, true);
		Engine.Frame();
		Input.SetKey(a_Key, false);
		Settle(a_Settle);
	}

	protected static void Keys(params KeyCode[] a_Keys) { foreach(KeyCode k in a_Keys) Key(k); }

	/// <summary>Presses the active NGUI widget of that name.</summary>
	protected static void Press(string a_Widget, int a_Settle = 3)
	{
		UICamera.Click(GameObject.Find(a_Widget));
		Settle(a_Settle);
	}

	/// <summary>The screen point of a cell (grid at the origin) as the level's camera sees it now.</summary>
	protected static Vector3 Screen(float x, float y) { return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)); }

	/// <summary>
	/// The grid as the example prints it, top row first: '#' wall, '*' fruit, '^' spike, 'G' goal, 'o' slot,
	/// 'A'/'a' head and body of the first snake and so on; what is off the grid (dead, eaten) does not show.
	/// </summary>
	protected static string[] Rows()
	{
		GridLogic l_GL = GL;
		Snake[] l_Snakes = l_GL.GetComponentsInChildren<Snake>(true);
		string[] l_Rows = new string[l_GL.m_Height];
		for(int y = 0; y < l_GL.m_Height; ++y)
		{
			char[] l_Row = new char[l_GL.m_Width];
			for(int x = 0; x < l_GL.m_Width; ++x)
			{
				Point2DI l_Cell = new Point2DI(x, y);
				char l_C = '.';
				foreach(GameObject l_GO in l_GL.WhatOccupies(l_Cell))
				{
					Snake l_S = l_GO.GetComponent<Snake>();
					if(l_S != null)
					{
						l_C = (char)('a' + Array.IndexOf(l_Snakes, l_S));
						if(l_GL.GetPosition(l_GO).Equals(l_Cell)) l_C = char.ToUpper(l_C);
						break;
					}
					l_C = l_GO.GetComponent<Food>() != null ? '*' : l_GO.GetComponent<Spike>() != null ? '^'
						: l_GO.GetComponent<WormGoal>() != null ? 'G' : l_GO.GetComponent<WormPartGoalSlot>() != null ? 'o' : '#';
				}
				l_Row[x] = l_C;
			}
			l_Rows[l_GL.m_Height - 1 - y] = new string(l_Row);
		}
		return l_Rows;
	}

	protected static void AssertRows(params string[] a_Rows) { Assert.Equal(string.Join("\n", a_Rows), string.Join("\n", Rows())); }
}
