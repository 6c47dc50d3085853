/*
 * Checks how the snake's head, body and vertex animation and the goal's parts turn game state into
 * Animator parameters, layer weights, mesh vertices, material vectors and particle states. Helpers
 * build a head under a non-running grid, and a body whose VertexAnimator reads a small three-frame
 * clip added to the shared VertexAnimationCache. Expected values are worked out by repeating the
 * scripts' easing steps in the test, then compared after the same number of frames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The snake's and the goal's look.</summary>
public class VisualsSnakeTests : VisualsBase
{
	// Head at (1,1) of a grid that does not run, body below it; the head's Animator has six layers.
	static SnakeHead Head(out Snake a_Snake, out Animator a_Anim)
	{
		GameObject grid = Go("GridLogic"), snake = Go("Snake", grid.transform, 1, 1), head = Go("Head", snake.transform);
		Add<GridLogic>(grid).enabled = false;
		(a_Anim = Add<Animator>(head)).layerCount = 6;
		// The head is given playerIndex 2, and the first test expects the animator float
		// playerIndex to read 1.
		Add<SnakeHead>(head).playerIndex = 2;
		Add<SnakeBody>(Go("Body", snake.transform, 0, -1));
		a_Snake = Add<Snake>(snake);
		return head.GetComponent<SnakeHead>();
	}

	[Fact]
	public void SnakeHead_SleepsOnItsLayer_LooksAroundWhenAwake_AndSetsTurns()
	{
		SnakeHead sh = Head(out Snake snake, out Animator an);
		sh.LookAt(Go("Fruit", snake.transform.parent, 2, 1));
		Run(3);
		// After three frames the unselected snake sleeps on layer 1 at full weight, and the look
		// layer 3 is off.
		Assert.True(an.GetLayerWeight(1) == 1 && an.GetFloat("playerIndex") == 1 && an.GetBool("sleeping") && an.GetLayerWeight(3) == 0);
		// Awake and facing up, a fruit to the right is a quarter turn clockwise: 0.75 of the look clip, eased in.
		snake.GotSelected();
		float t = 0;
		// This reproduces the look easing: a 0.2 Lerp toward 0.75 that snaps once within 0.01,
		// plus Dt of playback each frame.
		for (int i = 0; i < 25; i++) t = (System.Math.Abs(0.75f - t) < 0.01f ? 0.75f : Mathf.Lerp(t, 0.75f, 0.2f)) + Dt;
		Run(25);
		// Layer 3 reaches weight 0.5 after 25 frames. After ResetLookAt it falls to 0.4 within
		// five frames.
		Near(0.5f, an.GetLayerWeight(3));
		Near(t, an.GetCurrentAnimatorStateInfo(3).normalizedTime);
		sh.ResetLookAt();
		Run(5);
		Near(0.4f, an.GetLayerWeight(3));
		// A turn restarts the movement layer, a pose shows its end; both updated by a frame.
		sh.PlayAnim("left_to_right");
		// A turn sets direction 7 and restarts layer 4 at 0, which shows Dt after its frame. A
		// pose sets direction 13 and shows 1 + Dt.
		Assert.True(an.GetFloat("direction") == 7 && an.GetCurrentAnimatorStateInfo(4).normalizedTime == Dt);
		sh.Pose("straight_to_nothing");
		Assert.True(an.GetFloat("direction") == 13 && an.GetCurrentAnimatorStateInfo(4).normalizedTime == 1 + Dt);
	}

	[Fact]
	public void SnakeHead_RestartsItsIdles_NeverIdleOneTwiceRunning()
	{
		Head(out Snake snake, out Animator an);
		an.layerCount = 2;
		an.SetStateTag("Idles", "Idles");
		an.Play("Idles");
		// A seed whose first two picks are both idle 1: the second falls back to idle 0.
		Random.seed = Enumerable.Range(0, 100).First(s => { Random.seed = s; return Random.Range(0, 2) + Random.Range(0, 2) == 2; });
		// Frame counts of 55 and then 52 land just after each idle restart, which the
		// normalizedTime below 0.2 confirms.
		Run(55);
		Assert.True(an.GetFloat("randomIdle") == 1 && an.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.2f);
		Run(52);
		Assert.True(an.GetFloat("randomIdle") == 0 && an.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.2f);
	}

	// A body with a one-vertex mesh and a VertexAnimator, and a clip in the cache's body folder: x 0, 1, 2 at 0.1 s.
	static VertexAnimator Animated(GameObject a_Go, out MeshFilter a_Mf, bool a_Idle = false)
	{
		// An inverse fps of 0.1 spaces the three frames 0.1 s apart, so the clip runs from x 0 to
		// x 2 over 0.2 s.
		PointCacheFile f = new PointCacheFile { m_InverseFps = 0.1f, m_SampleRate = 1, m_IsIdle = a_Idle };
		for (int x = 0; x < 3; x++) f.m_VertexCoords.Add(new List<Vector3> { V(x, 0) });
		// The cache comes from Instance(), so this clip lands in a store shared by every caller
		// and stays there.
		VertexAnimationCache.Instance().GetAnimations("Body")["wave"] = f;
		(a_Mf = Add<MeshFilter>(a_Go)).sharedMesh = new Mesh { vertices = new[] { Vector3.one } };
		Add<VertexAnimator>(a_Go).m_AnimFolder = "Body";
		return a_Go.GetComponent<VertexAnimator>();
	}

	[Fact]
	public void VertexAnimator_BlendsCachedFrames_CompletesOnce_AndLoops()
	{
		SortedDictionary<string, PointCacheFile> body = VertexAnimationCache.Instance().GetAnimations("Body");
		// Before this test adds wave, the Body folder is expected to hold 13 clips, each of three
		// frames of four vertices.
		Assert.True(body.Count == 13 && body.Values.All(c => c.m_VertexCoords.Count == 3 && c.m_VertexCoords[0].Count == 4));
		GameObject go = Go("Body");
		VertexAnimator va = Animated(go, out MeshFilter mf);
		go.SendMessage("Setup");
		List<string> done = new List<string>();
		va.m_AnyAnimationCompleted += done.Add;
		va.Play("wave", VertexAnimator.PlayMode.ToEnd);
		Run(8);
		// Eight frames are 0.16 s, between frames 1 and 2, so the vertex blends to x 1.6.
		Near(V(1.6f, 0), mf.mesh.vertices[0]);
		Assert.False(va.IsResolved());
		Run(8);
		// Past the 0.2 s end, the completion event fires once with the clip name, and playback
		// stops and resolves.
		Assert.True(done.SequenceEqual(new[] { "wave" }) && !va.Playing && va.IsResolved());
		va.Play("wave", VertexAnimator.PlayMode.Loop, 2);
		Run(10);
		Near(V(1, 0), mf.mesh.vertices[0], 1e-3f);
		// A looping play keeps running and never raises the completion event.
		Assert.True(va.Playing && done.Count == 1);
		// A completion handler's Play starts the next clip.
		va.m_AnyAnimationCompleted += n => va.Play("wave", VertexAnimator.PlayMode.Loop);
		// Played this way, the ToEnd run completes within two frames, and the handler added above
		// immediately starts a loop, so it is still playing.
		va.Play("wave", VertexAnimator.PlayMode.ToEnd, 10);
		Run(2);
		Assert.True(va.Playing && done.Count == 2);
		// At sample rate 2 each frame lasts 0.2 s: 0.16 s shows frame 0.8.
		body["wave"].m_SampleRate = 2;
		va.Play("wave", VertexAnimator.PlayMode.ToEnd);
		Run(8);
		Near(V(0.8f, 0), mf.mesh.vertices[0]);
	}

	[Fact]
	public void SnakeBody_WritesColourRowAndSelection_ToAllMaterialsBelow_AndPlaysClips()
	{
		GameObject go = Go("Body"), wing = Go("Wing", go.transform);
		// The body gets two materials, the first holding a gradient 4 texels wide and 2 high.
		Mat(go, "Snake", "Outline").SetTexture("_GradientTex", new Texture2D(4, 2));
		Mat(wing, "Wing");
		VertexAnimator va = Animated(go, out MeshFilter mf);
		SnakeBody sb = Add<SnakeBody>(go);
		go.SendMessage("Setup");
		// Row 3 of a gradient 2 texels high wraps to row 1's centre (v 0.25); selected is the far half texel.
		sb.SetColor(3);
		sb.UpdateSelected(1);
		// The same colour index reaches the body's materials and those of the child wing.
		foreach (Material m in go.renderer.materials.Concat(wing.renderer.materials)) Near(V4(0.875f, 0.25f, 0, 0), m.GetVector("_ColorIdx"));
		// At twice the speed the 0.3 s clip ends after 0.15 s; a pose shows its last frame.
		sb.SetSpeed(2);
		sb.PlayAnim("wave");
		// At speed 2 the clip is still playing at 0.14 s and has stopped one frame later.
		RunFor(0.14f);
		Assert.True(va.Playing);
		Run(1);
		Assert.False(va.Playing);
		// Zeroing the vertex first shows that Pose itself writes the clip's last frame, x 2.
		mf.mesh.vertices = new[] { Vector3.zero };
		sb.Pose("wave");
		Near(V(2, 0), mf.mesh.vertices[0]);
	}

	[Fact]
	public void SnakeHeadParts_EyeUVs_SquashTriggers_AndSleepEffect()
	{
		GameObject head = Go("Head", null, 3, 4), mesh = Go("HeadMesh", head.transform), eye = Go("EyeR", head.transform, 0.1f, -0.2f);
		eye.transform.localScale = V(0.5f, 0.8f, 1);
		Mat(mesh, "Beak", "SnakeEyeMat");
		// Only the right eye joint and the head mesh are given, and the matrix is read from the
		// mesh's second material.
		SnakeEyeUVcontrol c = Add<SnakeEyeUVcontrol>(head);
		c.rightEyeJoint = eye.transform;
		c.headMsh = mesh.transform;
		Animator an = Add<Animator>(head);
		Add<SnakeHeadAnimatorControl>(head);
		SnakeHeadSleepFX fx = Add<SnakeHeadSleepFX>(head);
		Ps(fx.sleepFXPrefab = Prefab("Zzz"));
		fx.localPosOffset = V(0, 0.5f, -1);
		an.SetBool("SquashBeak", true);
		Run(1);
		// The eye joint's position times -2.6, then its scale, into the eye material.
		Near(V4(-0.26f, 0.52f, 0.5f, 0.8f), mesh.renderer.materials[1].GetVector("_UVmatrix"));
		Assert.True(an.GetFloat("squashWeight") == 1 && an.GetBool("squashIn"));
		// After the trigger is cleared it stays clear while SquashBeak remains true, so squashIn
		// fires only when the bool changes.
		an.ResetTrigger("squashIn");
		Run(1);
		Assert.False(an.GetBool("squashIn"));
		an.SetBool("SquashBeak", false);
		Run(1);
		Assert.True(an.GetFloat("squashWeight") == 0 && an.GetBool("squashOut") && !an.GetBool("squashIn"));
		ParticleSystem ps = head.transform.Find("Zzz(Clone)").GetComponent<ParticleSystem>();
		// The sleep effect is created under the head at (3, 4) plus the offset (0, 0.5, -1), and
		// it is stopped while awake.
		Assert.True(ps.transform.position == V(3, 4.5f, -1) && ps.isStopped);
		an.SetBool("sleeping", true);
		Run(10);
		// Ten sleeping frames produce particles. Waking stops the effect and clears them within
		// one frame.
		Assert.True(ps.particleCount > 0);
		an.SetBool("sleeping", false);
		Run(1);
		Assert.True(ps.isStopped && ps.particleCount == 0);
	}

	[Fact]
	public void SpeedToAnimator_EasesTheParentsSpeedIntoAnimatorOrLegacyClip()
	{
		GameObject snake = Go("Snake"), a = Go("A", snake.transform), b = Go("B", snake.transform);
		Animator an = Add<Animator>(a);
		Add<SpeedToAnimator>(a);
		Animation legacy = Clips(b, "fly", 1);
		legacy.clip = legacy["fly"].clip;
		// Object A drives an Animator float, and object B drives the speed of its legacy default
		// clip.
		Add<SpeedToAnimator>(b).isLegacy = true;
		Run(1);
		// The parent moves 0.01 between frames, and that movement is the speed fed to both
		// children.
		snake.transform.localPosition = V(0.01f, 0);
		Run(1);
		// Lerp(0, 0.01 * dt * 10000, dt)
		Assert.True(Mathf.Abs(an.GetFloat("speed") - 0.04f) + Mathf.Abs(legacy["fly"].speed - 0.04f) < 1e-5f);
	}

	[Fact]
	public void Goal2UV_FollowsTheGoalsOpening_WithColliderParticlesAndShader()
	{
		GameObject goal = Go("Goal"), v = Go("Vortex", goal.transform, 2, 3);
		WormGoal wg = Add<WormGoal>(goal);
		wg.enabled = false;
		Animator an = Add<Animator>(v);
		Goal2UV g = Add<Goal2UV>(v);
		g.thisCol = Add<SphereCollider>(v);
		g.goalMat = new Material("Goal");
		g.goalParticleMat = new Material("GoalParticles");
		g.fxOpen = Ps(Go("Open", v.transform));
		g.fxOpenBurst = Ps(Go("Burst", v.transform));
		g.fxClosed = Ps(Go("Closed", v.transform));
		Run(1);
		wg.m_Open = true;
		Run(1);
		// Opening grows the collider to 1.2, sets unlocked and starts the open and burst effects.
		// Closing shrinks it to 0.45 and switches to the closed effect.
		Assert.True(g.thisCol.radius == 1.2f && an.GetBool("unlocked") && g.fxOpen.isPlaying && g.fxOpenBurst.isPlaying && g.fxClosed.isStopped);
		// The scale eases from 1 toward 0.35 at 5/s, less the pulse offset of a unit scale (-0.4).
		Near(1 + (0.35f - 1) * 5 * Dt + 0.4f, g.goalParticleMat.GetFloat("_Scale"));
		// The expected angle sums two frames: a step of Dt, then a step at 1 + 4 * Dt.
		float a = Dt + (1 + 2 * 2 * Dt) * Dt;
		Near(V4(Mathf.Cos(a), Mathf.Sin(a), -Mathf.Sin(a), Mathf.Cos(a)), g.goalMat.GetVector("_Rotation"));
		g.suckPulse = true;
		Run(1);
		// suckPulse is consumed within a frame, and the animator's pulse is set.
		Assert.True(!g.suckPulse && an.GetBool("pulse"));
		wg.m_Open = false;
		Run(1);
		Assert.True(g.thisCol.radius == 0.45f && !an.GetBool("unlocked") && g.fxOpen.isStopped && g.fxClosed.isPlaying);
	}

	[Fact]
	public void GoalCells_IdleTimeFromTheClock_VacantOnesOffsetByPosition_AndWorldUVs()
	{
		Animator a = Add<Animator>(Go("Cell", null, 2, 3)), b = Add<Animator>(Go("Cell2", null, 4, 3));
		Add<GoalCellWorldSpaceAnim>(a.gameObject);
		Add<GoalCellWorldSpaceAnim>(b.gameObject);
		a.Play("VacantIdle");
		b.Play("OccupiedIdle");
		WorldSpaceUVOffsetter w = Add<WorldSpaceUVOffsetter>(Go("Cells"));
		w.pos = a.transform;
		w.goalCellMaterial = new Material("Cell");
		w.rotationSpeed = 2;
		Run(5);
		// Set in the fixed step, then advanced by the frame.
		Near(Time.time + 0.5f + Dt, a.GetCurrentAnimatorStateInfo(0).normalizedTime);
		Near(Time.time + Dt, b.GetCurrentAnimatorStateInfo(0).normalizedTime);
		float th = 2 * Time.time;
		// The offset follows w.pos at (2, 3), less half a unit on each axis.
		Near(V4(1.5f, 2.5f, 0, 0), w.goalCellMaterial.GetVector("_Offset"));
		Near(V4(Mathf.Cos(th), -Mathf.Sin(th), Mathf.Sin(th), Mathf.Cos(th)), w.goalCellMaterial.GetVector("_Rotation"));
	}

	[Fact]
	public void FruitFXToGoal_FliesToTheGoalAfterItsDelay_TriggersItOnce_AndGoes()
	{
		Animator an = Add<Animator>(Go("Anim", Go("Goal", null, 4, 2).transform));
		GameObject fx = Go("FruitFX", null, 0, 1, -1);
		ParticleSystem ps = Ps(Go("Trail", fx.transform), true);
		Add<FruitFXToGoal>(fx);
		// e is the first step of the flight: a Slerp from the start toward the goal by 10 * 2 *
		// Dt.
		Vector3 e = Vector3.Slerp(V(0, 1, -1), V(4, 2), 10 * 2 * Dt);
		Run(8);
		// For eight frames the effect waits in place with its trail stopped.
		Assert.True(ps.isStopped && fx.transform.position == V(0, 1, -1));
		Run(11);
		Assert.True(ps.isPlaying);
		Near(V(e.x, e.y, -1), fx.transform.position);
		Run(16);
		// On arrival the trail stops, the goal's clicked trigger is set, and the effect sits at
		// the goal's x and y while keeping z -1.
		Assert.True(ps.isStopped && an.GetBool("clicked") && fx.transform.position == V(4, 2, -1));
		an.ResetTrigger("clicked");
		RunFor(0.9f);
		// Once cleared, clicked is not set again, which shows the goal is triggered only once. The
		// effect is destroyed between 0.9 s and 1.1 s.
		Assert.True(fx && !an.GetBool("clicked"));
		RunFor(0.2f);
		Assert.False(fx);
	}

	[Fact]
	public void TeleporterSaturation_EasesToGreyWhenClosed_AndBackWhenOpened()
	{
		GameObject mesh = Go("Mesh");
		Mat(mesh, "Teleporter");
		TeleporterSaturation t = Add<TeleporterSaturation>(Go("Teleporter"));
		t.targetMesh = mesh;
		Run(1);
		t.Close();
		float s = 1, v = 1;
		// Closing eases saturation toward 0 and value toward 1.5 by a Lerp of Dt each frame.
		for (int i = 0; i < 10; i++) { s = Mathf.Lerp(s, 0, Dt); v = Mathf.Lerp(v, 1.5f, Dt); }
		Run(10);
		Material m = mesh.renderer.material;
		Assert.True(Mathf.Abs(s - m.GetFloat("_Sat")) + Mathf.Abs(v - m.GetFloat("_Val")) < 1e-4f);
		t.Open();
		Run(1);
		// Opening reverses the easing, moving saturation back toward 1 at the same rate.
		Near(Mathf.Lerp(s, 1, Dt), m.GetFloat("_Sat"));
	}
}
