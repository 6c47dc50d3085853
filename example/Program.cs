/*
 * Drives the game headless from standard input: each line becomes simulated key, mouse or widget
 * input through Run, frames advance only through Step, and Settle keeps stepping until a minimum
 * count has passed and Quiet sees no closing wipe and a resolved grid. Print then writes a text
 * snapshot chosen by which scene objects exist (a level grid, the level map or the credits), plus
 * the GUI's toggles, buttons and audio state.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The engine's remaining part: registers the scenes, loads "Splash", then reads one input a line from
/// standard input, runs frames until the result settles and prints what a player would see.
/// </summary>
public static class Program
{
	/// <summary>
	/// Private field read by reflection so that Quiet can tell when a ScreenTransitionHandler is
	/// still closing its wipe.
	/// </summary>
	static readonly FieldInfo s_TransitionOut = typeof(ScreenTransitionHandler).GetField("transitionOut", BindingFlags.Instance | BindingFlags.NonPublic);

	public static void Main()
	{
		// Only errors (type 2) are echoed to standard output, between the command lines; logs and
		// warnings are dropped.
		Debug.Logged += (a_Msg, a_Trace, a_Type) => { if(a_Type == 2) Console.WriteLine("error: " + a_Msg); };
		Scenes.Register();
		Engine.LoadScene("Splash");
		Settle(90);
		Print();
		string l_Line;
		// QuitRequested is tested before reading, so a quit raised by a scene or by the quit
		// command ends the session without consuming more input.
		while(!Engine.QuitRequested && (l_Line = Console.ReadLine()) != null)
		{
			l_Line = l_Line.Trim();
			if(l_Line.Length == 0 || l_Line.StartsWith("#")) continue;
			Console.WriteLine("> " + l_Line);
			// A snapshot is printed only for commands that Run accepted; quit returns false, so
			// nothing is printed after it.
			if(Run(l_Line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))) Print();
		}
		Application.Quit();
	}

	/// <summary>One input line; false when it was not understood.</summary>
	static bool Run(string[] a_Args)
	{
		KeyCode l_Key;
		// Every word is parsed with the invariant culture and gives NaN where it is not a number,
		// so l_N[i] matches a_Args[i]; the command word itself normally gives NaN.
		float[] l_N = Array.ConvertAll(a_Args, a => { float f; return float.TryParse(a, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? f : float.NaN; });
		switch(a_Args[0])
		{
		case "quit":
			Application.Quit();
			return false;
		case "wait":
			if(a_Args.Length < 2 || float.IsNaN(l_N[1])) break;
			// The count is truncated, so wait 2.7 runs 2 frames and a negative count runs none;
			// Settle(1) then runs at least one more.
			for(int i = 0; i < (int)l_N[1]; ++i) Step();
			Settle(1);
			return true;
		case "press":
			if(a_Args.Length < 2) break;
			GameObject l_Widget = FindWidget(a_Args[1]);
			if(l_Widget == null)
			{
				Console.WriteLine("no active widget named " + a_Args[1]);
				return false;
			}
			UICamera.Click(l_Widget);
			Settle(10);
			return true;
		case "click":
		case "drag":
			int l_Count = a_Args[0] == "click" ? 3 : 5;
			// Array.IndexOf finds NaN because float.Equals treats NaN as equal to itself, unlike
			// ==. Click needs x y and drag needs x1 y1 x2 y2, so click 1 foo is rejected.
			if(a_Args.Length < l_Count || Array.IndexOf(l_N, float.NaN, 1, l_Count - 1) >= 0 || Camera.main == null) break;
			Vector3 l_From = new Vector3(l_N[1], l_N[2], 0), l_To = l_Count == 3 ? l_From : new Vector3(l_N[3], l_N[4], 0);
			Input.SetMousePosition(Camera.main.WorldToScreenPoint(l_From));
			Input.SetMouseButton(0, true);
			// The button is down for one frame at the start point before any move, so the press is
			// seen where it began.
			Step();
			// Drag sub-steps are at most 0.1 world units, never fewer than 4: a drag of 1 unit
			// takes 10 frames, and one of 0.2 takes 4.
			int l_Steps = Math.Max(4, (int)Math.Ceiling((l_To - l_From).magnitude / 0.1f));
			for(int i = 1; l_Count == 5 && i <= l_Steps; ++i)
			{
				Input.SetMousePosition(Camera.main.WorldToScreenPoint(Vector3.Lerp(l_From, l_To, (float)i / l_Steps)));
				Step();
			}
			Input.SetMouseButton(0, false);
			Settle(10);
			return true;
		default:
			// Key names match case-insensitively. A leading digit is rejected because
			// Enum.TryParse also accepts numbers, and IsDefined rejects combined names such as
			// A,B. The key is held for exactly one frame.
			if(a_Args.Length != 1 || !Enum.TryParse(a_Args[0], true, out l_Key) || !Enum.IsDefined(l_Key) || char.IsDigit(a_Args[0][0])) break;
			Input.SetKey(l_Key, true);
			Step();
			Input.SetKey(l_Key, false);
			Settle(10);
			return true;
		}
		Console.WriteLine("not understood: " + string.Join(" ", a_Args));
		return false;
	}

	static void Step()
	{
		Engine.Frame();
		MappedInput.Instance().Update();
	}

	/// <summary>
	/// Runs frames until at least a_Min have passed (90 after a scene load), no cloud wipe is closing and the
	/// level's grid is resolved; at most 30 s of frames.
	/// </summary>
	static void Settle(int a_Min)
	{
		string l_Scene = Application.loadedLevelName;
		// At most 1800 frames, which is 30 s at the default 1/60 s per frame; l_Since counts
		// frames since the start or since the last scene change.
		for(int i = 0, l_Since = 0; i < 1800 && !Engine.QuitRequested; ++i)
		{
			Step();
			if(Application.loadedLevelName != l_Scene)
			{
				l_Scene = Application.loadedLevelName;
				l_Since = 0;
				// A scene change restarts the count and raises the minimum to 90, so a press that
				// loads a level waits 90 frames after the load instead of 10.
				a_Min = 90;
			}
			if(++l_Since >= a_Min && Quiet()) return;
		}
	}

	static bool Quiet()
	{
		foreach(ScreenTransitionHandler l_STH in UnityEngine.Object.FindObjectsOfType<ScreenTransitionHandler>())
		{
			if((bool)s_TransitionOut.GetValue(l_STH)) return false;
		}
		GridLogic l_GL = UnityEngine.Object.FindObjectOfType<GridLogic>();
		return l_GL == null || l_GL.IsResolved();
	}

	/// <summary>The active button or toggle of that name.</summary>
	static GameObject FindWidget(string a_Name)
	{
		List<Component> l_All = new List<Component>(UnityEngine.Object.FindObjectsOfType<UIButton>());
		l_All.AddRange(UnityEngine.Object.FindObjectsOfType<UIToggle>());
		// Buttons come before toggles, so a button wins when both share a name; the first match is
		// taken.
		Component l_W = l_All.Find(c => c.name == a_Name);
		return l_W == null ? null : l_W.gameObject;
	}

	static void Print()
	{
		if(Engine.QuitRequested) return;
		string l_Scene = Application.loadedLevelName;
		GridLogic l_GL = UnityEngine.Object.FindObjectOfType<GridLogic>();
		LevelGrid l_Map = UnityEngine.Object.FindObjectOfType<LevelGrid>();
		StringBuilder l_Out = new StringBuilder("[" + l_Scene + "]");
		if(l_GL != null) PrintLevel(l_GL, l_Out);
		else if(l_Map != null) PrintMap(l_Map, l_Out);
		else if(UnityEngine.Object.FindObjectOfType<Credits>() != null) l_Out.Append(" the credits scroll by");
		GUICallbacks l_GUI = UnityEngine.Object.FindObjectOfType<GUICallbacks>();
		// Buttons are listed only outside a level; toggles are always listed.
		if(l_GUI != null) PrintGUI(l_GUI, l_GL == null, l_Out);
		Console.WriteLine(l_Out.ToString());
	}

	static void PrintLevel(GridLogic a_GL, StringBuilder a_Out)
	{
		GameCameraMovement l_GCM = UnityEngine.Object.FindObjectOfType<GameCameraMovement>();
		Snake[] l_Snakes = a_GL.GetComponentsInChildren<Snake>(true);
		// This is the index of the snake the camera follows among the grid's snakes, or -1 when
		// none is followed or it is not one of them.
		int l_Picked = l_GCM != null && l_GCM.m_CurSnake ? Array.IndexOf(l_Snakes, l_GCM.m_CurSnake.GetComponent<Snake>()) : -1;
		a_Out.Append(" step " + a_GL.CurrentStep + "/" + a_GL.MaxStep + (l_Picked >= 0 ? ", snake " + (char)('A' + l_Picked) + " picked" : ""));
		char[,] l_Grid = new char[a_GL.m_Width, a_GL.m_Height];
		for(int x = 0; x < a_GL.m_Width; ++x) for(int y = 0; y < a_GL.m_Height; ++y) l_Grid[x, y] = '.';
		// Pass 0 draws everything but snakes and pass 1 draws the snakes, so a snake cell
		// overwrites whatever shares it.
		for(int l_Pass = 0; l_Pass < 2; ++l_Pass)
		{
			foreach(IOccupier l_Occ in a_GL.GetComponentsInChildren<IOccupier>())
			{
				Snake l_Snake = l_Occ as Snake;
				if(l_Occ.transform.parent != a_GL.transform || (l_Snake != null) != (l_Pass == 1)) continue;
				Point2DI l_Pos = a_GL.GetPosition(l_Occ.gameObject);
				for(int i = 0; i < l_Occ.m_Shape.Count; ++i)
				{
					Point2DI l_C = l_Pos + l_Occ.m_Shape[i];
					// Shape offsets are relative to the occupier's grid position; cells outside
					// the grid are dropped.
					if(l_C.X < 0 || l_C.Y < 0 || l_C.X >= a_GL.m_Width || l_C.Y >= a_GL.m_Height) continue;
					char l_Ch = l_Occ is Food ? '*' : l_Occ is Spike ? '^' : l_Occ.GetComponent<WormGoal>() != null ? 'G'
						: l_Occ.GetComponent<WormPartGoalSlot>() != null ? 'o' : '#';
					if(l_Snake != null)
					{
						// Snakes are lettered by their index in l_Snakes, with the head (shape
						// entry 0) in uppercase: the second snake shows B then b b, and a dead one
						// shows X then x.
						l_Ch = l_Snake.IsDead() ? 'x' : (char)('a' + Array.IndexOf(l_Snakes, l_Snake));
						if(i == 0) l_Ch = char.ToUpper(l_Ch);
					}
					l_Grid[l_C.X, l_C.Y] = l_Ch;
				}
			}
		}
		// Rows are written from the highest y down, so y grows upward on screen.
		for(int y = a_GL.m_Height - 1; y >= 0; --y)
		{
			a_Out.Append("\n  ");
			for(int x = 0; x < a_GL.m_Width; ++x) a_Out.Append(l_Grid[x, y]);
		}
		foreach(Snake l_Snake in l_Snakes)
		{
			if(l_Snake.IsDead()) a_Out.Append("\n  snake " + (char)('A' + Array.IndexOf(l_Snakes, l_Snake)) + " is dead (shown as x)");
		}
	}

	static void PrintMap(LevelGrid a_Map, StringBuilder a_Out)
	{
		Point2DI l_Sel = a_Map.GetSelected();
		a_Out.Append("\n ");
		foreach(LevelNode l_Node in a_Map.GetComponentsInChildren<LevelNode>(true))
		{
			bool l_Here = new Point2DI(l_Node.transform.localPosition).Equals(l_Sel);
			// Inactive nodes are listed as hidden rather than with their state.
			a_Out.Append(" " + (l_Here ? ">" : "") + l_Node.Level + ":" + (l_Node.gameObject.activeSelf ? l_Node.CurrentLevelState.ToString() : "hidden"));
		}
	}

	static void PrintGUI(GUICallbacks a_GUI, bool a_Buttons, StringBuilder a_Out)
	{
		a_Out.Append("\n ");
		foreach(Component l_W in a_GUI.GetComponentsInChildren<UIButton>())
		{
			if(a_Buttons) a_Out.Append(" " + l_W.name);
		}
		foreach(UIToggle l_T in a_GUI.GetComponentsInChildren<UIToggle>()) a_Out.Append(" " + l_T.name + (l_T.value ? "[on]" : "[off]"));
		a_Out.Append("  (music " + (MasterAudio.IsPlaylistMuted("PlaylistController") ? "muted" : "on") + ", sfx " + (MasterAudio.IsBusMuted("SFX") ? "muted" : "on") + ")");
		Transform l_Prompt = Utility.RecurseFind("BuyFullPrompt", a_GUI.transform);
		if(l_Prompt != null && l_Prompt.gameObject.activeSelf) a_Out.Append("\n  buy-full prompt shown");
		Transform l_Popup = Utility.RecurseFind("Popup", a_GUI.transform);
		// The popup's text comes from the UILabel on its popup_str child.
		if(l_Popup.gameObject.activeSelf) a_Out.Append("\n  popup: " + Utility.RecurseFind("popup_str", l_Popup).GetComponent<UILabel>().text);
	}
}
