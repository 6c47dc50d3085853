using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The example's map ("LevelSelector"): progress shown on the tiles and choosing a level.</summary>
public class FrontMapTests : FrontBase
{
	/// <summary>
	/// Single throws unless exactly one LevelNode has this level name. Passing true includes nodes
	/// on inactive objects, so the hidden final tile is still found.
	/// </summary>
	static LevelNode Node(string a_Level)
	{
		return Find<LevelGrid>().GetComponentsInChildren<LevelNode>(true).Single(n => n.Level == a_Level);
	}

	/// <summary>
	/// A tile's current look is a prefab clone parented directly under its node. Find matches the
	/// exact child name, so null means that look is not shown.
	/// </summary>
	static Transform Shown(string a_Level, string a_Prefab) { return Node(a_Level).transform.Find(a_Prefab + "(Clone)"); }

	/// <summary>
	/// Only the first UV is compared by the tests; its value tells which atlas cell the number
	/// uses, with the column giving the state and the row giving the number.
	/// </summary>
	static Vector2[] NumberUV(Transform a_Shown)
	{
		return a_Shown.Find("levelnode_root/levelnode_body/node_number(Clone)").GetComponent<MeshFilter>().sharedMesh.uv;
	}

	static Point2DI Selected { get { return Find<LevelGrid>().GetSelected(); } }

	/// <summary>
	/// The node centre is projected through the main camera so mouse and touch input can be aimed
	/// at a tile.
	/// </summary>
	static Vector3 ScreenAt(string a_Level) { return Camera.main.WorldToScreenPoint(Node(a_Level).transform.position); }

	static void Set(LevelState a_State, params string[] a_Levels)
	{
		foreach(string l_Level in a_Levels) SSM.SetState(l_Level, a_State);
	}

	[Fact]
	public void JustCompletedLevel_UnlocksItsNeighboursOneAfterAnother_TilesShowStateAndNumber()
	{
		Set(LevelState.JustCompleted, "Tutorial");
		Engine.LoadScene("LevelSelector");
		Node("Level2").transform.localPosition = new Vector3(0, 1, 0); // a second locked neighbour of the tutorial
		Step();
		// Shown once as just completed, with its number in the completed column of the atlas, and saved Completed.
		Transform l_Tut = Shown("Tutorial", "node_justcompleted");
		Assert.Equal(new Vector2(0.625f, 1), NumberUV(l_Tut)[0]);
		Assert.Equal(LevelState.Completed, SSM.GetState("Tutorial"));
		Assert.Equal(LevelState.JustUnlocked, SSM.GetState("Level1"));
		Assert.Equal(LevelState.JustUnlocked, SSM.GetState("Level2"));
		// After 27 steps Level1 still lacks the just-unlocked look, and after 31 it has it. At 60
		// steps per second, 30 steps is the 0.5 s unlock, so these two checks bracket it.
		Step(27);
		Assert.Null(Shown("Level1", "node_justunlocked"));
		Step(4);
		// Level1 unlocks 0.5 s in, with its number ("1": one row down, unlocked column); Level2 0.3 s later.
		Assert.Equal(new Vector2(0.125f, 0.9375f), NumberUV(Shown("Level1", "node_justunlocked"))[0]);
		Assert.Equal(LevelState.Unlocked, SSM.GetState("Level1"));
		Assert.Equal(LevelState.JustUnlocked, SSM.GetState("Level2"));
		// At 45 steps in all, Level2 still shows nothing new, and at 49 it does. This brackets 0.8
		// s = 48 steps, which is Level1's 0.5 s plus the 0.3 s gap.
		Step(14);
		Assert.Null(Shown("Level2", "node_justunlocked"));
		Step(4);
		Assert.NotNull(Shown("Level2", "node_justunlocked"));
		Assert.Equal(LevelState.Unlocked, SSM.GetState("Level2"));
		// The full-only final tile hides in the free game; not every free level is done, so no buy prompt.
		Assert.False(Node("Level3").gameObject.activeSelf);
		Assert.False(Named("GUI").Find("BuyFullPrompt").gameObject.activeSelf);
	}

