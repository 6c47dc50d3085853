using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scenes the game's code names, built in code with blank placeholder art. Each holds the objects,
/// names, prefabs and fields its scripts look up. The helpers are public so that the tests can reuse them.
/// </summary>
public static class Scenes
{
	public static readonly Color[] SnakeColors = { Color.red, Color.blue, Color.yellow };

	/// <summary>Build index = order: Splash 0, T1_TitleScreen 1, then the map, the levels and the credits.</summary>
	public static void Register()
	{
		Engine.AddScene("Splash", BuildSplash);
		Engine.AddScene("T1_TitleScreen", BuildTitle);
		Engine.AddScene("LevelSelector", BuildMap);
		Engine.AddScene("Tutorial", BuildTutorial);
		Engine.AddScene("Level1", BuildLevel1);
		Engine.AddScene("Level2", BuildLevel2);
		Engine.AddScene("Level3", BuildLevel3);
		Engine.AddScene("CreditsFromMenu", BuildCredits);
	}

	// ---- generic helpers ----

	/// <summary>A GameObject under a_Parent (null: a root) at a local position; the components are added after parenting.</summary>
	public static GameObject Obj(string a_Name, Transform a_Parent, Vector3 a_Pos, params Type[] a_Components)
	{
		GameObject l_GO = new GameObject(a_Name);
		if(a_Parent != null) l_GO.transform.parent = a_Parent;
		l_GO.transform.localPosition = a_Pos;
		foreach(Type l_T in a_Components) l_GO.AddComponent(l_T);
		return l_GO;
	}

	/// <summary>A prefab root (an engine asset), marked before its components are added.</summary>
	public static GameObject Prefab(string a_Name, params Type[] a_Components)
	{
		GameObject l_GO = Engine.Asset(new GameObject(a_Name));
		foreach(Type l_T in a_Components) l_GO.AddComponent(l_T);
		return l_GO;
	}

	/// <summary>A legacy Animation with a blank placeholder clip (0.5 s) per name; the first is the default clip.</summary>
	public static Animation AddAnimation(GameObject a_GO, params string[] a_Clips)
	{
		Animation l_Anim = a_GO.AddComponent<Animation>();
		foreach(string l_Name in a_Clips) l_Anim.AddClip(new AnimationClip(l_Name, 0.5f), l_Name);
		if(a_Clips.Length > 0) l_Anim.clip = l_Anim[a_Clips[0]].clip;
		return l_Anim;
	}

	/// <summary>An Animator with the given number of layers (no controller asset: bookkeeping only).</summary>
	public static Animator AddAnimator(GameObject a_GO, int a_Layers = 1)
	{
		Animator l_Anim = a_GO.AddComponent<Animator>();
		l_Anim.layerCount = a_Layers;
		return l_Anim;
	}

	/// <summary>A BoxCollider of the given centre and size.</summary>
	public static BoxCollider AddBox(GameObject a_GO, Vector3 a_Center, Vector3 a_Size)
	{
		BoxCollider l_Box = a_GO.AddComponent<BoxCollider>();
		l_Box.center = a_Center;
		l_Box.size = a_Size;
		return l_Box;
	}

	/// <summary>A tutorial hint: TutorialLegacyAnims with its spawn, idle and despawn clips.</summary>
	public static GameObject MakeHint(string a_Name, Transform a_Parent, Vector3 a_Pos)
	{
		GameObject l_GO = Obj(a_Name, a_Parent, a_Pos);
		AddAnimation(l_GO, "hint_spawn", "hint_idle", "hint_despawn");
		TutorialLegacyAnims l_T = l_GO.AddComponent<TutorialLegacyAnims>();
		l_T.spawnAnimName = "hint_spawn";
		l_T.idleAnimName = "hint_idle";
		l_T.despawnAnimName = "hint_despawn";
		return l_GO;
	}

