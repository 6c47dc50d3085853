using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Base of the visuals, tools and camera tests: a fresh engine with 0.02 s frames (one fixed step each); an error
/// the engine logs fails the test. Small builders for what the scripts look up.
/// </summary>
public abstract class VisualsBase : GameTest
{
	protected const float Dt = 0.02f;

	protected VisualsBase()
	{
		Engine.DeltaTime = Dt;
	}

	protected static void Run(int a_Frames) { Engine.Frames(a_Frames); }
	protected static void RunFor(float a_Seconds) { Engine.Frames((int)Math.Round(a_Seconds / Dt)); }

	// Draws the expected values from the seed, then seeds again so that the scripts draw the same.
	protected static T Seeded<T>(int a_Seed, Func<T> a_Draw)
	{
		Random.seed = a_Seed;
		T v = a_Draw();
		Random.seed = a_Seed;
		return v;
	}

	protected static GameObject Go(string a_Name, Transform a_Parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(a_Name);
		if (a_Parent != null) go.transform.parent = a_Parent;
		go.transform.localPosition = V(x, y, z);
		return go;
	}

	protected static T Add<T>(GameObject a_Go) where T : Component { return a_Go.AddComponent<T>(); }

	protected static GameObject Prefab(string a_Name, params Type[] a_Types)
	{
		GameObject go = Engine.Asset(new GameObject(a_Name));
		foreach (Type t in a_Types) go.AddComponent(t);
		return go;
	}

	// Legacy clips given as name, length pairs.
	protected static Animation Clips(GameObject a_Go, params object[] a_NameLength)
	{
		Animation a = a_Go.GetComponent<Animation>() ?? a_Go.AddComponent<Animation>();
		for (int i = 0; i < a_NameLength.Length; i += 2)
			a.AddClip(new AnimationClip((string)a_NameLength[i], Convert.ToSingle(a_NameLength[i + 1])), (string)a_NameLength[i]);
		return a;
	}

	// Orthographic, tagged MainCamera and named as the scenes name it; it looks down +z.
	protected static Camera MainCam(float x = 0, float y = 0, float z = -10, float a_Size = 5)
	{
		GameObject go = Go("Main Camera", null, x, y, z);
		go.tag = "MainCamera";
		Camera c = Add<Camera>(go);
		c.orthographic = true;
		c.orthographicSize = a_Size;
		return c;
	}

	protected static ParticleSystem Ps(GameObject a_Go, bool a_PlayOnAwake = false)
	{
		ParticleSystem ps = Add<ParticleSystem>(a_Go);
		ps.playOnAwake = a_PlayOnAwake;
		return ps;
	}

	protected static Material Mat(GameObject a_Go, params string[] a_Names)
	{
		Renderer r = a_Go.GetComponent<Renderer>() ?? a_Go.AddComponent<MeshRenderer>();
		r.sharedMaterials = a_Names.Select(n => new Material(n)).ToArray();
		return r.sharedMaterial;
	}

	// "GridLogic" with its box; a step with nothing to resolve and no goal finishes its level.
	protected static GridLogic Grid(float a_SizeX = 20, float a_SizeY = 20, float a_CenterY = 0)
	{
		GameObject go = Go("GridLogic");
		BoxCollider b = Add<BoxCollider>(go);
		b.size = V(a_SizeX, a_SizeY, 1);
		b.center = V(0, a_CenterY);
		return Add<GridLogic>(go);
	}

	protected static void FinishLevel(GridLogic a_Grid)
	{
		Run(1);
		a_Grid.StartStep();
		Run(1);
	}

	protected static GameObject[] Named(string a_Name)
	{
		return Object.FindObjectsOfType<Transform>().Where(t => t.name == a_Name).Select(t => t.gameObject).ToArray();
	}

	protected static void Click()
	{
		Input.SetMouseButton(0, true);
		Run(1);
		Input.SetMouseButton(0, false);
		Run(1);
	}

	protected static Vector3 V(float x, float y, float z = 0) { return new Vector3(x, y, z); }
	protected static Vector4 V4(float x, float y, float z, float w) { return new Vector4(x, y, z, w); }

	protected static void Near(float e, float a, float tol = 1e-4f) { Assert.Equal(e, a, tol); }
	protected static void Near(Vector3 e, Vector3 a, float tol = 1e-4f) { Assert.True((e - a).magnitude <= tol, "expected " + e + " got " + a); }
	protected static void Near(Vector4 e, Vector4 a, float tol = 1e-4f) { Near((Vector3)(e - a), Vector3.zero, tol); Near(e.w, a.w, tol); }
	protected static void Same(Quaternion e, Quaternion a) { Assert.True(Math.Abs(e.x * a.x + e.y * a.y + e.z * a.z + e.w * a.w) > 0.99999f, "rotations differ"); }
}

/// <summary>Records the messages the scripts send to its object.</summary>
public class MsgLog : MonoBehaviour
{
	public List<string> Got = new List<string>();
	void PlayFX() { Got.Add("PlayFX"); }
	void Detatch() { Got.Add("Detatch"); }
	void Attach() { Got.Add("Attach"); }
	void SpawnEffect() { Got.Add("SpawnEffect"); }
	void Clicked() { Got.Add("Clicked"); }
}
