/*
 * Checks the title's settings and purchase paths end to end: audio mutes, quality and fullscreen
 * toggles, the resolution pickers, InControl bindings held by MappedInput, and the store with no
 * store and with an owned SKU. Persistence is tested by Press("Quit") or SaveFile, then Restart,
 * then reading the state back. ToTitle and Toggle are shortcuts that several tests share.
 */
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

/// <summary>Settings, key bindings and the full version, as the example's front end offers them.</summary>
public class FrontSettingsTests : FrontBase
{
	/// <summary>
	/// Reaches T1_TitleScreen from the splash with one Return and asserts it, so later steps start
	/// from a known scene.
	/// </summary>
	static void ToTitle()
	{
		Load("Splash");
		Key(KeyCode.Return);
		Assert.Equal("T1_TitleScreen", Application.loadedLevelName);
	}

	/// <summary>
	/// Reads the value of the UIToggle with that name under GUI; Single fails if none or several
	/// share the name.
	/// </summary>
	static bool Toggle(string a_Name) { return Named("GUI").GetComponentsInChildren<UIToggle>().Single(t => t.name == a_Name).value; }

	[Fact]
	public void MusicAndSfxToggles_MuteMasterAudio_AreSaved_AndRestoredAfterARestart()
	{
		ToTitle();
		// Music mutes both playlists but not the SFX bus; Sound mutes only the bus.
		Press("Music");
		Assert.True(MasterAudio.IsPlaylistMuted("PlaylistController") && MasterAudio.IsPlaylistMuted("PlaylistController_Ambience"));
		Assert.False(MasterAudio.IsBusMuted("SFX"));
		Press("Sound");
		Assert.True(MasterAudio.IsBusMuted("SFX"));
		Press("Quit");

		Restart();
		Load("Splash");
		// After the restart the saved mutes already hold on the splash, before any title toggle
		// exists.
		Assert.True(MasterAudio.IsPlaylistMuted("PlaylistController") && MasterAudio.IsBusMuted("SFX"));
		Key(KeyCode.Return);
		Step();
		// Both toggles read false when muted, so a toggle's value means the sound is on.
		Assert.False(Toggle("Music") || Toggle("Sound"));
		Press("Music");
		Assert.False(MasterAudio.IsPlaylistMuted("PlaylistController") || MasterAudio.IsPlaylistMuted("PlaylistController_Ambience"));
		Assert.True(MasterAudio.IsBusMuted("SFX"));
		Assert.Equal("True", SSM.m_ValMap["Music"]);
	}

	[Fact]
	public void WindowedStartAndLowQuality_ShowOnTheToggles_FullscreenToggleSwitches_VolumeSliderSetsTheVolume()
	{
		// Quality level 2 shows as HighQuality off. Switching fullscreen off keeps the 1366x768
		// size.
		QualitySettings.SetQualityLevel(2);
		Screen.SetResolution(1366, 768, true);
		Load("T1_TitleScreen");
		Assert.False(Toggle("HighQuality"));
		Press("Fullscreen");
		Assert.False(Screen.fullScreen);
		Assert.Equal(new[] { 1366, 768 }, new[] { Screen.width, Screen.height });
		Load("T1_TitleScreen");
		Assert.False(Toggle("Fullscreen"));
		Press("Fullscreen");
		Assert.True(Screen.fullScreen);

		GameObject l_Slider = Scenes.Obj("Volume", null, Vector3.zero, typeof(UIProgressBar), typeof(AudioVolume));
		UIProgressBar l_Bar = l_Slider.GetComponent<UIProgressBar>();
		// The bar calls UpdateVolume by name on each change, so setting the value to 0.25 sets
		// AudioListener.volume to exactly 0.25.
		l_Bar.onChange.Add(new EventDelegate(l_Slider.GetComponent<AudioVolume>(), "UpdateVolume"));
		l_Bar.value = 0.25f;
		Assert.Equal(0.25f, AudioListener.volume);
	}