	/// <summary>The cloud wipe with its four cloud prefabs.</summary>
	public static ScreenTransitionHandler AddTransition(GameObject a_Camera)
	{
		ScreenTransitionHandler l_STH = a_Camera.AddComponent<ScreenTransitionHandler>();
		l_STH.cloudPrefabLL = Prefab("CloudLL");
		l_STH.cloudPrefabUL = Prefab("CloudUL");
		l_STH.cloudPrefabUR = Prefab("CloudUR");
		l_STH.cloudPrefabLR = Prefab("CloudLR");
		return l_STH;
	}

	/// <summary>An orthographic camera tagged MainCamera, looking down +z from z = -10, with the cloud wipe.</summary>
	public static Camera MakeCamera(string a_Name, Vector3 a_Pos)
	{
		GameObject l_GO = Obj(a_Name, null, new Vector3(a_Pos.x, a_Pos.y, -10));
		l_GO.tag = "MainCamera";
		Camera l_Cam = l_GO.AddComponent<Camera>();
		l_Cam.orthographic = true;
		AddTransition(l_GO);
		return l_Cam;
	}

	static readonly Dictionary<string, string> s_Calls = new Dictionary<string, string> {
		{"Play", "Play"}, {"Credits", "GoToCredits"}, {"Quit", "QuitGame"}, {"BuyFullButton", "BuyGame"},
		{"RestorePurchase", "Restore"}, {"Undo", "Undo"}, {"Redo", "Redo"}, {"Restart", "Restart"},
		{"MoveLeft", "MoveLeft"}, {"MoveRight", "MoveRight"}, {"MoveUp", "MoveUp"}, {"MoveDown", "MoveDown"},
		{"BackToMap", "BackToMap"}, {"Music", "MusicState"}, {"Sound", "SFXState"}};

	/// <summary>
	/// The NGUI menu: "GUI" with GUICallbacks; children "SettingsOverlay" (inactive), "Container" with a widget
	/// per name (a button calling its GUICallbacks method; Music, Sound, HighQuality and Fullscreen are toggles,
	/// on at first), "Popup" with "popup_str" (inactive), "Loading" (inactive) and "CurrentLevel"/"Label".
	/// Music and Sound are always added: GUICallbacks restores them.
	/// </summary>
	public static GUICallbacks MakeGUI(params string[] a_Widgets)
	{
		GameObject l_Root = Obj("GUI", null, Vector3.zero);
		GUICallbacks l_GC = l_Root.AddComponent<GUICallbacks>();
		Obj("SettingsOverlay", l_Root.transform, Vector3.zero).SetActive(false);
		Transform l_Box = Obj("Container", l_Root.transform, Vector3.zero).transform;
		List<string> l_Names = new List<string>(a_Widgets) { "Music", "Sound" };
		foreach(string l_Name in l_Names)
		{
			GameObject l_W = Obj(l_Name, l_Box, Vector3.zero);
			string l_Call;
			s_Calls.TryGetValue(l_Name, out l_Call);
			if(l_Name == "Music" || l_Name == "Sound" || l_Name == "HighQuality" || l_Name == "Fullscreen")
			{
				UIToggle l_Toggle = l_W.AddComponent<UIToggle>();
				l_Toggle.value = true;
				if(l_Name == "Fullscreen") l_Toggle.onChange.Add(new EventDelegate(l_W.AddComponent<ChangeFullScreen>(), "Changed"));
				else if(l_Call != null) l_Toggle.onChange.Add(new EventDelegate(l_GC, l_Call));
			}
			else if(l_Call != null)
			{
				l_W.AddComponent<UIButton>().onClick.Add(new EventDelegate(l_GC, l_Call));
			}
		}
		GameObject l_Popup = Obj("Popup", l_Root.transform, Vector3.zero);
		Obj("popup_str", l_Popup.transform, Vector3.zero, typeof(UILabel));
		l_Popup.SetActive(false);
		Obj("Loading", l_Root.transform, Vector3.zero).SetActive(false);
		Obj("Label", Obj("CurrentLevel", l_Root.transform, Vector3.zero).transform, Vector3.zero, typeof(UILabel));
		return l_GC;
	}

	// ---- level pieces ----

