using UnityEngine;
using Xunit;

/// <summary>Playing a level, each part played as a player does on the example's scenes.</summary>
public class LevelPlayTests : LevelBase
{
	// The selection rule: keys move the picked snake; Switch Bird cycles the living snakes; SwappedBird
	// fires on each change but not at load nor when the picked snake drops out; SwitchBirdTutorial despawns its
	// hint on the first swap and records its key when the level ends.
	[Fact]
	public void KeysAndSwitchBird()
	{
		Load("Level2");
		int l_Swaps = 0;
		Cam.SwappedBird += () => ++l_Swaps;
		Assert.Same(Snk(0).gameObject, Cam.m_CurSnake);
		Key(KeyCode.RightArrow);
		AssertRows("........", "........", "aaA.G.Bb", "########");
		Key(KeyCode.Tab, 40);
		Assert.Same(Snk(1).gameObject, Cam.m_CurSnake);
		Assert.Null(GameObject.Find("switch_hint"));
		Key(KeyCode.Tab);
		Assert.Same(Snk(0).gameObject, Cam.m_CurSnake);
		Keys(KeyCode.Tab, KeyCode.LeftArrow, KeyCode.LeftArrow);
		Assert.False(Snk(1).gameObject.activeSelf);
		Assert.Same(Snk(0).gameObject, Cam.m_CurSnake);
		Assert.Equal(3, l_Swaps);
		Assert.False(SSM.m_ValMap.ContainsKey("SwitchTutorialCompleted"));
		Keys(KeyCode.RightArrow, KeyCode.RightArrow);
		Assert.Equal(LevelState.JustCompleted, SSM.GetState("Level2"));
		Assert.Equal("True", SSM.m_ValMap["SwitchTutorialCompleted"]);
	}

	static void Mouse(Vector3 a_World, bool a_Down)
	{
		Input.SetMousePosition(Screen(a_World.x, a_World.y));
		Input.SetMouseButton(0, a_Down);
		Engine.Frame();
	}

