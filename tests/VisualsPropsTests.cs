/*
 * Drives the prop, animation-helper and ambient-mover scripts in a stepped scene and checks what
 * they produce. Each test builds objects with Go, adds components and named clips with Clips,
 * advances time with Run (frames) or RunFor (seconds), then asserts clip states, spawned clones,
 * messages recorded by MsgLog or final transforms. Expected random values come from Seeded, whose
 * draws under the given seed are taken to match the scripts' own first draws. Timing checks
 * bracket each threshold: one step stops just short of it to assert the old state, and a short
 * step past it asserts the new one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Clickable props, animation helpers and ambient movers.</summary>
public class VisualsPropsTests : VisualsBase
{
	[Fact]
	public void ClickedDoodad_PlaysItsClicks_SendsItsAnimEvent_AndFadesBack()
	{
		// The camera and a mouse at the screen centre let Click hit the box collider on the doodad
		// at the origin.
		MainCam();
		Input.SetMousePosition(V(640, 360));
		GameObject go = Go("Doodad");
		Add<BoxCollider>(go);
		// Clips takes pairs of clip name and length in seconds, so idle runs 2 s and each click 1
		// s.
		Animation a = Clips(go, "idle", 2, "idle2", 2, "poke", 1, "poke2", 1);
		Add<AnimOnClickedLegacy>(go);
		GenericDoodadLegacyAnim d = Add<GenericDoodadLegacyAnim>(go);
		d.idleName = "idle"; d.idle2Name = "idle2"; d.clickedName = "poke"; d.clicked2Name = "poke2";
		// eventIndex 2 matches hit.index and not miss.index, so a click should start only the hit
		// effect.
		d.useIdle2 = d.sendEventOnClick = true; d.eventIndex = 2;
		PlayFXFromAnim hit = Add<PlayFXFromAnim>(go), miss = Add<PlayFXFromAnim>(go);
		hit.index = 2; hit.effect = Ps(Go("Hit", go.transform));
		miss.index = 3; miss.effect = Ps(Go("Miss", go.transform));
		// The doodad starts idle at a random time in 0..2 s; after one frame that time has moved
		// on by Dt.
		float start = Seeded(4, () => Random.Range(0f, 2f));
		Run(1);
		Near(start + Dt, a["idle"].time);
		Click();
		Assert.True(a.IsPlaying("poke") && hit.effect.isPlaying && !miss.effect.isPlaying);
		// A touch while the first click plays gives the second click; the fade back starts 0.5 s before its end.
		Input.SetTouches(new Touch(0, new Vector2(640, 360), TouchPhase.Began));
		Run(1);
		Input.SetTouches();
		Assert.True(a.IsPlaying("poke2"));
		// For the 1 s poke2, 0.48 s and then 0.52 s fall either side of the 0.5 s mark at which
		// the fade to idle begins.
		RunFor(0.48f);
		Assert.False(a.IsPlaying("idle"));
		RunFor(0.04f);
		Assert.True(a.IsPlaying("idle"));
		// One idle and one short click: a second tap plays the click again, which holds its end until the fade.
		Animation b = Clips(Go("Doodad2"), "idle", 2, "poke", 0.1f);
		// This doodad has no idle2 and sends no event, so a click can only replay poke.
		GenericDoodadLegacyAnim d2 = Add<GenericDoodadLegacyAnim>(b.gameObject);
		d2.idleName = "idle"; d2.clickedName = "poke";
		Run(1);
		d2.Clicked();
		RunFor(0.05f);
		// The second tap comes at 0.05 s, inside the 0.1 s poke, and restarts it. At 0.17 s poke
		// still plays past its length, and by 0.27 s idle has taken over.
		d2.Clicked();
		RunFor(0.12f);
		Assert.True(b.IsPlaying("poke"));
		RunFor(0.1f);
		Assert.True(b.IsPlaying("idle"));
	}

	[Fact]
	public void T2StarLegacy_PlaysItsClickThenIdle_OrAddsItOnTop()
	{
		// The two stars differ only in clickIsAdditive, which is set on b alone. useRandomTime off
		// keeps their idle times fixed.
		Animation a = Clips(Go("Star"), "idle", 2, "poke", 1), b = Clips(Go("Star2"), "idle", 2, "poke", 1);
		foreach (Animation x in new[] { a, b })
		{
			T2StarLegacy s = Add<T2StarLegacy>(x.gameObject);
			s.idleName = "idle"; s.clickedName = "poke"; s.clickIsAdditive = x == b; s.useRandomTime = false;
		}
		Run(1);
		a.SendMessage("Clicked");
		b.SendMessage("Clicked");
		// The plain click replaces idle on a, while the additive click on b plays on top of it.
		Assert.True(a.IsPlaying("poke") && !a.IsPlaying("idle") && b.IsPlaying("poke") && b.IsPlaying("idle"));
		// Idle is back on a after 0.52 s, before its 1 s poke has ended.
		RunFor(0.52f);
		Assert.True(a.IsPlaying("idle"));
		// The additive click, done, starts over.
		RunFor(0.6f);
		b.SendMessage("Clicked");
		Near(0, b["poke"].time);
	}

	[Fact]
	public void WMTree01_SwaysWithAnOverlappingCollidersWind_AndAlternatesClicks()
	{
		GameObject tree = Go("Tree");
		// The tree's trigger box overlaps the 4-unit box of the bird set one unit away, and this
		// overlap is what drives the wind.
		Add<BoxCollider>(tree).isTrigger = true;
		Animation a = Clips(tree, "idle", 1, "windy", 1, "poke", 1, "poke2", 1);
		a.wrapMode = WrapMode.Loop;
		WMTree01 t = Add<WMTree01>(tree);
		t.idleName = "idle"; t.idleWindName = "windy"; t.clickedName = "poke"; t.clicked2Name = "poke2";
		Add<BoxCollider>(Go("Bird", null, 1)).size = V(4, 4, 4);
		Run(20);
		// Half width 2 at distance 1: wind 0.5, eased in at 0.8/s from the second fixed step on.
		float w = 0;
		// Each pass repeats one per-step Lerp toward the target weight, so the expected windy
		// weight matches the script's easing exactly.
		for (int i = 1; i < 20; i++) w = Mathf.Lerp(w, 0.5f, 0.8f * Dt);
		Near(w, a["windy"].weight);
		tree.SendMessage("Clicked");
		Assert.True(a.IsPlaying("poke"));
		RunFor(0.2f);
		// A second click 0.2 s after the first, while poke still plays, gives the other click
		// clip.
		tree.SendMessage("Clicked");
		Assert.True(a.IsPlaying("poke2"));
	}

	[Fact]
	public void IciclesLegacyAnims_BreakAfterTheirClicks_AndGrowBack()
	{
		GameObject go = Go("Icicles");
		// Only clicksToBreak is set, so the script must find these clip names by itself.
		Animation a = Clips(go, "T4Icicles_idle", 1, "T4Icicles_clicked", 1, "T4Icicles_clicked2", 1, "T4Icicles_break", 1, "T4Icicles_growback", 1);
		// MsgLog keeps every message the icicles receive, in order, so the assertion checks the
		// sequence and not just the final state.
		MsgLog log = Add<MsgLog>(go);
		Add<IciclesLegacyAnims>(go).clicksToBreak = 2;
		Run(1);
		go.SendMessage("Clicked");
		RunFor(0.2f);
		go.SendMessage("Clicked");
		Assert.True(a.IsPlaying("T4Icicles_clicked2"));
		// The logged sequence shows the first three clicks each sending PlayFX, the third also
		// sending Detatch, and the fourth arriving while break plays and sending nothing.
		go.SendMessage("Clicked");
		go.SendMessage("Clicked");
		Assert.True(a.IsPlaying("T4Icicles_break"));
		Assert.Equal(new[] { "Clicked", "PlayFX", "Clicked", "PlayFX", "Clicked", "PlayFX", "Detatch", "Clicked" }, log.Got);
		// At 0.92 s into the 1 s break, growback plays and Attach is the latest message.
		RunFor(0.92f);
		Assert.True(a.IsPlaying("T4Icicles_growback") && log.Got.Last() == "Attach");
		RunFor(0.94f);
		// After growback a click starts again from the first click clip, so the click count has
		// gone back to its start.
		go.SendMessage("Clicked");
		Assert.True(a.IsPlaying("T4Icicles_clicked"));
	}

	[Fact]
	public void FruitLegacyController_SpawnsThenIdles_AndPokesOnTop()
	{
		// The controller sits on the child mesh and MsgLog on the parent, so the SpawnEffect check
		// shows the message reaching the parent.
		GameObject parent = Go("Fruit"), go = Go("Mesh", parent.transform);
		MsgLog log = Add<MsgLog>(parent);
		Animation a = Clips(go, "fruits_spawn", 1, "fruits_idle", 2, "fruits_poked_add", 1, "fruits_poked2_add", 1);
		FruitLegacyController f = Add<FruitLegacyController>(go);
		Run(1);
		go.SendMessage("StartSpawn");
		RunFor(0.2f);
		Assert.True(a.IsPlaying("fruits_spawn"));
		// SpawnEffect has arrived by 0.46 s into the 1 s spawn clip, and idle is playing by 0.72
		// s.
		RunFor(0.26f);
		Assert.Equal(new[] { "SpawnEffect" }, log.Got);
		RunFor(0.26f);
		Assert.True(a.IsPlaying("fruits_idle"));
		// One frame after Hurry(0.7) the controller's curIdleTime reads 0.7.
		f.Hurry(0.7f);
		Run(1);
		Near(0.7f, f.curIdleTime);
		go.SendMessage("Clicked");
		RunFor(0.2f);
		go.SendMessage("Clicked");
		// Both additive pokes run together, and idle keeps a full weight of 1 beneath them.
		Assert.True(a.IsPlaying("fruits_poked_add") && a.IsPlaying("fruits_poked2_add") && a["fruits_idle"].weight == 1);
	}

	[Fact]
	public void LevelNodeLegacyAnim_GoesFromClearedToIdle_AndPlaysItsClick()
	{
		GameObject go = Go("Node");
		// The node stays inactive until its clips and names are set, so activation happens only
		// after it is fully configured.
		go.SetActive(false);
		Animation a = Clips(go, "cleared", 1, "clearedIdle", 1, "windy", 1, "windyClick", 1);
		a.clip = a["cleared"].clip;
		LevelNodeLegacyAnim n = Add<LevelNodeLegacyAnim>(go);
		n.clearedName = "cleared"; n.clearedIdleName = "clearedIdle";
		n.clearedIdleWindyName = "windy"; n.clearedIdleWindyClickedName = "windyClick";
		// The default clip plays by itself once the node is enabled.
		go.SetActive(true);
		RunFor(0.9f);
		// Cleared lasts 1 s, so clearedIdle has not begun at 0.9 s and is playing two frames
		// later.
		Assert.False(a.IsPlaying("clearedIdle"));
		Run(2);
		Assert.True(a.IsPlaying("clearedIdle"));
		go.SendMessage("Clicked");
		Assert.True(a.IsPlaying("windyClick"));
	}

	// A level node with its locked and cleared models and clips, and the node script on it.
	static Animation Node<T>(out T n, out GameObject o1, out GameObject o2) where T : Component
	{
		GameObject go = Go("Node");
		o1 = Go("Locked", go.transform);
		(o2 = Go("Cleared", go.transform)).SetActive(false);
		// Looping wrap lets the locked idle cycle, which the normalizedTime wrap check below
		// depends on.
		Animation a = Clips(go, "locked", 1, "windy", 1, "lockedClick", 1, "windyClick", 1, "cleared", 2);
		a.wrapMode = WrapMode.Loop;
		// Going through dynamic lets the same field names be set on either node type T, which is
		// constrained only to Component.
		dynamic d = n = Add<T>(go);
		d.Object1 = o1.transform; d.Object2 = o2.transform; d.locked_idleName = "locked"; d.cleared_idle_windyName = "windy";
		d.locked_idle_clickedName = "lockedClick"; d.cleared_idle_windy_clickedName = "windyClick";
		return a;
	}

	[Fact]
	public void LevelNodeLegacyCleared_IdlesFromARandomPoint_ClicksAndSwitchesModels()
	{
		Animation a = Node(out LevelNodeLegacyCleared n, out GameObject o1, out GameObject o2);
		float start = Seeded(9, () => Random.Range(0f, 1f));
		Run(1);
		// Mathf.Repeat wraps the expected phase. A start of 0.99 plus Dt would pass 1 and come
		// back near 0.
		Near(Mathf.Repeat(start + Dt, 1), a["locked"].normalizedTime);
		n.SendMessage("Clicked");
		Assert.True(a.IsPlaying("lockedClick"));
		// After 0.72 s of the 1 s lockedClick, the node is back on its locked idle.
		RunFor(0.72f);
		Assert.True(a.IsPlaying("locked"));
		// LevelNodeSwitch hides Object1 and shows Object2.
		n.SendMessage("LevelNodeSwitch");
		Assert.True(!o1.activeSelf && o2.activeSelf);
	}

	[Fact]
	public void LevelNodeLegacyClearing_SwapsModelsMidClearing_ThenTakesClicks()
	{
		Animation a = Node(out LevelNodeLegacyClearing n, out GameObject o1, out GameObject o2);
		n.clearedName = "cleared";
		MsgLog log = Add<MsgLog>(n.gameObject);
		Run(1);
		n.SendMessage("Clicked");
		// On the clearing node, a first click starts the 2 s clearing clip instead of lockedClick.
		Assert.False(a.IsPlaying("lockedClick"));
		RunFor(0.5f);
		Assert.True(a.IsPlaying("cleared") && o1.activeSelf);
		// Between 0.5 s and 0.82 s into clearing, PlayFX is sent and the locked model gives way to
		// the cleared one.
		RunFor(0.32f);
		Assert.True(log.Got.Contains("PlayFX") && !o1.activeSelf && o2.activeSelf);
		RunFor(2);
		n.SendMessage("Clicked");
		Assert.True(a.IsPlaying("lockedClick"));
	}

	[Fact]
	public void VisibilityToggle_SwapsWhichOfItsTwoObjectsShows()
	{
		GameObject go = Go("Toggle"), a = Go("A", go.transform), b = Go("B", go.transform);
		b.SetActive(false);
		VisibilityToggle v = Add<VisibilityToggle>(go);
		v.Object1 = a.transform; v.Object2 = b.transform;
		// Object2 starts inactive, so one switch should flip which of the two children is shown.
		go.SendMessage("LevelNodeSwitch");
		Assert.True(!a.activeSelf && b.activeSelf);
	}

	[Fact]
	public void FXInstatiateOnClick_SpawnsOnClick_AndAfterItsRandomDelay()
	{
		MainCam();
		Input.SetMousePosition(V(640, 360));
		// The bush stands at z 2, while both clones are expected at (0, 0, 1).
		GameObject go = Go("Bush", null, 0, 0, 2);
		Add<BoxCollider>(go);
		FXInstatiateOnClick f = Add<FXInstatiateOnClick>(go);
		f.prefabToSpawn = Prefab("Leaves");
		f.useTimeDelay = true;
		float delay = Seeded(2, () => Random.Range(1f, 2f));
		// The timed spawn is due 1 + delay seconds in. This run stops 0.1 s short of that, and the
		// next 0.2 s crosses it, after which the click adds the second clone.
		RunFor(1 + delay - 0.1f);
		Assert.Empty(Named("Leaves(Clone)"));
		RunFor(0.2f);
		Click();
		Assert.Equal(2, Named("Leaves(Clone)").Length);
		Assert.All(Named("Leaves(Clone)"), l => Near(V(0, 0, 1), l.transform.position));
	}

	[Fact]
	public void SpawnFXOnClickLocation_SpawnsWhereItIsHit_BelowItsLimit()
	{
		MainCam(0, 6);
		GameObject go = Go("Ground");
		Add<BoxCollider>(go).size = V(40, 40, 1);
		Add<SpawnFXOnClickLocation>(go).FXPrefab = Prefab("Dust");
		// A quarter of the view left and down: x -0.5 * 5 * 16/9, y 6 - 2.5, in front of the box at z -0.5.
		// The tap is also reported as a mouse press there.
		Input.SetTouches(new Touch(0, new Vector2(320, 180), TouchPhase.Began));
		Input.SetMousePosition(V(320, 180));
		// Touch and mouse are held for one frame and then released, so the later Click calls start
		// from a released button.
		Input.SetMouseButton(0, true);
		Run(1);
		Input.SetTouches();
		Input.SetMouseButton(0, false);
		Near(V(-5 * 16 / 9f / 2, 3.5f, -0.6f), Named("Dust(Clone)")[0].transform.position, 1e-3f);
		// At y 8.5, over the 8.2 limit, nothing; lower down, one more.
		Input.SetMousePosition(V(960, 540));
		Click();
		// The centre tap at y 8.5 lies above the limit, so it spawns nothing and the count stays
		// at one.
		Assert.Single(Named("Dust(Clone)"));
		Input.SetMousePosition(V(960, 180));
		Click();
		Assert.Equal(2, Named("Dust(Clone)").Length);
	}

	[Fact]
	public void LegacyRandomStartClip_AndSimpleControl_RandomizeClips()
	{
		GameObject go = Go("Bird"), props = Go("Props");
		Animation a = Clips(go, "a", 0.1f, "b", 0.1f, "c", 0.1f), x = Clips(Go("X", props.transform), "x", 1, "y", 2), y = Clips(Go("Y", props.transform), "z", 1);
		Add<LegacyRandomStartClip>(go).killWhenDone = true;
		Add<LegacySimpleControl>(props);
		// The pick, then per clip a speed in 0.8..1.2 and a phase.
		float[] r = Seeded(5, () => Enumerable.Range(0, 7).Select(i => i == 0 ? Random.Range(0, 3) : i % 2 == 1 ? Random.Range(0.8f, 1.2f) : Random.Range(0f, 1f)).ToArray());
		Run(1);
		// Of the three 0.1 s clips, only the one picked by r[0] is playing.
		Assert.Equal(new[] { "abc".Substring((int)r[0], 1) }, new[] { "a", "b", "c" }.Where(a.IsPlaying));
		AnimationState[] s = { x["x"], x["y"], y["z"] };
		// Each of the three clips under Props must carry its own drawn speed and phase, in the
		// order x, y, z.
		for (int i = 0; i < 3; i++) Assert.True(Mathf.Abs(s[i].speed - r[2 * i + 1]) + Mathf.Abs(s[i].normalizedTime - r[2 * i + 2]) < 1e-5f);
		Run(6);
		// With killWhenDone, the bird is destroyed once its 0.1 s clip ends, and a destroyed
		// object compares as false.
		Assert.False(go);
	}

	[Fact]
	public void TutorialLegacyAnims_SpawnLoopAndHideAfterDespawn()
	{
		GameObject go = Go("Hint");
		Animation a = Clips(go, "in", 0.5f, "move", 0.4f, "out", 0.5f);
		TutorialLegacyAnims t = Add<TutorialLegacyAnims>(go);
		t.spawnAnimName = "in"; t.idleAnimName = "move"; t.despawnAnimName = "out";
		Run(1);
		t.SpawnDelayed(0.3f);
		// SpawnDelayed(0.3) plays nothing at 0.28 s and starts the in clip by 0.32 s.
		RunFor(0.28f);
		Assert.False(a.isPlaying);
		RunFor(0.04f);
		Assert.True(a.IsPlaying("in"));
		RunFor(1.5f);
		// After the 0.5 s in clip, the 0.4 s move clip is still playing 1.5 s later.
		Assert.True(a.IsPlaying("move"));
		t.Despawn();
		// The object stays active for 0.48 s of the 0.5 s out clip and is deactivated by 0.52 s.
		RunFor(0.48f);
		Assert.True(a.IsPlaying("out") && go.activeSelf);
		RunFor(0.04f);
		Assert.False(go.activeSelf);
	}

	[Fact]
	public void DelayedAnimEventSender_SetsTriggerOrBoolAfterTheDelay()
	{
		Animator a = Add<Animator>(Go("A")), b = Add<Animator>(Go("B"));
		// The first sender keeps its default delay and sets a trigger. The checks place it after
		// 0.54 s and no later than 1.04 s.
		Add<DelayedAnimEventSender>(a.gameObject).eventName = "go";
		DelayedAnimEventSender s = Add<DelayedAnimEventSender>(b.gameObject);
		s.eventName = "on"; s.isBool = true; s.delay = 0.5f;
		RunFor(0.46f);
		Assert.False(a.GetBool("go") || b.GetBool("on"));
		RunFor(0.08f);
		// The bool sender fires between 0.46 s and 0.54 s, matching its 0.5 s delay.
		Assert.True(b.GetBool("on") && !a.GetBool("go"));
		RunFor(0.5f);
		Assert.True(a.GetBool("go"));
	}

	[Fact]
	public void InstantiateAttachFX_AndDelayed_AttachAndEmitOnEvents()
	{
		// Hand sits at local (1, 2) under the rocket at (1, 1), so the attached sparks end up at
		// world (2, 3, 0).
		GameObject fx = Prefab("Sparks"), go = Go("Rocket", null, 1, 1), hand = Go("Hand", go.transform, 1, 2), go2 = Go("Rocket2"), hand2 = Go("Hand", go2.transform);
		// With an emission rate of zero, particles appear only when animEvent emits one, so each
		// event adds exactly one.
		Ps(fx).emissionRate = 0;
		InstantiateAttachFX now = Add<InstantiateAttachFX>(go);
		now.FXprefab = fx; now.parentTransform = hand.transform; now.animEventTriggedEmission = true;
		InstantiateAttachFXDelay later = Add<InstantiateAttachFXDelay>(go2);
		later.FXprefab = fx; later.parentTransform = hand2.transform; later.animEventTriggedEmission = true; later.delay = 0.5f;
		Run(1);
		Transform spark = hand.transform.Find("Sparks(Clone)");
		Near(V(2, 3, 0), spark.position);
		go.SendMessage("animEvent");
		Assert.Equal(1, spark.GetComponent<ParticleSystem>().particleCount);
		RunFor(0.46f);
		// The delayed attacher has created nothing at 0.46 s and has attached its clone by 0.54 s.
		Assert.Null(hand2.transform.Find("Sparks(Clone)"));
		RunFor(0.08f);
		go2.SendMessage("animEvent");
		Assert.Equal(1, hand2.transform.Find("Sparks(Clone)").GetComponent<ParticleSystem>().particleCount);
	}

	[Fact]
	public void InstantiatePlayFX_AndOnDestroy_Spawn_ButNotWhileQuitting()
	{
		GameObject go = Go("Pot", null, 1, 2, 3), go2 = Go("Vase");
		go.transform.rotation = Quaternion.Euler(0, 0, 30);
		Add<InstantiatePlayFX>(go).FXprefab = Prefab("Puff");
		Add<InstantiateOnDestroy>(go).prefab = Add<InstantiateOnDestroy>(go2).prefab = Prefab("Shards");
		Run(1);
		go.SendMessage("PlayFX");
		Transform puff = Named("Puff(Clone)")[0].transform;
		// The played puff takes the pot's position but an identity rotation.
		Assert.True(puff.position == go.transform.position && puff.rotation == Quaternion.identity);
		Object.Destroy(go);
		Run(1);
		Transform shards = Named("Shards(Clone)")[0].transform;
		// The destruction spawn copies both the position and the 30° rotation of the destroyed
		// pot.
		Assert.True(shards.position == V(1, 2, 3) && shards.rotation == Quaternion.Euler(0, 0, 30));
		Application.Quit();
		Object.Destroy(go2);
		Run(1);
		// Once Application.Quit has been called, destroying the vase spawns nothing, so there is
		// still only one shard set.
		Assert.Single(Named("Shards(Clone)"));
	}

	[Fact]
	public void CloudParallax_ScrollsOffsetByCameraTimesDepth_AndWraps()
	{
		Grid(20, 10, 3);
		MainCam(14, 8);
		CloudParallax c = Add<CloudParallax>(Go("Cloud", null, 0, 2, 4)), w = Add<CloudParallax>(Go("Wrap", null, -10.95f, 1, 0));
		c.scrollSpeed = w.scrollSpeed = 10;
		w.scrollLeft = w.scrollOnly = true;
		Run(2);
		// The left-scrolling cloud starts just inside x -11 and sits at x 30 after two frames, so
		// passing the left edge moves it to the right.
		Near(V(30, 1, 0), w.transform.localPosition);
		Run(8);
		// Speed (10 - z 4) * 0.01 per step; offset (camera - grid centre (10, 3)) * z * 0.1.
		Near(V(0.06f * 10 + 4 * 0.4f, 2 + 5 * 0.4f, 4), c.transform.localPosition);
	}

	[Fact]
	public void TransformScroller_AndCaptureCameraPanner_ScrollAndWrap()
	{
		TransformScroller s = Add<TransformScroller>(Go("Menu", null, 30.8f, 2));
		s.scrollSpeed = 50;
		GameObject cam = Go("Capture", null, 5, 3, -10);
		Add<Camera>(cam);
		Add<GameCameraMovement>(cam).enabled = false;
		CaptureCameraPanner p = Add<CaptureCameraPanner>(cam);
		p.scrollSpeed = 10; p.scrollLeft = true; p.zoom = 7;
		Run(2);
		// The menu at x 30.8, scrolling at 50, is expected at x -10 after two frames.
		Near(V(-10, 2, 0), s.transform.localPosition);
		Near(V(-5.2f, 3, -10), cam.transform.localPosition);
		// The panner moves the camera left from x 5 to -5.2 and sets its orthographic size to
		// zoom.
		Assert.True(cam.GetComponent<Camera>().orthographicSize == 7);
	}

	[Fact]
	public void FishSchool_SpawnsScaledFish_ThatSwimToTheirSlots()
	{
		GameObject school = Go("School", null, 10, 5);
		FishSchool f = Add<FishSchool>(school);
		f.prefab = Prefab("Fish");
		f.fishCount = 3;
		// Per fish: slot x, y, scale, speed; then the school's first target, eased toward by 0.5 * dt.
		float[] r = Seeded(6, () => Enumerable.Range(0, 14).Select(i => i > 11 ? Random.Range(-5f, 5f) : i % 4 == 2 ? Random.Range(0.3f, 0.6f) : i % 4 == 3 ? Random.Range(0.1f, 0.5f) : Random.Range(-2f, 2f)).ToArray());
		// fw is forward turned toward the school's first target by at most 0.5 * Dt radians, which
		// is one frame of steering.
		Vector3 fw = Vector3.RotateTowards(Vector3.forward, V(r[12], r[13], 0), 0.5f * Dt, 0);
		Run(1);
		// Skip(1) drops the school's own transform, which GetComponentsInChildren lists first.
		Transform[] fish = school.GetComponentsInChildren<Transform>().Skip(1).ToArray();
		Assert.Equal(3, fish.Length);
		for (int i = 0; i < 3; i++)
		{
			Same(Quaternion.LookRotation(fw, -Vector3.forward), fish[i].localRotation);
			// Each fish starts at its random slot and moves along fw by its speed * 0.1 * Dt in
			// one frame.
			Near(V(r[4 * i], r[4 * i + 1], 0) + fw * r[4 * i + 3] * 0.1f * Dt, fish[i].localPosition);
			Near(Vector3.one * r[4 * i + 2], fish[i].localScale);
		}
	}

	[Fact]
	public void Spinners_RandomSpin_RandomStartRotation_AndRotate()
	{
		RandomSpin spin = Add<RandomSpin>(Go("Star"));
		spin.m_Speed = 0.5f;
		GameObject rs = Go("Rock"), rot = Go("Wheel");
		rs.transform.rotation = Quaternion.Euler(0, 30, 0);
		RandomStartRotation r = Add<RandomStartRotation>(rs);
		r.x = r.z = true; r.minX = 10; r.maxX = 20; r.minZ = 40; r.maxZ = 50;
		rot.transform.eulerAngles = V(0, 10, 0);
		Add<Rotate>(rot);
		// v[0] is the spin rate, scaled by m_Speed, and v[1] the spinner's start angle. v[2] and
		// v[3] are the x and z drawn within the rock's ranges.
		float[] v = Seeded(3, () => new float[] { Random.Range(-180, 180), Random.Range(0, 360), Random.Range(10f, 20f), Random.Range(40f, 50f) });
		Run(10);
		Same(Quaternion.AngleAxis(v[1] + 0.5f * v[0] * Dt * 10, Vector3.forward), spin.transform.rotation);
		Same(Quaternion.Euler(v[2], 30, v[3]), rs.transform.localRotation);
		// Rotate turns the wheel about y by 100 degrees a second from its starting 10 degrees.
		Same(Quaternion.Euler(0, 10 + 100 * Dt * 10, 0), rot.transform.rotation);
	}

	[Fact]
	public void Followers_HorizonScaler_LookAtCamera_FollowTransformWithOffset()
	{
		Camera cam = MainCam();
		cam.transform.rotation = Quaternion.Euler(10, 20, 0);
		GameObject h = Go("Horizon"), target = Go("Bird", null, 1, 2, 3);
		Add<HorizonScaler>(h);
		LookAtCamera copy = Add<LookAtCamera>(Go("Sign")), half = Add<LookAtCamera>(Go("Flag")), face = Add<LookAtCamera>(Go("Face", null, 3));
		half.weight = 0.5f;
		face.useCamRotation = false;
		target.transform.rotation = Quaternion.Euler(0, 0, 45);
		target.transform.localScale = Vector3.one * 2;
		Transform f = Go("Shadow").transform;
		Add<FollowTransformWithOffset>(f.gameObject).transformToFollow = target.transform;
		Run(1);
		cam.transform.position = V(0, 0, -20);
		Run(1);
		// Twice the starting distance: 1 + 2 * 8.
		Near(Vector3.one * 17, h.transform.localScale);
		Same(cam.transform.rotation, copy.transform.rotation);
		// A weight of 0.5 puts the flag halfway between identity and the camera's rotation.
		Same(Quaternion.Lerp(Quaternion.identity, cam.transform.rotation, 0.5f), half.transform.rotation);
		// Face, at x 3 and not copying the camera's rotation, looks along (-3, 0, -20) toward the
		// camera.
		Same(Quaternion.LookRotation(V(-3, 0, -20), Vector3.forward), face.transform.rotation);
		// The follower ends one unit beyond the target in z and copies its rotation and scale.
		Assert.True(f.position == V(1, 2, 4) && f.rotation == target.transform.rotation && f.localScale == Vector3.one * 2);
	}
}