	/// <summary>"GridLogic" at the origin: GridLogic, a BoxCollider one cell wider than the grid on each side, TakeAllFoodGoal.</summary>
	public static GridLogic MakeGrid(int a_Width, int a_Height)
	{
		GameObject l_GO = Obj("GridLogic", null, Vector3.zero);
		GridLogic l_GL = l_GO.AddComponent<GridLogic>();
		l_GL.m_Width = a_Width;
		l_GL.m_Height = a_Height;
		AddBox(l_GO, new Vector3(a_Width / 2f - 0.5f, a_Height / 2f - 0.5f, 0), new Vector3(a_Width + 2, a_Height + 2, 1));
		l_GO.AddComponent<TakeAllFoodGoal>();
		return l_GL;
	}

	static GameObject Piece(GridLogic a_GL, string a_Name, int a_X, int a_Y, params Type[] a_Components)
	{
		return Obj(a_Name, a_GL.transform, new Vector3(a_X, a_Y, 0), a_Components);
	}

	public static GameObject MakeWall(GridLogic a_GL, int a_X, int a_Y)
	{
		return Piece(a_GL, "Wall", a_X, a_Y, typeof(StaticOccupier));
	}

	/// <summary>A fruit: Food with a FruitLegacyController child and its clips.</summary>
	public static GameObject MakeFruit(GridLogic a_GL, int a_X, int a_Y)
	{
		GameObject l_GO = Piece(a_GL, "Fruit", a_X, a_Y, typeof(Food));
		GameObject l_Model = Obj("fruit_model", l_GO.transform, Vector3.zero);
		AddAnimation(l_Model, "fruits_idle", "fruits_spawn_start", "fruits_spawn", "fruits_poked_add", "fruits_poked2_add");
		l_Model.AddComponent<FruitLegacyController>();
		return l_GO;
	}

	public static GameObject MakeSpike(GridLogic a_GL, int a_X, int a_Y)
	{
		return Piece(a_GL, "Spike", a_X, a_Y, typeof(Spike));
	}