	// A click on another snake picks it (a swap); a drag moves it a cell per unit dragged, showing the
	// two helper arrows while the button is held.
	[Fact]
	public void MouseClickAndDrag()
	{
		Level(".......*", "aA....Bb", "########");
		int l_Swaps = 0;
		Cam.SwappedBird += () => ++l_Swaps;
		Mouse(new Vector3(7, 1), true);
		Mouse(new Vector3(7, 1), false);
		Settle();
		Assert.Same(Snk(1).gameObject, Cam.m_CurSnake);
		Assert.Equal(1, l_Swaps);

		Mouse(new Vector3(6, 1), true);
		for(int i = 1; i <= 25; ++i) Mouse(new Vector3(6 - i * 0.1f, 1), true);
		Assert.Equal(2, System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "MoveHelper(Clone)").Length);
		Mouse(new Vector3(3.5f, 1), false);
		Settle(5);
		AssertRows(".......*", "aA..Bb..", "########");
		Assert.Null(GameObject.Find("MoveHelper(Clone)"));
	}

	static void Touches(params Touch[] a_Touches)
	{
		Input.SetTouches(a_Touches);
		Engine.Frame();
	}

	static void Swipe(Vector2 a_From, Vector2 a_To)
	{
		Touches(new Touch(0, a_From, TouchPhase.Began));
		Touches(new Touch(0, a_To, TouchPhase.Ended));
		Touches();
	}

	// A tap picks a snake, a swipe moves it; while a second finger is down single-finger moves are refused.
	[Fact]
	public void TouchTapAndSwipe()
	{
		Level(".......*", "aA....Bb", "########");
		Touches(new Touch(0, Screen(7, 1), TouchPhase.Began));
		Touches();
		Settle();
		Assert.Same(Snk(1).gameObject, Cam.m_CurSnake);
		Vector2 l_At = Screen(4, 3);
		Touches(new Touch(0, l_At, TouchPhase.Began), new Touch(1, l_At + new Vector2(50, 0), TouchPhase.Began));
		Swipe(l_At, l_At - new Vector2(100, 0));
		Settle();
		AssertRows(".......*", "aA....Bb", "########");
		Swipe(l_At, l_At - new Vector2(100, 0));
		Settle();
		AssertRows(".......*", "aA...Bb.", "########");
	}

	// The GUI arrows move the picked snake in their four directions.
	[Fact]
	public void GuiArrows()
	{
		Level(".....*", ".aA...", ".a....", "######");
		Press("MoveDown");
		AssertRows(".....*", ".aa...", "..A...", "######");
		Press("MoveLeft");
		AssertRows(".....*", "..a...", ".Aa...", "######");
		Press("MoveUp");
		AssertRows(".....*", ".A....", ".aa...", "######");
		Press("MoveRight");
		AssertRows(".....*", ".aA...", ".a....", "######");
	}

	// Eating grows the snake and removes the fruit; FoodArrow hides, TutorialStuff's arrows follow the
	// fruit and its hints the first moves; TriggerStuckFoodUndo shows its effect at its length.
	[Fact]
	public void EatingAndItsHelpers()
	{
		Load("Tutorial");
		Assert.NotNull(GameObject.Find("FoodArrow"));
		Keys(KeyCode.RightArrow, KeyCode.RightArrow);
		AssertRows("........", "........", ".aaA.*G.", "########");
		Assert.Null(GameObject.Find("FoodArrow"));
		Assert.Null(GameObject.Find("fruit1_arrow"));
		Assert.NotNull(GameObject.Find("fruit2_arrow"));
		Assert.Null(GameObject.Find("CamTutorial"));
		Key(KeyCode.RightArrow, 60);
		Assert.NotNull(GameObject.Find("CamTutorial"));
		Assert.Null(GameObject.Find("move_hint"));

		Load("Level1");
		Keys(KeyCode.RightArrow, KeyCode.UpArrow);
		Assert.NotNull(Utility.RecurseFind("StuckEffect(Clone)", GameObject.Find("Undo").transform));
	}

	// The spike and falling-out rules: a spike kills (m_Killed, the death trigger, Kill, m_DropControls):
	// the snake stays visible but leaves the grid and no longer moves; the camera picks the other snake, which
	// falls out of the grid and dies; an undo brings it back.
	[Fact]
	public void FallingAndDeath()
	{
		Level("*.......", "aA....Bb", "##..^.##", "##....##");
		int l_Drops = 0;
		Snk(1).m_DropControls += () => ++l_Drops;
		Keys(KeyCode.Tab, KeyCode.LeftArrow, KeyCode.LeftArrow);
		Snake l_B = Snk(1);
		Assert.True(l_B.IsDead());
		Assert.True(l_B.gameObject.activeSelf);
		Assert.False(GL.ContainsGameObject(l_B.gameObject));
		Assert.True(l_B.GetComponentInChildren<SnakeHead>().GetComponent<Animator>().GetBool("killed"));
		Assert.Equal(1, l_Drops);
		Assert.False(l_B.Move(new Vector3(-1, 0)));
		AssertRows("*.......", "aA......", "##..^.##", "##....##");
		Assert.Same(Snk(0).gameObject, Cam.m_CurSnake);

		Keys(KeyCode.RightArrow, KeyCode.RightArrow);
		Assert.True(Snk(0).IsDead());
		AssertRows("*.......", "........", "##..^.##", "##....##");
		Key(KeyCode.Z);
		Assert.False(Snk(0).IsDead());
		AssertRows("*.......", ".aA.....", "##..^.##", "##....##");
	}

	// When the first snake dies, the camera picks the one after it.
	[Fact]
	public void DeathOfTheFirstSnakePicksTheNext()
	{
		Level("*.......", "Aa....Bb", "^#....##", "########");
		Key(KeyCode.DownArrow);
		Assert.True(Snk(0).IsDead());
		Assert.Same(Snk(1).gameObject, Cam.m_CurSnake);
	}

	// The goal rules: the goal stays shut while fruit is left (the snake passes over it), opens when the
	// last is eaten and pulls in a snake that falls into it, a part at a time from the tail (m_Sucking counts
	// down, Goal2UV pulses), completing AllSnakesInGoal; the goal slots complete FillAllWormHolesGoal when all are covered.
	[Fact]
	public void Goals()
	{
		Level("......", "aAG.*.", "######");
		WormGoal l_Goal = Object.FindObjectOfType<WormGoal>();
		Keys(KeyCode.RightArrow, KeyCode.RightArrow);
		Assert.False(l_Goal.m_Open);
		AssertRows("......", "..aA*.", "######");
		Keys(KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.LeftArrow);
		Assert.True(l_Goal.m_Open);
		Snake l_A = Snk(0);
		System.Collections.Generic.List<string> l_Left = new System.Collections.Generic.List<string>();
		l_A.m_Sucking += a => l_Left.Add(a + Rows()[1]);
		Key(KeyCode.LeftArrow);
		Assert.Equal(new[] { "2..Aa..", "1..A...", "0..G..." }, l_Left);
		Assert.True(Object.FindObjectOfType<Goal2UV>().GetComponent<Animator>().GetBool("pulse"));
		Assert.False(l_A.gameObject.activeSelf);
		Assert.True(GL.GetComponent<AllSnakesInGoal>().Completed());
		AssertRows("......", "..G...", "######");

		Load("Level3");
		Keys(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow);
		Assert.False(GL.GetComponent<FillAllWormHolesGoal>().Completed());
		Key(KeyCode.RightArrow);
		Assert.True(GL.GetComponent<FillAllWormHolesGoal>().Completed());
		Assert.Equal(LevelState.JustCompleted, SSM.GetState("Level3"));
	}

	// Finishing raises FinnishedLevel once and saves JustCompleted; input is blocked; the finish effect
	// plays and the clouds close to the map, sooner once a key hurries them.
	[Fact]
	public void Finishing()
	{
		Load("Tutorial");
		int l_Done = 0;
		GL.FinnishedLevel += () => ++l_Done;
		for(int i = 0; i < 5; ++i) Key(KeyCode.RightArrow);
		Assert.Equal(1, l_Done);
		Assert.Equal(LevelState.JustCompleted, SSM.GetState("Tutorial"));
		Assert.NotNull(GameObject.Find("FinishEffect(Clone)"));
		Press("Undo");
		Assert.Equal(5, GL.CurrentStep);
		Engine.Frames(60);
		Assert.Equal("Tutorial", Application.loadedLevelName);
		Input.SetKey(KeyCode.Z, true);
		Engine.Frame();
		Assert.Equal(5, GL.CurrentStep);
		Engine.Frames(40);
		Assert.Equal(1, l_Done);
		Assert.Equal("LevelSelector", Application.loadedLevelName);
	}

	// Undo by key, middle mouse and GUI (with its effect), redo by GUI up to the last step, restart by key
	// and by GUI (with its effect), all through CurrentStep.
	[Fact]
	public void UndoRedoRestart()
	{
		Level(".....*", "aA....", "######");
		Keys(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow);
		System.Func<int> l_Head = () => GL.GetPosition(Snk(0).gameObject).X;
		Assert.Equal(4, l_Head());
		Key(KeyCode.Z);
		Assert.Equal(2, GL.CurrentStep);
		Assert.Equal(3, l_Head());
		Input.SetMouseButton(2, true);
		Engine.Frame();
		Input.SetMouseButton(2, false);
		Settle();
		Assert.Equal(2, l_Head());
		Press("Undo");
		Assert.Equal(0, GL.CurrentStep);
		Assert.Equal(1, l_Head());
		Assert.NotNull(GameObject.Find("UndoEffect(Clone)"));
		Press("Redo");
		Press("Redo");
		Press("Redo");
		Press("Redo");
		Assert.Equal(3, GL.CurrentStep);
		Assert.Equal(4, l_Head());
		Key(KeyCode.R);
		Assert.Equal(0, GL.CurrentStep);
		Assert.Equal(3, GL.MaxStep);
		Press("Redo");
		Press("Restart");
		Assert.Equal(0, GL.CurrentStep);
		Assert.Equal(1, l_Head());
		Assert.NotNull(GameObject.Find("RestartEffect(Clone)"));
	}

	static void StartToTutorial()
	{
		Engine.LoadScene("Splash");
		Engine.Frames(5);
		Key(KeyCode.Return);
		WaitScene("T1_TitleScreen");
		Press("Play");
		WaitScene("Tutorial");
	}

	// Quitting inside a level and starting again, Play returns to that level at the same step.
	[Fact]
	public void ResumeAfterRestart()
	{
		StartToTutorial();
		Keys(KeyCode.RightArrow, KeyCode.RightArrow);
		Application.Quit();
		TestHost.Restart();
		Scenes.Register();
		StartToTutorial();
		Assert.Equal(2, GL.CurrentStep);
		Assert.Equal(2, GL.MaxStep);
		AssertRows("........", "........", ".aaA.*G.", "########");
		Key(KeyCode.Z);
		AssertRows("........", "........", ".aA*.*G.", "########");
	}

	// VisibleInArea despawns its hint while no snake is in its box and spawns it when one enters;
	// DisplayLevel labels the level.
	[Fact]
	public void AreaHintAndLevelLabel()
	{
		Load("Level1");
		Assert.Equal("Level: 1", Utility.RecurseFind("Label", GameObject.Find("CurrentLevel").transform).GetComponent<UILabel>().text);
		Engine.Frames(40);
		Assert.Null(GameObject.Find("gap_hint"));
		Key(KeyCode.RightArrow);
		Assert.NotNull(GameObject.Find("gap_hint"));
		Key(KeyCode.Z, 40);
		Assert.Null(GameObject.Find("gap_hint"));
	}
}
