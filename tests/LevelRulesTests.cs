using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The level rules' branches and saving, through the calls their callers make.</summary>
public class LevelRulesTests : LevelBase
{
	// Blocked moves, one row per refusal branch: refused, nothing moves and no step is recorded.
	[Theory]
	[InlineData("....|aA#.|####", 1, 0)]  // a wall
	[InlineData("....|aA..|####", -1, 0)] // its own body
	[InlineData("....|Aa..|####", -1, 0)] // past the left side
	[InlineData("....|..aA|####", 1, 0)]  // past the right side
	[InlineData("aA..|##..", 0, 1)]       // above the top row
	[InlineData("....|aABb|####", 1, 0)]  // another snake
	public void BlockedMoves(string a_Rows, int a_X, int a_Y)
	{
		string[] l_Rows = a_Rows.Split('|');
		Level(l_Rows);
		Assert.False(Snk(0).Move(new Vector3(a_X, a_Y)));
		Settle();
		AssertRows(l_Rows);
		Assert.Equal(0, GL.MaxStep);
	}

	// Eating: a head moving into a fruit grows the snake (tail kept, a body part copied onto the new cell), the
	// fruit's m_EatCallback sees the grown snake, the fruit leaves the grid; a move is refused until the step
	// has resolved.
	[Fact]
	public void EatingGrowsTheSnake()
	{
		Level("......", "aA*...", "######");
		GameObject l_Fruit = Object.FindObjectOfType<Food>().gameObject;
		Snake l_A = Snk(0);
		int l_Length = 0;
		l_Fruit.GetComponent<Food>().m_EatCallback += s => l_Length = IOccupier.GetShape(s).Count;
		Assert.True(l_A.Move(new Vector3(1, 0)));
		Assert.False(l_A.Move(new Vector3(1, 0)));
		Assert.False(GL.IsResolved());
		Settle();
		Assert.Equal(3, l_Length);
		Assert.False(l_Fruit.activeSelf);
		Assert.False(GL.ContainsGameObject(l_Fruit));
		AssertRows("......", "aaA...", "######");
		SnakeBody[] l_Bodies = l_A.GetComponentsInChildren<SnakeBody>();
		Assert.Equal(2, l_Bodies.Length);
		Assert.Equal(new Point2DI(0, 1), GL.GetPosition(l_Bodies[1].gameObject));
		Assert.Equal("Body", l_Bodies[1].GetComponent<VertexAnimator>().m_AnimFolder);
	}

	// Falls: after a move every snake that nothing holds drops a row a pass; a fruit holds (B), a wall holds
	// (A), a held snake holds (C on A), and a snake lying on a falling one falls with it.
	[Fact]
	public void FallsAndWhatHolds()
	{
		Level("Cc.....", "Aa.....", ".......", "##..Bb.", "....*..");
		Assert.True(Snk(1).Move(new Vector3(0, 1)));
		Settle();
		AssertRows(".......", "Cc.....", "Aa..B..", "##..b..", "....*..");
	}

	// A level already Completed stays Completed when finished again; FinnishedLevel is raised once, even when
	// a caller goes back a step and the level resolves again.
	[Fact]
	public void FinishingKeepsCompleted()
	{
		SSM.SetState("Test", LevelState.Completed);
		Level("...", "aAG", "###");
		int l_Done = 0;
		GL.FinnishedLevel += () => ++l_Done;
		Key(KeyCode.RightArrow);
		Assert.Equal(LevelState.Completed, SSM.GetState("Test"));
		GL.CurrentStep = 0;
		Assert.True(Snk(0).Move(new Vector3(1, 0)));
		Settle();
		Assert.Equal(1, l_Done);
	}