	/// <summary>
	/// The goal: WormGoal and StaticTransparentOccupier, a "SnakeMask" child with an Animator, a Goal2UV child
	/// (Animator, SphereCollider, two materials, three particle systems) and the sucking effect prefab.
	/// </summary>
	public static GameObject MakeGoal(GridLogic a_GL, int a_X, int a_Y)
	{
		GameObject l_GO = Piece(a_GL, "Goal", a_X, a_Y, typeof(StaticTransparentOccupier));
		AddAnimator(Obj("SnakeMask", l_GO.transform, Vector3.zero));
		GameObject l_UV = Obj("goal_fx", l_GO.transform, Vector3.zero);
		AddAnimator(l_UV);
		Goal2UV l_G = l_UV.AddComponent<Goal2UV>();
		l_G.thisCol = l_UV.AddComponent<SphereCollider>();
		l_G.goalMat = new Material("Goal");
		l_G.goalParticleMat = new Material("GoalParticles");
		l_G.fxOpen = Obj("fx_open", l_UV.transform, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		l_G.fxOpenBurst = Obj("fx_burst", l_UV.transform, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		l_G.fxClosed = Obj("fx_closed", l_UV.transform, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		l_GO.AddComponent<WormGoal>().m_SuckingEffect = Prefab("SuckingEffect");
		return l_GO;
	}

	/// <summary>A goal slot a snake part must cover (FillAllWormHolesGoal): tag "Player".</summary>
	public static GameObject MakeSlot(GridLogic a_GL, int a_X, int a_Y)
	{
		GameObject l_GO = Piece(a_GL, "Slot", a_X, a_Y, typeof(StaticTransparentOccupier));
		AddAnimator(l_GO);
		l_GO.AddComponent<WormPartGoalSlot>().m_Tag = "Player";
		return l_GO;
	}

	/// <summary>
	/// A snake (tag "Player") on the given cells, head first: a head child (SnakeHead, Animator with 6 layers),
	/// then a SnakeBody part per further cell (MeshRenderer with a "_GradientTex" material, a 4-vertex mesh,
	/// VertexAnimator on "Body").
	/// </summary>
	public static Snake MakeSnake(GridLogic a_GL, Color a_Color, params Point2DI[] a_Cells)
	{
		GameObject l_GO = Piece(a_GL, "Snake", a_Cells[0].X, a_Cells[0].Y);
		l_GO.tag = "Player";
		GameObject l_Head = Obj("head", l_GO.transform, Vector3.zero);
		AddAnimator(l_Head, 6);
		l_Head.AddComponent<SnakeHead>();
		Material l_Mat = new Material("SnakeBody");
		l_Mat.SetTexture("_GradientTex", new Texture2D(4, 4));
		Mesh l_Mesh = new Mesh();
		l_Mesh.vertices = new Vector3[4];
		for(int i = 1; i < a_Cells.Length; ++i)
		{
			GameObject l_Body = Obj("body", l_GO.transform, (Vector3)(a_Cells[i] - a_Cells[0]));
			l_Body.AddComponent<MeshRenderer>().sharedMaterial = l_Mat;
			l_Body.AddComponent<MeshFilter>().sharedMesh = l_Mesh;
			l_Body.AddComponent<VertexAnimator>().m_AnimFolder = "Body";
			l_Body.AddComponent<SnakeBody>();
		}
		Snake l_Snake = l_GO.AddComponent<Snake>();
		l_Snake.m_SnakeColor = a_Color;
		return l_Snake;
	}

	/// <summary>
	/// A grid from text rows, top row first: '#' wall, '*' fruit, '^' spike, 'G' goal, 'o' slot, 'A'.. a snake's
	/// head and 'a'.. its body, traced cell by cell from the head. A goal adds AllSnakesInGoal, a slot
	/// FillAllWormHolesGoal.
	/// </summary>
	public static GridLogic BuildGrid(params string[] a_Rows)
	{
		int l_H = a_Rows.Length, l_W = a_Rows[0].Length;
		Func<int, int, char> l_At = (x, y) => x < 0 || y < 0 || x >= l_W || y >= l_H ? ' ' : a_Rows[l_H - 1 - y][x];
		GridLogic l_GL = MakeGrid(l_W, l_H);
		for(int y = 0; y < l_H; ++y)
		{
			for(int x = 0; x < l_W; ++x)
			{
				char l_C = l_At(x, y);
				if(l_C == '#') MakeWall(l_GL, x, y);
				else if(l_C == '*') MakeFruit(l_GL, x, y);
				else if(l_C == '^') MakeSpike(l_GL, x, y);
				else if(l_C == 'G') MakeGoal(l_GL, x, y);
				else if(l_C == 'o') MakeSlot(l_GL, x, y);
			}
		}
		for(char l_S = 'A'; l_S <= 'C'; ++l_S)
		{
			List<Point2DI> l_Cells = new List<Point2DI>();
			for(int i = 0; i < l_W * l_H && l_Cells.Count == 0; ++i)
			{
				if(l_At(i % l_W, i / l_W) == l_S) l_Cells.Add(new Point2DI(i % l_W, i / l_W));
			}
			for(bool l_More = l_Cells.Count > 0; l_More; )
			{
				Point2DI l_Last = l_Cells[l_Cells.Count - 1];
				Point2DI l_Next = Array.Find(new[] { new Point2DI(1, 0), new Point2DI(-1, 0), new Point2DI(0, 1), new Point2DI(0, -1) },
					d => l_At(l_Last.X + d.X, l_Last.Y + d.Y) == char.ToLower(l_S) && !l_Cells.Exists(c => c.Equals(l_Last + d)));
				l_More = l_Next != null;
				if(l_More) l_Cells.Add(l_Last + l_Next);
			}
			if(l_Cells.Count > 0) MakeSnake(l_GL, SnakeColors[l_S - 'A'], l_Cells.ToArray());
		}
		if(l_GL.GetComponentInChildren<WormGoal>() != null) l_GL.gameObject.AddComponent<AllSnakesInGoal>();
		if(l_GL.GetComponentInChildren<WormPartGoalSlot>() != null) l_GL.gameObject.AddComponent<FillAllWormHolesGoal>();
		return l_GL;
	}

	/// <summary>
	/// "GameCamera" over the grid: GameCameraMovement with its prefabs (goal pointer, move helper with
	/// "MovingArrow", restart, finish and undo effects) and the cloud wipe.
	/// </summary>
	public static GameCameraMovement MakeGameCamera(GridLogic a_GL)
	{
		Camera l_Cam = MakeCamera("GameCamera", new Vector3(a_GL.m_Width / 2f, a_GL.m_Height / 2f, 0));
		GameCameraMovement l_GCM = l_Cam.gameObject.AddComponent<GameCameraMovement>();
		GameObject l_Pointer = Prefab("GoalPointer");
		AddAnimation(l_Pointer, "GoalArror_idle_hidden", "GoalArror_idle", "GoalArror_in", "GoalArror_out");
		l_Pointer.AddComponent<GoalDirectionIndicator>().foreGround = Obj("foreground", l_Pointer.transform, Vector3.zero);
		l_GCM.m_GoalPointer = l_Pointer;
		l_GCM.m_SnakeMouseMoveHelper = Prefab("MoveHelper");
		Obj("MovingArrow", l_GCM.m_SnakeMouseMoveHelper.transform, Vector3.zero, typeof(MeshRenderer));
		l_GCM.m_RestartLevel = Prefab("RestartEffect");
		l_GCM.m_FinnishedLevelEffect = Prefab("FinishEffect");
		l_GCM.m_UndoFailed = Prefab("UndoFailed");
		l_GCM.m_UndoSucceeded = Prefab("UndoSucceeded");
		l_GCM.m_SnakeGridHelper = Prefab("GridHelper");
		l_GCM.m_MinZoom = 1;
		return l_GCM;
	}

	/// <summary>
	/// A level scene: the grid from text rows, "GameCamera", the level GUI (with TriggerEffectOnUndo) and
	/// DisplayLevel labelling it a_Label.
	/// </summary>
	public static GridLogic MakeLevel(string a_Label, params string[] a_Rows)
	{
		GridLogic l_GL = BuildGrid(a_Rows);
		MakeGameCamera(l_GL);
		GUICallbacks l_GUI = MakeGUI("Undo", "Redo", "Restart", "MoveLeft", "MoveRight", "MoveUp", "MoveDown", "BackToMap", "BuyFullButton");
		l_GUI.gameObject.AddComponent<TriggerEffectOnUndo>().m_Effect = Prefab("UndoEffect");
		Obj("DisplayLevel", null, Vector3.zero, typeof(DisplayLevel)).GetComponent<DisplayLevel>().m_Level = a_Label;
		return l_GL;
	}

	// ---- the scenes ----

	public static void BuildSplash()
	{
		Obj("MasterAudio", null, Vector3.zero, typeof(MasterAudio));
		Obj("IAP", null, Vector3.zero, typeof(IAPStartUp));
		Obj("Splash", null, Vector3.zero, typeof(SaveStateRestore), typeof(SplashToWorldmap));
	}

	public static void BuildTitle()
	{
		Camera l_Cam = MakeCamera("GameCamera", Vector3.zero);
		AddBox(Obj("Bounds", null, Vector3.zero), Vector3.zero, new Vector3(20, 12, 1));
		AddBox(Obj("Logo", null, Vector3.zero), Vector3.zero, new Vector3(10, 3, 1));
		l_Cam.gameObject.AddComponent<TitleScreenCamera>();
		Obj("TitleScreenSaver", null, Vector3.zero, typeof(TitleScreenSaver)).GetComponent<TitleScreenSaver>().m_TileSet = "T1";
		MakeGUI("Play", "Credits", "Quit", "BuyFullButton", "RestorePurchase", "HighQuality", "Fullscreen");
	}

	static GameObject NodePrefab(string a_Name)
	{
		GameObject l_GO = Prefab(a_Name);
		Obj("levelnode_body", Obj("levelnode_root", l_GO.transform, Vector3.zero).transform, Vector3.zero);
		return l_GO;
	}

	/// <summary>A map tile for a_Level on a whole-number cell under the LevelGrid object, with its state prefabs.</summary>
	public static LevelNode MakeNode(Transform a_Grid, string a_Level, string a_Number, int a_X, int a_Y, bool a_FullOnly, bool a_DefaultUnlocked)
	{
		LevelNode l_Node = Obj(a_Level, a_Grid, new Vector3(a_X, a_Y, 0), typeof(LevelNode)).GetComponent<LevelNode>();
		l_Node.m_Level = a_Level;
		l_Node.m_Number = a_Number;
		l_Node.m_FullOnly = a_FullOnly;
		l_Node.m_DefaultUnlocked = a_DefaultUnlocked;
		l_Node.m_Unlocked = NodePrefab("node_unlocked");
		l_Node.m_Locked = NodePrefab("node_locked");
		l_Node.m_Completed = NodePrefab("node_completed");
		l_Node.m_JustCompleted = NodePrefab("node_justcompleted");
		l_Node.m_JustUnlocked = NodePrefab("node_justunlocked");
		l_Node.m_NumberGO = Prefab("node_number", typeof(MeshFilter), typeof(MeshRenderer));
		return l_Node;
	}

	/// <summary>
	/// The map: LevelGrid (made after its nodes, so that their Start runs first) with Tutorial (0,0, unlocked by
	/// default), Level1 (1,0), Level2 (2,0) and the full-only final Level3 (1,1, needing Level1 and Level2, with
	/// LastLevelUnlock); "Main Camera" with LevelSelectorCamera; the GUI with an inactive "BuyFullPrompt".
	/// </summary>
	public static void BuildMap()
	{
		GameObject l_Grid = Obj("LevelGrid", null, Vector3.zero);
		AddBox(l_Grid, new Vector3(1, 0.5f, 0), new Vector3(8, 5, 1));
		MakeNode(l_Grid.transform, "Tutorial", "0", 0, 0, false, true);
		LevelNode l_L1 = MakeNode(l_Grid.transform, "Level1", "1", 1, 0, false, false);
		LevelNode l_L2 = MakeNode(l_Grid.transform, "Level2", "2", 2, 0, false, false);
		LevelNode l_L3 = MakeNode(l_Grid.transform, "Level3", "3", 1, 1, true, false);
		l_L3.m_SpecialUnlock = true;
		AddAnimator(Obj("unlock_anim", l_L3.transform, Vector3.zero));
		LastLevelUnlock l_LLU = l_L3.gameObject.AddComponent<LastLevelUnlock>();
		l_LLU.m_Levels = new List<GameObject> { l_L1.gameObject, l_L2.gameObject };
		l_LLU.m_AttachJoints = new List<GameObject> { l_L1.gameObject, l_L2.gameObject };
		l_LLU.m_UnlockDelay = 1;
		l_LLU.m_UnlockAllDelay = 2;
		l_LLU.trailFX = Prefab("TrailFX", typeof(ParticleSystem));
		l_LLU.splashFX = Prefab("SplashFX");

		LevelGrid l_LG = l_Grid.AddComponent<LevelGrid>();
		l_LG.m_StartLevel = "Tutorial";
		l_LG.m_Selector = Prefab("Selector");
		l_LG.sfx_selectorMove = Prefab("SelectorMoveSound");
		l_LG.m_FinalLevel = "Level3";
		l_LG.m_FinalRequiresCompleted = new List<string> { "Level1", "Level2" };

		Camera l_Cam = MakeCamera("Main Camera", Vector3.zero);
		LevelSelectorCamera l_LSC = l_Cam.gameObject.AddComponent<LevelSelectorCamera>();
		l_LSC.m_ClickEffectCompleted = Prefab("ClickCompleted");
		l_LSC.m_ClickEffectUnlocked = Prefab("ClickUnlocked");

		GUICallbacks l_GUI = MakeGUI();
		GameObject l_Prompt = Obj("BuyFullPrompt", l_GUI.transform, Vector3.zero);
		l_Prompt.SetActive(false);
	}

	public static void BuildTutorial()
	{
		GridLogic l_GL = MakeLevel("Tutorial",
			"........",
			"........",
			"aA.*.*G.",
			"########");
		Obj("FoodArrow", null, new Vector3(3, 2, 0), typeof(FoodArrow));
		GameObject l_Move = Obj("MoveTutorial", null, Vector3.zero);
		MakeHint("move_hint", l_Move.transform, new Vector3(1, 3, 0));
		GameObject l_CamHint = Obj("CamTutorial", null, Vector3.zero);
		MakeHint("cam_hint", l_CamHint.transform, new Vector3(4, 3, 0));
		l_CamHint.SetActive(false);
		TutorialStuff l_TS = Obj("TutorialStuff", null, Vector3.zero, typeof(TutorialStuff)).GetComponent<TutorialStuff>();
		l_TS.m_GridLogic = l_GL.gameObject;
		l_TS.m_FruitCell1 = new Point2DI(3, 1);
		l_TS.m_FruitCell2 = new Point2DI(5, 1);
		l_TS.fruit1Arrow = Obj("fruit1_arrow", null, new Vector3(3, 2, 0));
		l_TS.fruit2Arrow = Obj("fruit2_arrow", null, new Vector3(5, 2, 0));
		l_TS.moveTutorial = l_Move;
		l_TS.camTutorial = l_CamHint;
	}

	/// <summary>A ledge, a gap with a spike below and the goal across: eat the fruit above first to bridge it.</summary>
	public static void BuildLevel1()
	{
		MakeLevel("1",
			"........",
			"..*.....",
			"aA.....G",
			"###..###",
			"###..###",
			"###^.###");
		TriggerStuckFoodUndo l_T = Obj("StuckFoodUndo", null, Vector3.zero, typeof(TriggerStuckFoodUndo)).GetComponent<TriggerStuckFoodUndo>();
		l_T.m_FruitCell = new Point2DI(2, 4);
		l_T.m_LengthToTrigger = 3;
		l_T.m_Effect = Prefab("StuckEffect");
		VisibleInArea l_V = Obj("GapHint", null, Vector3.zero, typeof(VisibleInArea)).GetComponent<VisibleInArea>();
		l_V.m_Point = new Vector3(3.5f, 3, 0);
		l_V.m_HalfWidth = new Vector3(1.6f, 1.6f, 1);
		MakeHint("gap_hint", l_V.transform, new Vector3(3.5f, 4, 0));
	}

	/// <summary>Two snakes, one fruit and one goal; the switch hint (SwitchBirdTutorial).</summary>
	public static void BuildLevel2()
	{
		MakeLevel("2",
			"........",
			"........",
			"aA*.G.Bb",
			"########");
		GameObject l_Switch = Obj("SwitchBirdTutorial", null, Vector3.zero);
		MakeHint("switch_hint", l_Switch.transform, new Vector3(4, 2, 0));
		l_Switch.AddComponent<SwitchBirdTutorial>();
	}

	/// <summary>The final level (full version only): fill both slots.</summary>
	public static void BuildLevel3()
	{
		MakeLevel("3",
			"........",
			"........",
			"aA*..oo.",
			"########");
	}

	/// <summary>Five groups scrolling left (Credits), back to the title on a touch, Cancel or Menu (CreditsDone) or any key (AnyKeyToScene).</summary>
	public static void BuildCredits()
	{
		MakeCamera("Main Camera", Vector3.zero);
		GameObject l_GO = Obj("Credits", null, Vector3.zero, typeof(CreditsDone), typeof(AnyKeyToScene));
		l_GO.GetComponent<AnyKeyToScene>().m_Camera = "Main Camera";
		Credits l_C = l_GO.AddComponent<Credits>();
		l_C.bounds = new Vector2(-20, 0);
		l_C.noumenonGrp = Obj("team", null, new Vector3(0, 2, 0)).transform;
		l_C.soundsGrp = Obj("sounds", null, new Vector3(10, 1, 0)).transform;
		l_C.addArtGrp = Obj("art", null, new Vector3(20, 0, 0)).transform;
		l_C.testersGrp = Obj("testers", null, new Vector3(30, -1, 0)).transform;
		l_C.thanksGrp = Obj("thanks", null, new Vector3(40, -2, 0)).transform;
	}
}
