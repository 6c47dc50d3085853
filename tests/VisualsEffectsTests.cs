/*
 * Tests effect components one at a time through the VisualsBase helpers. Go, Mat, Add, Prefab and
 * Ps build objects; Run advances steps and RunFor advances seconds. Random results are predicted
 * by seeding UnityEngine.Random, drawing the expected values with the same calls in the order the
 * components make them, and letting the components replay them. Expected positions and angles are
 * computed from Time.time and Dt, the time of one step, rather than fixed. Each test builds only
 * the objects its component reads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Material and mesh effects, particles and world events, fireworks, the finale, audio.</summary>
public class VisualsEffectsTests : VisualsBase
{
	/// <summary>
	/// _UVScroll holds (uScroll·t, vScroll·t, uvScale, 0). With specificMatIndex only that one
	/// material is written. A scroller with disableWhenDone is hidden with its vector zeroed by 0.3
	/// s, and the number offsetter sets _MainTex tiling and offset.
	/// </summary>
	[Fact]
	public void UVScroller_AndIntroNumbers_WriteTheirMaterials_EaseSpeeds_AndHideWhenDone()
	{
		GameObject go = Go("Water"), one = Go("Sky"), done = Go("Swoosh"), num = Go("Number");
		Mat(go, "A");
		Mat(one, "A", "B", "C");
		Mat(done, "A");
		// All three materials start at zero, so any one the scroller did not touch still reads
		// zero.
		foreach (Material m in one.renderer.sharedMaterials) m.SetVector("_UVScroll", Vector4.zero);
		UVScroller s = Add<UVScroller>(go), o = Add<UVScroller>(one), d = Add<UVScroller>(done);
		s.uScroll = 0.35f; s.vScroll = 0.1f; s.uvScale = 2;
		o.specificMatIndex = 2; o.uScroll = 1;
		d.uScroll = 2; d.disableWhenDone = true;
		IntroNumbersUVOffsetter n = Add<IntroNumbersUVOffsetter>(num);
		Mat(num, "Numbers");
		n.uvTiling = new Vector2(0.1f, 1); n.uvOffset = new Vector2(0.3f, 0);
		Run(10);
		float t = Time.time;
		Near(V4(0.35f * t, 0.1f * t, 2, 0), go.renderer.material.GetVector("_UVScroll"));
		// With a material index only that one is written.
		Near(Vector4.zero, one.renderer.materials[0].GetVector("_UVScroll"));
		Near(Vector4.zero, one.renderer.materials[1].GetVector("_UVScroll"));
		Near(V4(t, 0, 1, 0), one.renderer.materials[2].GetVector("_UVScroll"));
		s.newSpeedU(1);
		Run(1);
		// newSpeedU eases toward the new speed: one step moves 0.35 toward 1 by a fraction of
		// 0.2·Dt.
		Near(Mathf.Lerp(0.35f, 1, 0.2f * Dt), s.uScroll);
		RunFor(0.3f);
		Assert.True(!done.activeSelf && done.renderer.material.GetVector("_UVScroll") == Vector4.zero);
		Assert.True(num.renderer.material.GetTextureScale("_MainTex") == new Vector2(0.1f, 1) && num.renderer.material.GetTextureOffset("_MainTex") == new Vector2(0.3f, 0));
	}

	/// <summary>
	/// Builds one triangle with corners (0,0), (1,0) and (0,1) at (x, y) under the parent. All
	/// three vertex colors are black with the given alpha, which is what the vegetation sway reads.
	/// </summary>
	static GameObject Part(string a_Name, Transform a_Parent, float x, float y, byte a_Alpha, Material a_Mat)
	{
		GameObject go = Go(a_Name, a_Parent, x, y);
		Add<MeshFilter>(go).sharedMesh = new Mesh { vertices = new[] { V(0, 0), V(1, 0), V(0, 1) }, triangles = new[] { 0, 1, 2 }, colors32 = Enumerable.Repeat(new Color32(0, 0, 0, a_Alpha), 3).ToArray() };
		Add<MeshRenderer>(go).sharedMaterial = a_Mat;
		return go;
	}

	// Two of these triangles at (1,0) and (0,2) in their parent.
	static readonly Vector3[] Both = { V(1, 0), V(2, 0), V(1, 1), V(0, 2), V(1, 2), V(0, 3) };

	/// <summary>
	/// The children are merged into a "Combined mesh" child with their material, and their own
	/// renderers are turned off. Vertices keep their place in the bush's space, and only alpha-255
	/// vertices move.
	/// </summary>
	[Fact]
	public void VertexVegitationAnim_CombinesItsChildren_AndSwaysVerticesByTheirAlpha()
	{
		GameObject bush = Go("Bush", null, 5, 5);
		Material leaf = new Material("Leaf");
		GameObject a = Part("A", bush.transform, 9, 0, 255, leaf), b = Part("B", bush.transform, 0, 2, 0, leaf);
		Add<VertexVegitationAnim>(bush);
		GameObject white = Go("White");
		Part("C", white.transform, 0, 0, 0, leaf);
		Add<VertexVegitationAnim>(white).paintWhite = true;
		Run(3);
		// paintWhite paints the combined mesh itself.
		Assert.All(white.transform.Find("Combined mesh").GetComponent<MeshFilter>().sharedMesh.colors32, c => Assert.True(c.r == 255 && c.a == 255));
		Transform comb = bush.transform.Find("Combined mesh");
		Assert.True(!a.renderer.enabled && !b.renderer.enabled && comb.renderer.sharedMaterial == leaf);
		Vector3[] v = comb.GetComponent<MeshFilter>().mesh.vertices;
		for (int i = 0; i < 6; i++)
		{
			// Only the opaque triangle (A, at x 9..10, where the second wave is below 0 and clamped) sways.
			Vector3 o = V(i % 3 == 1 ? 1 : 0, i % 3 == 2 ? 1 : 0) + (i < 3 ? V(9, 0) : V(0, 2));
			// p, the vertex's x + y, sets the phase of both sway waves.
			float p = o.x + o.y;
			Vector3 sway = V(Mathf.Cos((-Time.time + p * 10) * 10), Mathf.Clamp(Mathf.Cos((-Time.time + p * 0.1f) * 2) * 5, 0, 100));
			Near(o + (i < 3 ? sway : Vector3.zero), v[i], 1e-3f);
		}
	}

	/// <summary>
	/// The child plane sits at z 1 on layer 8 with two triangles. At 1280x720, uv[1] is
	/// (1280/720·0.5 − 1/1280, 1 − 1/720).
	/// </summary>
	[Fact]
	public void CameraBackground_AddsAScreenQuad_WithUVsForScreenAndTextureAspect()
	{
		GameObject cam = Go("Cam");
		Add<Camera>(cam);
		CameraBackground bg = Add<CameraBackground>(cam);
		bg.mat = new Material("Gradient");
		bg.mat.SetTexture("_MainTex", new Texture2D(256, 128));
		Run(1);
		Transform plane = cam.transform.Find("Gradient Plane");
		Mesh m = plane.GetComponent<MeshFilter>().mesh;
		Assert.True(plane.localPosition == V(0, 0, 1) && plane.gameObject.layer == 8 && plane.renderer.sharedMaterial == bg.mat && m.triangles.Length == 6);
		Assert.Equal(new Vector2(1280 / 720f * 0.5f - 1 / 1280f, 1 - 1 / 720f), m.uv[1]);
		Screen.SetResolution(1024, 768, false);
		Run(1);
		// m was fetched before the resize, so the new UVs are written into the same mesh.
		Assert.Equal(new Vector2(1024 / 768f * 0.5f - 1 / 1024f, 1 / 768f), m.uv[3]);
	}

	/// <summary>
	/// A marker component; parts with different Values are not merged.
	/// </summary>
	public class Kind : MonoBehaviour { public int Value; }

	/// <summary>
	/// A and B, which share a material and have no Kind, merge into one "A(Clone)" holding both
	/// triangles in root space (Both). C and D get a clone each, and all four originals are
	/// destroyed.
	/// </summary>
	[Fact]
	public void MeshCombiner_MergesChildrenOfTheSameKindAndMaterial_AndRemovesThem()
	{
		GameObject root = Go("Level", null, 5);
		Material stone = new Material("Stone");
		GameObject[] parts = { Part("A", root.transform, 1, 0, 255, stone), Part("B", root.transform, 0, 2, 255, stone), Part("C", root.transform, 3, 3, 255, stone), Part("D", root.transform, 4, 4, 255, stone) };
		Add<Kind>(parts[2]).Value = 1;
		Add<Kind>(parts[3]).Value = 2;
		Add<MeshCombiner>(root);
		Run(1);
		Assert.DoesNotContain(parts, p => p);
		MeshFilter[] f = root.GetComponentsInChildren<MeshFilter>();
		Assert.Equal(new[] { "A(Clone)", "C(Clone)", "D(Clone)" }, f.Select(x => x.name));
		for (int i = 0; i < 6; i++) Near(Both[i], f[0].sharedMesh.vertices[i]);
		Assert.True(f[0].sharedMesh.triangles.SequenceEqual(new[] { 0, 1, 2, 3, 4, 5 }) && f[0].renderer.sharedMaterial == stone);
		// A part with a child and two materials on two sub-meshes: one clone a material, without the copied child;
		// B's holds only sub-mesh 1.
		GameObject root2 = Go("Level2");
		Material ma = new Material("A"), mb = new Material("B");
		GameObject p = Part("P", root2.transform, 0, 0, 255, ma);
		Part("C", p.transform, 3, 0, 255, ma);
		Mesh m = p.GetComponent<MeshFilter>().sharedMesh;
		m.subMeshCount = 2;
		// Sub-mesh 1 keeps its reversed winding (2, 1, 0), which B's clone must carry over
		// unchanged.
		m.SetTriangles(new[] { 2, 1, 0 }, 1);
		p.renderer.sharedMaterials = new[] { ma, mb };
		Add<MeshCombiner>(root2);
		Run(1);
		f = root2.GetComponentsInChildren<MeshFilter>();
		Assert.Equal(new[] { "P(Clone)", "P(Clone)" }, f.Select(x => x.name));
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, f[0].sharedMesh.triangles);
		Assert.Equal(new[] { mb }, f[1].renderer.sharedMaterials);
		Assert.Equal(new[] { 2, 1, 0 }, f[1].sharedMesh.triangles);
	}

	/// <summary>
	/// Chunks of 5, 3 and 35 bytes cover all 43 bytes, so streaming must equal one call. Bake
	/// finishes the hash, which is compared to the known seed-0 digest. The dictionary lookup needs
	/// equal hashes to compare and hash alike, while seed 1 gives a separate key.
	/// </summary>
	[Fact]
	public void Murmur3_HashesStreamedBytesAsOne_MatchesTheReference_AndKeysADictionary()
	{
		byte[] data = System.Text.Encoding.ASCII.GetBytes("The quick brown fox jumps over the lazy dog");
		Murmur3 whole = new Murmur3(0), parts = new Murmur3(0), other = new Murmur3(1);
		whole.ComputeHash(data);
		foreach (int[] r in new[] { new[] { 0, 5 }, new[] { 5, 3 }, new[] { 8, 35 } }) parts.ComputeHash(data.Skip(r[0]).Take(r[1]).ToArray());
		other.ComputeHash(data);
		foreach (Murmur3 m in new[] { whole, parts, other }) m.Bake();
		Assert.Equal("6c1b07bc7bbc4be347939ac4a93c437a", string.Concat(whole.Hash.Select(x => x.ToString("x2"))));
		Dictionary<Murmur3, int> map = new Dictionary<Murmur3, int> { { whole, 1 }, { other, 2 } };
		Assert.True(map[parts] == 1 && map.Count == 2);
	}

	[Fact]
	public void ParticleStarters_RandomStartTime_AndRandomEmissionBursts()
	{
		ParticleSystem late = Ps(Go("Fireflies"), true), bursts = Ps(Go("Bubbles"), true);
		Add<FX_randomStartTime>(late.gameObject);
		Add<ParticleRandomEmission>(bursts.gameObject).emitCount = 3;
		// The first draw is the start delay (1 to 3 s) and the second the burst time (0.1 to 1 s).
		// Each is checked just before and just after, with a 0.03 to 0.04 s margin.
		float[] t = Seeded(1, () => new[] { Random.Range(1f, 3f), Random.Range(0.1f, 1f) });
		RunFor(t[1] - 0.03f);
		Assert.True(bursts.emissionRate == 0 && bursts.particleCount == 0);
		RunFor(0.04f);
		Assert.Equal(3, bursts.particleCount);
		RunFor(t[0] - Time.time - 0.04f);
		Assert.True(late.isStopped);
		RunFor(0.08f);
		Assert.True(late.isPlaying);
	}

	[Fact]
	public void T0ShootingStarsRandomizer_ShowsOneRandomStar_ThenAnotherAfterItsTime()
	{
		GameObject sky = Go("Sky");
		GameObject[] stars = Enumerable.Range(0, 3).Select(i => Go("Star" + i, sky.transform)).ToArray();
		Add<T0ShootingStarsRandomizer>(sky);
		// Seed 3 predicts the wait and the first star; Random.Range(1, 4) returns 1 to 3. The next
		// star is redrawn until it differs, and reseeding lets the component make the same draws.
		Random.seed = 3;
		float wait = Random.Range(1f, 5f);
		int first = Random.Range(1, 4), next;
		while ((next = Random.Range(1, 4)) == first) { }
		Random.seed = 3;
		Run(1);
		Assert.Equal(new[] { first }, Enumerable.Range(1, 3).Where(i => stars[i - 1].activeSelf));
		// The test hides the first star itself, so after the wait exactly one star, the next one,
		// is showing.
		stars[first - 1].SetActive(false);
		RunFor(wait - 0.1f);
		Assert.DoesNotContain(stars, s => s.activeSelf);
		RunFor(0.2f);
		Assert.Equal(new[] { next }, Enumerable.Range(1, 3).Where(i => stars[i - 1].activeSelf));
	}

	[Fact]
	public void T6RainbowScript_PoolsTenRainbows_ShowsThemInTurn_AndSpeedsUpAfterTheLevel()
	{
		GridLogic grid = Grid();
		GameObject rp = Prefab("Rainbow", typeof(UVScroller)), go = Go("Rainbows", null, 1, 2, 3);
		Mat(rp, "Rainbow");
		Add<T6RainbowScript>(go).rainbowPrefab = rp;
		// Double-rainbow offset, first spawn time, then each rainbow's angle: 60 to 200 degrees past the last.
		Random.seed = 4;
		float off = Random.Range(0.2f, 0.8f), spawn = Random.Range(1f, 2f), rot = Random.Range(0f, 360f);
		// Each angle is 60 to 200 degrees past the one before, wrapped into 0 to 360.
		float[] r = Enumerable.Range(0, 10).Select(i => rot = Mathf.Repeat(Random.Range(rot + 60, rot + 200), 360)).ToArray();
		Random.seed = 4;
		Run(1);
		Transform[] t = Enumerable.Range(0, 10).Select(go.transform.GetChild).ToArray();
		for (int i = 0; i < 10; i++)
		{
			// Ten pooled rainbows stand 2 units apart going back in z from (1, 2, 3), and only the
			// first is shown. The extra Dt is one step's turn at one degree per second.
			Assert.True(t[i].position == V(1, 2, 3 - 2 * i) && t[i].gameObject.activeSelf == (i == 0));
			Same(Quaternion.Euler(0, 0, r[i] + Dt), t[i].localRotation);
		}
		RunFor(spawn - 0.04f);
		Assert.False(t[1].gameObject.activeSelf);
		Run(2);
		// The second rainbow appears at the drawn spawn time with a uScroll of 0.1.
		Assert.True(t[1].gameObject.activeSelf && t[1].GetComponent<UVScroller>().uScroll == 0.1f);
		// Five seconds after the level the rainbows shown are told the faster speed, even the first one.
		FinishLevel(grid);
		RunFor(4.9f);
		// The first rainbow has uScroll 0 until 5 s after the level; by one more second some
		// rainbow reaches 0.35.
		Assert.Equal(0f, t[0].GetComponent<UVScroller>().uScroll);
		RunFor(0.2f);
		Assert.True(t[0].GetComponent<UVScroller>().uScroll > 0);
		RunFor(1);
		Assert.Contains(t, x => x.GetComponent<UVScroller>().uScroll == 0.35f);
	}

	[Fact]
	public void WMKrakenAndSteamboatManagers_SpawnAtARandomMarker_AndTheKrakenSurfaces()
	{
		GameObject k = Go("Kraken"), s = Go("Boats");
		GameObject[] km = { Go("K0", k.transform, 1), Go("K1", k.transform, 2), Go("K2", k.transform, 3) }, sm = { Go("Right0", s.transform, 4), Go("Left1", s.transform, 5), Go("Right2", s.transform, 6) };
		WMKrakenManager kr = Add<WMKrakenManager>(k);
		kr.PrefabToSpawn = Prefab("Tentacle", typeof(Animator)); kr.spawnChanceOneIn = 1;
		WMSteamboatManager st = Add<WMSteamboatManager>(s);
		st.PrefabToSpawn = Prefab("Boat"); st.PrefabToSpawnLeft = Prefab("BoatLeft"); st.spawnChanceOneIn = 1;
		// Kraken: delay, the one-in-1 draw, marker; steamboat: the same.
		float[] r = Seeded(5, () => new float[] { Random.Range(1f, 5f), Random.Range(1, 2), Random.Range(0, 3), Random.Range(1f, 5f), Random.Range(1, 2), Random.Range(0, 3) });
		Run(1);
		// All markers are hidden, and each clone stands on the drawn marker.
		Assert.DoesNotContain(km.Concat(sm), m => m.activeSelf);
		Assert.True(Named("Tentacle(Clone)").Single().transform.position == km[(int)r[2]].transform.position);
		// Marker 1 is "Left1", so index 1 must spawn the left-facing boat.
		Assert.True(Named(r[5] == 1 ? "BoatLeft(Clone)" : "Boat(Clone)").Single().transform.position == sm[(int)r[5]].transform.position);
		Animator an = Named("Tentacle(Clone)")[0].GetComponent<Animator>();
		RunFor(r[0] - 0.1f);
		Assert.False(an.GetBool("surface"));
		RunFor(0.2f);
		Assert.True(an.GetBool("surface"));
	}

	[Fact]
	public void Fireworks_SixRocketsRiseFromTheViewsBottom_BurstIntoTrails_ThatSlowAndStop()
	{
		MainCam(3, 4);
		GameObject sp = Go("Spawns");
		LevelDoneRocketSpawner s = Add<LevelDoneRocketSpawner>(Go("Fireworks"));
		Transform[] p = Enumerable.Range(0, 6).Select(i => Go("P" + i, sp.transform, i - 3).transform).ToArray();
		s.spawnPointParentPosition = sp.transform;
		s.spawnpoint1 = p[0]; s.spawnpoint2 = p[1]; s.spawnpoint3 = p[2]; s.spawnpoint4 = p[3]; s.spawnpoint5 = p[4]; s.spawnpoint6 = p[5];
		GameObject rocket = s.fireWorksPrefab = Prefab("Rocket", typeof(MeshRenderer), typeof(LevelDoneRocket));
		Ps(Go("Smoke", rocket.transform), true);
		LevelDoneRocket lr = rocket.GetComponent<LevelDoneRocket>();
		lr.explodeFX = new List<GameObject> { Prefab("Trail", typeof(LevelDoneRocketTrailMovement)) };
		Ps(lr.explodeFX[0], true);
		lr.explodeSoundFX = Prefab("Bang");
		// The first at 0.2 s, each next a random gap later.
		float[] at = Seeded(6, () => Enumerable.Range(0, 5).Select(i => Random.Range(0f, 0.6f)).ToArray());
		for (int i = 0; i < 5; i++)
		{
			// at[i] becomes a running sum in place. Each check runs to 0.04 s before the next
			// rocket's time, when exactly i + 1 rockets exist.
			RunFor((at[i] += i > 0 ? at[i - 1] : 0) + 0.2f - Time.time - 0.04f);
			Assert.Equal(i + 1, Named("Rocket(Clone)").Length);
		}
		RunFor(0.1f);
		// The spawn row follows the view's bottom edge (camera y 4 - size 5) at z -5, centred on the camera.
		Assert.True(Named("Rocket(Clone)").Select(x => Mathf.Round(x.transform.position.x * 10) / 10).OrderBy(x => x).SequenceEqual(new[] { 0f, 1, 2, 3, 4, 5 }));
		// Each bursts 3 + 5 units above its start into 5 to 9 trails.
		RunFor(1.2f);
		Assert.Equal(6, Named("Bang(Clone)").Length);
		// Six rockets of 5 to 9 trails each give 30 to 54 trails.
		Assert.InRange(Named("Trail(Clone)").Length, 30, 54);
		Assert.All(Named("Rocket(Clone)"), x => Assert.False(x.renderer.enabled || x.GetComponentInChildren<ParticleSystem>().isPlaying));
		// A trail slows linearly along its up to nothing after 0.5 s, then stops emitting.
		GameObject trail = Go("Trail");
		// Turning 90 degrees about z points the trail's up along −x, so it moves left.
		trail.transform.rotation = Quaternion.Euler(0, 0, 90);
		ParticleSystem ps = Ps(trail, true);
		Add<LevelDoneRocketTrailMovement>(trail);
		float v = 30 + Seeded(7, () => Random.Range(-3f, 3f));
		Run(2);
		Assert.True(ps.isPlaying);
		// v is 30 ± 3 from seed 7. Two steps, the first at v and the second at v(1 − Dt/0.5),
		// cover v·Dt·(2 − Dt/0.5).
		Near(-v * Dt * (2 - Dt / 0.5f), trail.transform.position.x, 1e-3f);
		RunFor(0.5f);
		Assert.True(ps.isStopped);
	}

	[Fact]
	public void FinalLevelFinale_AfterTheLevel_FruitFadeToWhiteSoundAndPlaneRush()
	{
		GridLogic grid = Grid();
		FinalLevelFruitSpawner f = Add<FinalLevelFruitSpawner>(Go("Finale"));
		f.whitePlane = Go("White", null, 0, 0, 10).transform;
		f.fruitEmitterGO = Go("Emitter");
		ScreenFaderFinalLevel sf = (f.screenFader = Prefab("Fader", typeof(GUITexture), typeof(ScreenFaderFinalLevel))).GetComponent<ScreenFaderFinalLevel>();
		sf.white = new Color32(255, 255, 255, 255);
		sf.clear = new Color32(255, 255, 255, 0);
		f.sfx_finalLevelFinished = Prefab("Fanfare");
		f.fruits = new[] { Prefab("Plum", typeof(FinalLevelFruitMover)), Prefab("Pear", typeof(FinalLevelFruitMover)) };
		f.baseRot = Go("Base", null, 0, 0, 10).transform;
		f.outDir = Go("Out", null, 0, 3, 6).transform;
		// Five seconds after the level the emitter turns on and the fanfare plays once. The fader
		// covers the 1280x720 screen at alpha 0.
		FinishLevel(grid);
		RunFor(4.9f);
		Assert.False(f.fruitEmitterGO.activeSelf || Fruit().Any());
		RunFor(0.2f);
		Assert.True(f.fruitEmitterGO.activeSelf && Named("Fanfare(Clone)").Length == 1);
		GUITexture fade = Named("Fader(Clone)").Single().GetComponent<GUITexture>();
		Assert.True(fade.pixelInset.Equals(new Rect(0, 0, 1280, 720)) && fade.color.a == 0);
		RunFor(3.3f);
		// The white plane keeps z 10 for about 3.3 s more, then rushes toward the camera.
		Near(10, f.whitePlane.localPosition.z);
		RunFor(0.2f);
		Assert.True(f.whitePlane.localPosition.z < 10 - 3.2f * 3);
		// The fade to white starts 5.5 s after the fader came.
		RunFor(1.8f);
		Assert.Equal(0f, fade.color.a);
		RunFor(0.2f);
		Assert.True(fade.color.a > 0);
		// By now fruit come from baseRot every 0.05 s (3 frames), and fly toward outDir at 200/s until past z -50.
		Transform fruit = Fruit().OrderBy(x => x.position.z).Last();
		Vector3 p = fruit.position;
		Run(1);
		// The direction from baseRot (0, 0, 10) to outDir (0, 3, 6) is (0, 3, −4), which
		// normalised is (0, 0.6, −0.8), and it is flown at 200 per second.
		Near(p + V(0, 0.6f, -0.8f) * 200 * Dt, fruit.position, 1e-3f);
		HashSet<Transform> seen = new HashSet<Transform>();
		for (int i = 0; i < 60; i++, Run(1)) seen.UnionWith(Fruit());
		// Over 60 steps 26 distinct fruit appear, at most 6 live at the end, and every fruit is
		// still at z −50 or above.
		Assert.Equal((26, 6, true), (seen.Count, Fruit().Count(), Fruit().All(x => x.position.z >= -50)));
	}

	/// <summary>
	/// The live clones of both fruit prefabs, as transforms.
	/// </summary>
	static IEnumerable<Transform> Fruit() { return Named("Plum(Clone)").Concat(Named("Pear(Clone)")).Select(x => x.transform); }

	/// <summary>
	/// The fruit gets its velocity by message. Ten steps carry it to (0, 0.2, −2) while it spins at
	/// a seeded −100 to 100 degrees per second at scale 5, and it is destroyed within 0.34 s after
	/// that.
	/// </summary>
	[Fact]
	public void FinalLevelFruitMover_AndGoalTrail_DriftSpinAndGo_AndRunFromGoalToVortex()
	{
		GameObject go = Go("Fruit", Go("Vortex", null, 0, 0, -45).transform);
		Add<FinalLevelFruitMover>(go);
		go.SendMessage("Velocity", V(0, 1, -10));
		Camera game = MainCam(0, 0, -10, 4), persp = Add<Camera>(Go("Persp", null, 0, 0, -20));
		FinalLevelGoalTrail t = Add<FinalLevelGoalTrail>(Go("Trail"));
		LineRenderer lr = Add<LineRenderer>(t.gameObject);
		t.Goal = Go("Goal", null, 2, 1).transform;
		t.VortexCenter = Go("VortexCentre", null, 0, 0, 50).transform;
		t.gameCamera = game.gameObject; t.PerspectiveCamera = persp;
		t.particles = Go("Swirl", t.transform).transform;
		float spin = Seeded(8, () => Random.Range(-100f, 100f));
		Run(10);
		Near(V(0, 0.2f, -2), go.transform.localPosition, 1e-3f);
		Same(Quaternion.Euler(0, 0, spin * Dt * 10), go.transform.localRotation);
		Assert.True(go.transform.localScale == Vector3.one * 5);
		// The goal as the game camera shows it, at the same screen point and depth in the perspective camera.
		Vector3 p = persp.ScreenToWorldPoint(game.WorldToScreenPoint(V(2, 1)));
		Assert.True(lr.GetPosition(0) == p && t.transform.position == p && lr.GetPosition(1) == V(0, 0, 50) && lr.startWidth == 2.5f);
		Assert.True(t.particles.localScale == Vector3.one * 2);
		// The swirl turns at −80 degrees per second, so ten steps leave it just under 360.
		Near(360 - 80 * Dt * 10, t.particles.localEulerAngles.z, 1e-3f);
		RunFor(0.34f);
		Assert.False(go);
	}

	[Fact]
	public void AudioCreateAudioSource_PlaysTheClip_AndGoesOnceSoundAndParticlesAreDone()
	{
		// Both sources play a 0.3 s clip. The first is destroyed between 0.28 and 0.34 s, while
		// the second also waits for its particle's 0.5 s lifetime.
		GameObject go = Audio.CreateAudioSource(new AudioClip("Pop", 0.3f)), go2 = Audio.CreateAudioSource(new AudioClip("Pop", 0.3f));
		Assert.True(go.name == "KilledWhenDoneAudio" && go.GetComponent<AudioSource>().isPlaying && go.GetComponent<AudioSource>().clip.name == "Pop");
		ParticleSystem ps = Ps(go2);
		ps.startLifetime = 0.5f;
		ps.Emit(1);
		RunFor(0.28f);
		Assert.True(go && go2);
		RunFor(0.06f);
		Assert.True(!go && go2);
		RunFor(0.2f);
		Assert.False(go2);
	}
}