	// The history: CurrentStep loads any recorded step (snake shape and cell, fruit eaten or not, a
	// TransformSaver's transform) and raises FinnishedLoad; values outside 0..MaxStep change nothing; an eaten
	// fruit that comes back plays its spawn; a new move after an undo drops the later steps.
	[Fact]
	public void HistoryThroughCurrentStep()
	{
		Engine.AddScene("Test", () => Scenes.Obj("Saver", Scenes.MakeLevel("T", ".....*", "aA*...", "######").transform, new Vector3(0, 5, 0), typeof(TransformSaver)));
		Load("Test");
		Transform l_Saver = GameObject.Find("Saver").transform;
		int l_Loads = 0;
		GL.FinnishedLoad += () => ++l_Loads;
		Key(KeyCode.RightArrow);
		l_Saver.localPosition = new Vector3(3, 5, 0);
		Keys(KeyCode.RightArrow, KeyCode.RightArrow);
		Assert.Equal(3, GL.MaxStep);
		string[] l_Last = Rows();

		GL.CurrentStep = -1;
		GL.CurrentStep = 4;
		Assert.Equal(3, GL.CurrentStep);
		Assert.Equal(0, l_Loads);
		Assert.Equal(l_Last, Rows());

		GL.CurrentStep = 0;
		Assert.Equal(1, l_Loads);
		AssertRows(".....*", "aA*...", "######");
		Assert.Equal(0f, l_Saver.localPosition.x);
		Engine.Frames(30);
		Assert.True(GL.WhatOccupies(new Point2DI(2, 1))[0].GetComponentInChildren<Animation>().IsPlaying("fruits_spawn"));

		GL.CurrentStep = 2;
		AssertRows(".....*", ".aaA..", "######");
		Assert.Equal(3f, l_Saver.localPosition.x);
		GL.CurrentStep = 1;
		Key(KeyCode.UpArrow);
		Assert.Equal(2, GL.CurrentStep);
		Assert.Equal(2, GL.MaxStep);
		AssertRows("..A..*", ".aa...", "######");
	}

	// main.sav is written through main.sav.tmp and read back by a new start (levels, values, camera,
	// history); a leftover .tmp with no main.sav is taken as the newest save; the progress queries.
	[Fact]
	public void SaveFileAndProgress()
	{
		string l_Sav = Application.persistentDataPath + "/SavesDir/main.sav";
		SSM.SetState("Tutorial", LevelState.Completed);
		SSM.SetState("Level1", LevelState.JustCompleted);
		SSM.m_ValMap["Music"] = "True";
		SSM.Save();
		SSM.m_ValMap["Music"] = "False";
		SSM.m_LastWorldCamPos = new Vector4(1, 2, 3, 4);
		SSM.LastLevelLoaded = "Level1";
		SSM.LastTileSetLoaded = "T1";
		SSM.m_SavedStates.Add(new MemoryStream(new byte[] { 1, 2, 3 }));
		SSM.m_SavedStates.Add(new MemoryStream(new byte[] { 4 }));
		SSM.m_Step = 1;
		SSM.Save();
		Assert.True(File.Exists(l_Sav));
		Assert.False(File.Exists(l_Sav + ".tmp"));
		File.Move(l_Sav, l_Sav + ".tmp");

		TestHost.Restart();
		Assert.Equal(LevelState.Completed, SSM.GetState("Tutorial"));
		Assert.Equal(LevelState.JustCompleted, SSM.GetState("Level1"));
		Assert.Equal("False", SSM.m_ValMap["Music"]);
		Assert.Equal(new Vector4(1, 2, 3, 4), SSM.m_LastWorldCamPos);
		Assert.Equal("Level1", SSM.LastLevelLoaded);
		Assert.Equal("T1", SSM.LastTileSetLoaded);
		Assert.Equal(1, SSM.m_Step);
		Assert.Equal(new byte[] { 1, 2, 3 }, SSM.m_SavedStates[0].ToArray());
		Assert.Equal(new byte[] { 4 }, SSM.m_SavedStates[1].ToArray());
		Assert.True(File.Exists(l_Sav));

		uint l_Done, l_Max;
		SSM.NumLevelsOfMaxCompletedOnTileset("T1", out l_Done, out l_Max);
		Assert.Equal(new uint[] { 1, 4, 1, 4 }, new[] { SSM.NumCompleted(), SSM.NumLevels(), l_Done, l_Max });
		Assert.False(SSM.IsAllCompleted());
		foreach(string l_Level in new[] { "Level1", "Level2", "Level3" }) SSM.SetState(l_Level, LevelState.Completed);
		Assert.True(SSM.IsAllCompleted());
		Assert.Equal("T1", SSM.GetTileSetOfLevel("Level2"));
		Assert.Equal("", SSM.FlatToPath("Level2"));
	}
}