	[Fact]
	public void ResolutionDropDown_SetsTheEntrysSize_AndThePopupListAppliesItsChoice()
	{
		Load("T1_TitleScreen");
		// A drop-down: its label, and a panel with one ChangeResolution button per screen size.
		Transform l_Root = Scenes.Obj("Options", null, Vector3.zero).transform;
		GameObject l_Drop = Scenes.Obj("DropDownList", l_Root, Vector3.zero, typeof(UIKeyNavigation));
		UILabel l_Label = Scenes.Obj("DropDownList_Label", l_Drop.transform, Vector3.zero, typeof(UILabel)).GetComponent<UILabel>();
		GameObject l_Panel = Scenes.Obj("Panel", l_Root, Vector3.zero);
		Transform l_List = Scenes.Obj("List", l_Panel.transform, Vector3.zero).transform;
		// One entry per Screen.resolutions, each 30 units below the last. Entry 3 is expected to
		// be 1366x768.
		GameObject[] l_Entries = Screen.resolutions.Select((r, i) => Scenes.Obj("Entry" + i, l_List, new Vector3(0, -30 * i, 0), typeof(UIButton), typeof(ChangeResolution))).ToArray();
		Screen.SetResolution(1280, 720, false);
		Step();
		// The click keeps windowed mode, hides the panel, gives the selection back to the
		// drop-down and writes "W x H" to the label.
		UICamera.Click(l_Entries[3]);
		Assert.Equal(new[] { 1366, 768 }, new[] { Screen.width, Screen.height });
		Assert.False(Screen.fullScreen);
		Assert.False(l_Panel.activeSelf);
		Assert.Same(l_Drop, UICamera.selectedObject);
		Assert.Equal("1366 x 768", l_Label.text);

		GameObject l_Popup = Scenes.Obj("Resolutions", null, Vector3.zero, typeof(UIPopupList), typeof(ScreenResolutionChange));
		UIPopupList l_PL = l_Popup.GetComponent<UIPopupList>();
		GameObject l_Apply = Scenes.Obj("Apply", null, Vector3.zero, typeof(ApplyChangesResolution));
		l_Apply.GetComponent<ApplyChangesResolution>().messageReceiver = l_Popup.GetComponent<ScreenResolutionChange>();
		Step();
		// The popup lists "WxH" without spaces and preselects the current size. Apply then sets
		// the chosen size in fullscreen, even though the screen was windowed.
		Assert.Equal(Screen.resolutions.Select(r => r.width + "x" + r.height), l_PL.items);
		Assert.Equal("1366x768", l_PL.selection);
		l_PL.selection = "1600x900";
		Step();
		UICamera.Click(l_Apply);
		Assert.Equal(new[] { 1600, 900 }, new[] { Screen.width, Screen.height });
		Assert.True(Screen.fullScreen);
		// UICamera.selectedObject is static, so the selection is cleared here.
		UICamera.selectedObject = null;
	}

	/// <summary>
	/// Lists the names of an action's bindings in binding order.
	/// </summary>
	static string[] Keys(PlayerAction a_Action) { return a_Action.Bindings.Select(b => b.Name).ToArray(); }

	/// <summary>
	/// Starts listening and sends one key press, which the action binds or refuses.
	/// </summary>
	static void Listen(PlayerAction a_Action, KeyCode a_Key)
	{
		a_Action.ListenForBinding();
		Key(a_Key);
	}

