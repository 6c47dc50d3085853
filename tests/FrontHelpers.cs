using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Base of the front-end tests (map, menus, transitions, settings, purchase): a fresh engine and data folder with
/// the example's scenes registered; any error the engine logs fails the test. Frames run as the example runs them.
/// </summary>
public abstract class FrontBase : GameTest
{
	protected FrontBase()
	{
		Scenes.Register();
	}

	protected static SaveStateManager SSM { get { return SaveStateManager.Instance(); } }

	/// <summary>A new start of the program on the same data folder, with the example's scenes.</summary>
	protected static void Restart()
	{
		TestHost.Restart();
		Scenes.Register();
	}

	protected static void Step(int a_Frames = 1)
	{
		for(int i = 0; i < a_Frames; ++i)
		{
			Engine.Frame();
			MappedInput.Instance().Update();
		}
	}

	protected static void Load(string a_Scene)
	{
		Engine.LoadScene(a_Scene);
		Step();
	}

	/// <summary>The key held for one frame, then released for one.</summary>
	protected static void Key(KeyCode a_Key)
	{
		Input.SetKey(a_Key, true);
		Step();
		Input.SetKey(a_Key, false);
		Step();
	}

	/// <summary>Clicks the active NGUI button or toggle of that name.</summary>
	protected static void Press(string a_Name)
	{
		List<Component> l_All = new List<Component>(Object.FindObjectsOfType<UIButton>());
		l_All.AddRange(Object.FindObjectsOfType<UIToggle>());
		UICamera.Click(l_All.Single(c => c.name == a_Name).gameObject);
	}

	/// <summary>Frames until that scene is loaded; the number of frames it took.</summary>
	protected static int WaitScene(string a_Scene, int a_Max = 600)
	{
		int i = 0;
		while(i < a_Max && Application.loadedLevelName != a_Scene) { Step(); ++i; }
		Assert.Equal(a_Scene, Application.loadedLevelName);
		return i;
	}

	protected static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
	protected static Transform Named(string a_Name) { return GameObject.Find(a_Name).transform; }

	protected static void Near(float e, float a, float tol = 1e-3f) { Assert.Equal(e, a, tol); }
	protected static void Near(Vector3 e, Vector3 a, float tol = 1e-3f)
	{
		Assert.True((e - a).magnitude <= tol, "expected " + e.x + "," + e.y + "," + e.z + " got " + a.x + "," + a.y + "," + a.z);
	}
}
