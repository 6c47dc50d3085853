/*
 * Drives the front-end scenes step by step through the FrontBase helpers and checks what they do.
 * The splash hands over to a title picked from the last tileset, and the title lays out its logo
 * and routes Play by the tutorial and last-level state. The credits scroll and leave on input, and
 * cloud wipes and fades run on step counts. Each test sets SSM values, input or disabled
 * components before the Load or Step that makes the scene read them. The expected values assume
 * sixty steps to a second: SimpleFade's 0.5 s is 30 steps, so after 10 steps its alpha is 1/3.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The splash, the title, the credits and the transitions of the example.</summary>
public class FrontMenuTests : FrontBase
{
	/// <summary>
	/// A tileset with a registered title ("T2") is reached. An empty or unknown name ("T9") falls
	/// back to T1_TitleScreen. The asserts expect both playlists and the SFX bus to be muted
	/// exactly when a_On is false.
	/// </summary>
	[Theory]
	[InlineData("T2", false, "T2_TitleScreen")]
	[InlineData("", true, "T1_TitleScreen")]
	[InlineData("T9", false, "T1_TitleScreen")]
	public void Splash_AfterItsTime_GoesToTheLastTilesetsTitle_RestoringMusicAndSfxMute(string a_TileSet, bool a_On, string a_Title)
	{
		Engine.AddScene("T2_TitleScreen", Scenes.BuildTitle);
		SSM.LastTileSetLoaded = a_TileSet;
		// Values are stored as bool.ToString strings, so "True" or "False", and they must be set
		// before Load so the splash applies them as it starts.
		SSM.m_ValMap["Music"] = a_On.ToString();
		SSM.m_ValMap["SFX"] = a_On.ToString();
		Load("Splash");
		Assert.Equal(!a_On, MasterAudio.IsPlaylistMuted("PlaylistController"));
		Assert.Equal(!a_On, MasterAudio.IsPlaylistMuted("PlaylistController_Ambience"));
		Assert.Equal(!a_On, MasterAudio.IsBusMuted("SFX"));
		// After 178 steps the splash must still be showing. WaitScene's count of further steps
		// must then be 1 to 4.
		Step(178);
		Assert.Equal("Splash", Application.loadedLevelName);
		Assert.InRange(WaitScene(a_Title), 1, 4);
	}

	/// <summary>
	/// Either input on the splash loads T1_TitleScreen on the very next step, even though T2 is the
	/// last tileset.
	/// </summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Splash_AKeyOrTouch_LoadsBuildIndexOne_AtOnce_OrTheTilesetsTitleAfterAKey(bool a_Touch)
	{
		Engine.AddScene("T2_TitleScreen", Scenes.BuildTitle);
		SSM.LastTileSetLoaded = "T2";
		Load("Splash");
		if(a_Touch) Input.SetTouches(new Touch(0, Vector2.zero, TouchPhase.Began));
		else Input.SetKey(KeyCode.Return, true);
		Step();
		Assert.Equal("T1_TitleScreen", Application.loadedLevelName);
		// Clears the touch so it is not still down when the splash is loaded again.
		Input.SetTouches();

		// Without SplashToWorldmap, SaveStateRestore leaves on the frame after a key went down.
		Engine.LoadScene("Splash");
		Find<SplashToWorldmap>().enabled = false;
		// Holding the key up for one step makes the following step see a new press rather than a
		// held key.
		Input.SetKey(KeyCode.Return, false);
		Step();
		Input.SetKey(KeyCode.Return, true);
		Step();
		Assert.Equal("Splash", Application.loadedLevelName);
		Step();
		Assert.Equal("T2_TitleScreen", Application.loadedLevelName);
	}

	[Fact]
	public void Title_LogoFitsTheView_SaverRecordsTheTileset_QuitSavesAndEnds()
	{
		Load("T1_TitleScreen");
		// The logo sits 0.3 of the half-height up: 1.5 at size 5 and 1.2 at size 4.
		Transform l_Logo = Named("Logo");
		// 1280x720, size 5: the logo (10 wide) would fit 1.6 times; the scale stays at most 1, 0.3 half-heights up.
		Near(new Vector3(0, 1.5f, 0), l_Logo.position);
		Near(Vector3.one, l_Logo.localScale);
		// At 600x800 with size 4 the view is 6 units wide, narrower than the 10-wide logo, so the
		// scale must drop below 1 (0.54).
		Screen.SetResolution(600, 800, true);
		Camera.main.orthographicSize = 4;
		Step();
		Near(new Vector3(0, 1.2f, 0), l_Logo.position);
		Near(new Vector3(0.54f, 0.54f, 1), l_Logo.localScale);
		Assert.Equal("T1", SSM.LastTileSetLoaded);

		// Restart after Quit shows that the tileset was written out, not only kept in memory.
		Press("Quit");
		Assert.True(Engine.QuitRequested);
		Restart();
		Assert.Equal("T1", SSM.LastTileSetLoaded);
	}

	/// <summary>
	/// A locked tutorial wins over any last level, and so does an unlocked one. A completed
	/// tutorial goes to the last level only if it names a real scene ("Gone" does not). With no
	/// last level it goes to the map.
	/// </summary>
	[Theory]
	[InlineData(LevelState.Locked, "", "Tutorial")]
	[InlineData(LevelState.Unlocked, "Level2", "Tutorial")]
	[InlineData(LevelState.Completed, "Level2", "Level2")]
	[InlineData(LevelState.JustCompleted, "", "LevelSelector")]
	[InlineData(LevelState.Completed, "Gone", "LevelSelector")]
	public void Title_Play_GoesToTheTutorial_ThenTheLastLevel_OrTheMap(LevelState a_Tutorial, string a_Last, string a_Scene)
	{
		SSM.SetState("Tutorial", a_Tutorial);
		SSM.LastLevelLoaded = a_Last;
		Load("T1_TitleScreen");
		Press("Play");
		WaitScene(a_Scene);
	}

	[Fact]
	public void Credits_FromTheTitle_ScrollLeft_AndEachGroupWrapsOnItsOwn()
	{
		Load("T1_TitleScreen");
		Press("Credits");
		WaitScene("CreditsFromMenu");
		Transform l_Team = Named("team"), l_Sounds = Named("sounds");
		// After 60 steps team has moved from x 0 to -1, so the scroll is one unit per 60 steps.
		// Sounds starts at x 10.
		Step(60);
		Near(new Vector3(-1, 2, 0), l_Team.position);
		Near(new Vector3(9, 1, 0), l_Sounds.position);
		// After 1230 steps team would be at -20.5 and wraps to about -0.5. Sounds keeps going to
		// 10 - 20.5.
		Step(1170);
		Assert.InRange(l_Team.position.x, -0.5f, -0.4f); // past -20 it went back to 0
		Near(new Vector3(10 - 1230 / 60f, 1, 0), l_Sounds.position, 0.01f);
	}

	[Theory]
	[InlineData("touch")]
	[InlineData("Backspace")]
	[InlineData("Escape")]
	[InlineData("anykey")]
	public void Credits_TouchCancelOrMenu_ReturnToTheTitle_SoDoesAnyKey(string a_Input)
	{
		Engine.AddScene("T2_TitleScreen", Scenes.BuildTitle);
		// The return lands on the T2 title because T2 is the last tileset.
		SSM.LastTileSetLoaded = "T2";
		Load("CreditsFromMenu");
		// Each path alone: AnyKeyToScene would answer every key too.
		if(a_Input == "anykey") Find<CreditsDone>().enabled = false;
		else Find<AnyKeyToScene>().enabled = false;
		Step(10);
		if(a_Input == "touch")
		{
			Input.SetTouches(new Touch(0, Vector2.zero, TouchPhase.Began));
			Step();
			Input.SetTouches();
		}
		else Key(a_Input == "anykey" ? KeyCode.Q : a_Input == "Escape" ? KeyCode.Escape : KeyCode.Backspace);
		WaitScene("T2_TitleScreen");
	}

	/// <summary>
	/// Returns the four cloud clones in the order UL, UR, LR, LL, so index 0 is UL and 2 is LR.
	/// Single throws if a clone is missing or doubled.
	/// </summary>
	static GameObject[] Clouds()
	{
		return new[] { "UL", "UR", "LR", "LL" }.Select(c => Object.FindObjectsOfType<Transform>().Single(t => t.name == "Cloud" + c + "(Clone)").gameObject).ToArray();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void CloudWipe_OpensAfterTheScenesStart_ClosesOnFadeOut_HurryMakesItQuicker_ThenLoads(bool a_Hurry)
	{
		Load("Splash");
		Key(KeyCode.Return);
		GameObject[] l_Clouds = Clouds();
		// Stacked over the camera, half a unit before it, at 1.2 times.
		foreach(GameObject l_C in l_Clouds) Near(new Vector3(0, 0, -9.5f), l_C.transform.position);
		Near(Vector3.one * 1.2f, l_Clouds[0].transform.localScale);
		// Up to 30 steps the clouds stay stacked. By step 45, UL has moved up-left and LR
		// down-right, so the wipe is opening.
		Step(30);
		Near(new Vector3(0, 0, -9.5f), l_Clouds[0].transform.position);
		Step(15);
		Vector3 l_UL = l_Clouds[0].transform.position, l_LR = l_Clouds[2].transform.position;
		Assert.True(l_UL.x < 0 && l_UL.y > 0 && l_LR.x > 0 && l_LR.y < 0);
		Step(50);
		Assert.All(l_Clouds, c => Assert.False(c.activeSelf));
		Assert.Equal(new[] { "CloudTransition_In" }, MasterAudio.PlayedSounds);

		Press("Credits");
		// Hurry is called before any step of the closing wipe, so the whole close runs at the
		// quicker pace.
		if(a_Hurry) Find<ScreenTransitionHandler>().Hurry();
		Step(5);
		Assert.False(l_Clouds[0].activeSelf);
		Step(3);
		Assert.All(l_Clouds, c => Assert.True(c.activeSelf));
		Assert.Equal("CloudTransition_Out", MasterAudio.PlayedSounds.Last());
		// Adds the 9 steps already taken, giving the steps from the press to the credits: 30 to 40
		// when hurried, 50 to 60 otherwise.
		int l_Frames = WaitScene("CreditsFromMenu") + 9;
		if(a_Hurry) Assert.InRange(l_Frames, 30, 40);
		else Assert.InRange(l_Frames, 50, 60);
	}

	[Fact]
	public void Fades_ColorFadeTransition_SimpleFade_AndTheFinalLevelFaderFadingIn()
	{
		Load("T1_TitleScreen");
		GameObject l_GO = Scenes.Obj("Fade", null, Vector3.zero, typeof(MeshRenderer), typeof(ColorFadeTransition));
		l_GO.GetComponent<Renderer>().sharedMaterial = new Material("Fade");
		ColorFadeTransition l_CF = l_GO.GetComponent<ColorFadeTransition>();
		l_CF.m_StartColor = new Vector4(0, 0, 0, 0);
		l_CF.m_EndColor = new Vector4(1, 1, 1, 1);
		l_CF.m_TimeToFade = 1;
		int l_Done = 0;
		// The counter shows that the callback runs once, after about 62 steps, and not again in
		// the 10 steps that follow.
		l_CF.m_FadeCompleted = () => ++l_Done;
		l_CF.BeginFade();
		Step(31);
		Near(0.5f, l_GO.GetComponent<Renderer>().material.GetVector("_Color").w);
		Step(30);
		Assert.Equal(0, l_Done);
		Step(2);
		Assert.Equal(1, l_Done);
		Step(10);
		Assert.Equal(1, l_Done);

		// SimpleFade: a screen overlay easing to black over 0.5 s of frame time, kept across a load, then gone.
		int l_Finished = 0;
		SimpleFade.StartAlphaFade(new Color(0, 0, 0, 1), 0.5f, () => { ++l_Finished; return false; });
		SimpleFade l_SF = Find<SimpleFade>();
		Step(10);
		// The overlay is the only drawn item with an image. It overhangs the 1280x720 screen by 10
		// pixels on every side.
		GUI.Item l_Overlay = GUI.Drawn.Single(i => i.image != null);
		Assert.Equal(-1000, l_Overlay.depth);
		Assert.Equal(new Rect(-10, -10, 1290, 730), l_Overlay.position);
		Near(1 / 3f, ((Texture2D)l_Overlay.image).GetPixel(0, 0).a);
		Load("CreditsFromMenu");
		Step(19);
		// A destroyed Unity object tests false. So the fade survives the load, then goes on the
		// step after it reaches full black and its callback returns false.
		Assert.True(l_SF);
		Assert.Equal(new Color(0, 0, 0, 1), ((Texture2D)l_Overlay.image).GetPixel(0, 0));
		Step();
		Assert.Equal(1, l_Finished);
		Assert.False(l_SF);

		// ScreenFaderFinalLevel: from white towards clear once the delay since its load has passed.
		GameObject l_Fader = Scenes.Obj("Fader", null, Vector3.zero, typeof(GUITexture), typeof(ScreenFaderFinalLevel));
		ScreenFaderFinalLevel l_F = l_Fader.GetComponent<ScreenFaderFinalLevel>();
		l_F.white = new Color32(255, 255, 255, 255);
		l_F.clear = new Color32(255, 255, 255, 0);
		l_F.FadeIn(0.5f);
		// For 30 steps after FadeIn(0.5) the fader stays white, then its alpha starts to fall.
		Step(30);
		Assert.Equal(Color.white, l_Fader.GetComponent<GUITexture>().color);
		Step(2);
		Assert.InRange(l_Fader.GetComponent<GUITexture>().color.a, 0.9f, 0.99f);
		// A fade out after it heads for white alone.
		l_F.FadeOut(0);
		Step(120);
		Assert.True(l_Fader.GetComponent<GUITexture>().color.a > 0.9f);
	}
}