	[Fact]
	public void KeyBindings_DefaultsRebindingUnderTheListenRules_SavedAndReloaded_AndTheDefaultsBack()
	{
		MappedInput l_MI = MappedInput.Instance();
		Assert.Equal(new[] { "Z" }, Keys(l_MI.m_Undo));
		Assert.Equal(new[] { "Return" }, Keys(l_MI.m_Accept));
		Assert.Equal(new[] { "Escape" }, Keys(l_MI.m_Menu));
		// Undo refuses Escape: listening ends and the bindings stay as they were.
		Listen(l_MI.m_Undo, KeyCode.Escape);
		Assert.False(l_MI.m_Undo.IsListeningForBinding);
		Assert.Equal(new[] { "Z" }, Keys(l_MI.m_Undo));
		Listen(l_MI.m_Undo, KeyCode.U);
		Assert.Equal(new[] { "Z", "U" }, Keys(l_MI.m_Undo));
		// At most three bindings: the oldest goes; Menu may lose Escape this way.
		Listen(l_MI.m_Menu, KeyCode.M);
		Listen(l_MI.m_Menu, KeyCode.N);
		Listen(l_MI.m_Menu, KeyCode.O);
		Assert.Equal(new[] { "M", "N", "O" }, Keys(l_MI.m_Menu));
		// Pressing the new U binding makes Undo report WasPressed on the next step.
		Input.SetKey(KeyCode.U, true);
		Step();
		Assert.True(l_MI.m_Undo.WasPressed);
		Input.SetKey(KeyCode.U, false);
		l_MI.SaveFile();

		Restart();
		l_MI = MappedInput.Instance();
		Assert.Equal(new[] { "Z", "U" }, Keys(l_MI.m_Undo));
		// After the reload, Menu has Escape added after its three saved keys.
		Assert.Equal(new[] { "M", "N", "O", "Escape" }, Keys(l_MI.m_Menu));
		l_MI.LoadDefaults();
		Assert.Equal(new[] { "Z" }, Keys(l_MI.m_Undo));
		Assert.Equal(new[] { "Escape" }, Keys(l_MI.m_Menu));
		// A saved file cut short: the defaults stand in.
		System.IO.File.WriteAllBytes(Application.persistentDataPath + "/SavesDir/Mappings.dat", new byte[] { 9 });
		Restart();
		Assert.Equal(new[] { "Z" }, Keys(MappedInput.Instance().m_Undo));
	}

	[Fact]
	public void UnpaidStore_KeepsTheGameFree_AcrossSaveAndRestart_BuyShowsTheFailure_RestoreRestoresNothing()
	{
		ToTitle();
		Press("BuyFullButton");
		Transform l_Popup = Named("GUI").Find("Popup");
		Assert.True(l_Popup.gameObject.activeSelf);
		// With no store, Buy opens the popup with the no-store message. Restore, after 90 steps,
		// makes nothing full and opens no popup.
		Assert.Equal(OnePF.OpenIAB.ErrorNoStoreMessage, l_Popup.Find("popup_str").GetComponent<UILabel>().text);
		l_Popup.gameObject.SetActive(false);
		Press("RestorePurchase");
		Step(90);
		Assert.False(SSM.IsFull || l_Popup.gameObject.activeSelf);
		Press("Quit");

		Restart();
		Assert.False(SSM.IsFull);
		SSM.SetState("Tutorial", LevelState.Completed);
		SSM.SetState("Level1", LevelState.Completed);
		SSM.SetState("Level2", LevelState.Completed);
		// Even with the first levels completed, a free game shows no Level3 and shows
		// BuyFullPrompt.
		Load("LevelSelector");
		Assert.Null(GameObject.Find("Level3"));
		Assert.True(Named("GUI").Find("BuyFullPrompt").gameObject.activeSelf);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void OwnedSku_MakesTheGameFull_ReloadingTheMap_OrHidingTheBuyButtonInALevel(bool a_InLevel)
	{
		Load("Splash");
		// The SKU is marked owned after the splash has loaded.
		OnePF.OpenIAB.MarkOwnedForTest("sku_main");
		if(a_InLevel)
		{
			Load("Level1");
			Press("BuyFullButton");
			// Buying inside a level hides the buy button, and the level stays loaded afterwards.
			Assert.False(Named("GUI").Find("Container/BuyFullButton").gameObject.activeSelf);
			Step(90);
			Assert.Equal("Level1", Application.loadedLevelName);
		}
		else
		{
			Load("LevelSelector");
			LevelGrid l_Map = Find<LevelGrid>();
			Assert.Null(GameObject.Find("Level3"));
			Find<GUICallbacks>().BuyGame(); // as a buy button on the map would
			// Waits up to 300 steps for the old LevelGrid to be destroyed, then one more step for
			// the reloaded map.
			for(int i = 0; i < 300 && l_Map; ++i) Step();
			Step();
			Assert.NotNull(GameObject.Find("Level3"));
		}
		Assert.True(SSM.IsFull);
		Application.Quit();
		Restart();
		Load("T1_TitleScreen");
		Assert.True(SSM.IsFull);
		// After a restart the game stays full and the title shows neither the buy button nor the
		// restore button.
		Assert.Null(GameObject.Find("BuyFullButton") ?? GameObject.Find("RestorePurchase"));
	}
}