	[Fact]
	public void DoUnlocks_LeavesUnlockedCompletedAndSpecialNeighboursAlone()
	{
		SSM.IsFull = true;
		Set(LevelState.JustCompleted, "Tutorial");
		Set(LevelState.Completed, "Level1");
		Set(LevelState.Unlocked, "Level2");
		Engine.LoadScene("LevelSelector");
		// Level2 and Level3 are moved beside the tutorial, so that completed, unlocked and
		// final-tile neighbours all sit next to the just-completed tile.
		Node("Level2").transform.localPosition = new Vector3(-1, 0, 0);
		Node("Level3").transform.localPosition = new Vector3(0, 1, 0);
		Step(60);
		Assert.Equal(LevelState.Completed, SSM.GetState("Level1"));
		Assert.Equal(LevelState.Unlocked, SSM.GetState("Level2"));
		Assert.Equal(LevelState.Locked, SSM.GetState("Level3"));
		Assert.NotNull(Shown("Level2", "node_unlocked"));
		Assert.NotNull(Shown("Level3", "node_locked"));
		// No just-unlocked clone exists anywhere, so completing the tutorial changed none of these
		// neighbours.
		Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "node_justunlocked(Clone)");
	}

	[Fact]
	public void FreeLevelsDone_ShowTheBuyPrompt_FullGame_UnlocksTheFinalLevel_AndLastLevelUnlockAnimates()
	{
		// The same save is loaded twice: first in the free game, then in the full game. Only
		// IsFull differs between the two loads.
		Set(LevelState.Completed, "Tutorial", "Level1", "Level2");
		Load("LevelSelector");
		Assert.True(Named("GUI").Find("BuyFullPrompt").gameObject.activeSelf);
		Assert.False(Node("Level3").gameObject.activeSelf);

		SSM.IsFull = true;
		Load("LevelSelector");
		Assert.False(Named("GUI").Find("BuyFullPrompt").gameObject.activeSelf);
		Assert.True(Node("Level3").gameObject.activeSelf);
		Assert.Same(Node("Level3").gameObject, Find<LevelSelectorCamera>().m_TargetLookAt);
		Animator l_Anim = Node("Level3").transform.Find("unlock_anim").GetComponent<Animator>();
		// allSkip means every part was already done before loading, so the whole unlock animation
		// is skipped. After 31 steps Level3 is saved Unlocked.
		Assert.True(l_Anim.GetBool("allSkip"));
		Step(31);
		Assert.Equal(LevelState.Unlocked, SSM.GetState("Level3"));
		Assert.NotNull(Shown("Level3", "node_justunlocked"));

		// Level2 just done, Level1 done before: Level1's part skips, Level2's plays after a delay, then the whole.
		Set(LevelState.Locked, "Level3");
		Set(LevelState.JustCompleted, "Level2");
		Load("LevelSelector");
		LastLevelUnlock l_LLU = Node("Level3").GetComponent<LastLevelUnlock>();
		l_Anim = Node("Level3").transform.Find("unlock_anim").GetComponent<Animator>();
		Assert.True(l_Anim.GetBool("1Skip"));
		Assert.False(l_Anim.GetBool("2Done") || l_Anim.GetBool("allSkip") || l_Anim.GetBool("allCompleted"));
		// Delays are turned into steps at 60 per second, plus two steps of margin. For example, an
		// m_UnlockDelay of 0.5 s would give 32 steps.
		Step((int)(l_LLU.m_UnlockDelay * 60) + 2);
		Assert.True(l_Anim.GetBool("2Done"));
		Assert.False(l_Anim.GetBool("allCompleted"));
		// Only the remaining gap is stepped, because the first wait already covered m_UnlockDelay.
		Step((int)((l_LLU.m_UnlockAllDelay - l_LLU.m_UnlockDelay) * 60) + 2);
		Assert.True(l_Anim.GetBool("allCompleted"));
	}

	[Fact]
	public void Keys_MoveTheSelectionOverUnlockedTilesOnly_MouseHovers_AcceptStartsTheLevel()
	{
		Set(LevelState.Completed, "Tutorial");
		Set(LevelState.Unlocked, "Level1");
		Engine.LoadScene("LevelSelector");
		Scenes.AddAnimator(Node("Level1").gameObject);
		Step(2);
		// Grid points here: Tutorial is at (0, 0) and Level1 at (1, 0), and the selection starts
		// on the tutorial.
		Assert.Equal(new Point2DI(0, 0), Selected);
		Key(KeyCode.RightArrow);
		Assert.Equal(new Point2DI(1, 0), Selected);
		Key(KeyCode.RightArrow); // Level2 is locked
		Key(KeyCode.UpArrow);    // Level3 is hidden
		Assert.Equal(new Point2DI(1, 0), Selected);
		Key(KeyCode.LeftArrow);
		Assert.Equal(new Point2DI(0, 0), Selected);
		// Two sound clones means only the two moves that happened made a sound. The blocked right
		// and up presses spawned none.
		Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "SelectorMoveSound(Clone)"));

		// Hovering a locked tile leaves the selection where it is, while hovering an unlocked tile
		// moves the selection to it.
		Input.SetMousePosition(ScreenAt("Level2"));
		Step();
		Assert.Equal(new Point2DI(0, 0), Selected);
		Input.SetMousePosition(ScreenAt("Level1"));
		Step();
		Assert.Equal(new Point2DI(1, 0), Selected);

		Input.SetKey(KeyCode.Return, true);
		Step();
		Input.SetKey(KeyCode.Return, false);
		Camera l_Cam = Camera.main;
		Vector3 l_P = l_Cam.transform.position;
		// Accept stores the world camera position and its orthographic size, packed into one
		// Vector4.
		Assert.Equal(new Vector4(l_P.x, l_P.y, l_P.z, l_Cam.orthographicSize), SSM.m_LastWorldCamPos);
		Near(Node("Level1").transform.position, Named("ClickUnlocked(Clone)").position);
		Assert.True(Node("Level1").GetComponent<Animator>().GetBool("clicked"));
		Assert.InRange(WaitScene("Level1"), 40, 90);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ClickOrTap_OnAnUnlockedTileStartsIt_NotOnALockedOne_NorWithTwoFingers(bool a_Tap)
	{
		Set(LevelState.Completed, "Tutorial");
		Set(LevelState.Unlocked, "Level1");
		Load("LevelSelector");
		Step();
		// One press and release at a tile, either by touch or by the left mouse button. A final
		// step with no touches lets the next press start clean.
		System.Action<string> l_Press = a_Level =>
		{
			Vector3 l_At = ScreenAt(a_Level);
			if(a_Tap) Input.SetTouches(new Touch(0, l_At, TouchPhase.Began));
			else { Input.SetMousePosition(l_At); Input.SetMouseButton(0, true); }
			Step();
			if(a_Tap) Input.SetTouches(new Touch(0, l_At, TouchPhase.Ended));
			else Input.SetMouseButton(0, false);
			Step();
			Input.SetTouches();
			Step();
		};
		l_Press("Level2");
		// Two fingers go down together, one on an unlocked tile. With two touches, lifting the
		// finger on Level1 starts nothing, so after 90 steps the selector is still loaded and no
		// click effect exists.
		Input.SetTouches(new Touch(0, ScreenAt("Level1"), TouchPhase.Began), new Touch(1, ScreenAt("Tutorial"), TouchPhase.Began));
		Step();
		Input.SetTouches(new Touch(0, ScreenAt("Level1"), TouchPhase.Ended));
		Step();
		Input.SetTouches();
		Step(90);
		Assert.Equal("LevelSelector", Application.loadedLevelName);
		Assert.Null(GameObject.Find("ClickUnlocked(Clone)"));

		// The completed tutorial tile still starts its level and shows its own completed click
		// effect.
		l_Press("Tutorial");
		Assert.NotNull(GameObject.Find("ClickCompleted(Clone)"));
		WaitScene("Tutorial");
	}
}
