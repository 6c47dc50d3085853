using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in and the game's singletons are process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Gives each test a fresh engine, a new empty data folder and fresh game singletons.
/// </summary>
public static class TestHost
{
	public static string Fresh()
	{
		Engine.Reset();
		OnePF.OpenIAB.ResetOwnedForTest();
		string l_Dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(l_Dir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", l_Dir);
		Restart();
		return l_Dir;
	}

	/// <summary>
	/// As a new start of the program on the same data folder: the singletons read their files again.
	/// </summary>
	public static void Restart()
	{
		Engine.Reset();
		Clear(typeof(SaveStateManager));
		Clear(typeof(MappedInput));
		Clear(typeof(VertexAnimationCache));
	}

	static void Clear(Type a_Type)
	{
		a_Type.GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}
}

/// <summary>
/// Base of every test: starts from TestHost.Fresh() and fails the test on any error the engine logs.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly List<string> Logs = new List<string>(), Errors = new List<string>();
	readonly Action<string, string, int> m_Log;

	protected GameTest()
	{
		TestHost.Fresh();
		m_Log = (m, s, t) => (t == 2 ? Errors : Logs).Add(m);
		Debug.Logged += m_Log;
	}

	public void Dispose()
	{
		Debug.Logged -= m_Log;
		Assert.Empty(Errors);
	}
}
