using UnityEngine;
using Xunit;

/// <summary>The level camera's pan, zoom, clamp and easing, and the goal arrows.</summary>
public class CameraTests : VisualsBase
{
	const float Px = 10f / 720;   // world units per pixel at orthographic size 5

	// The level camera as a level sets it up: a 40 x 20 grid box with a goal at (15, 0), the GUI with its settings
	// overlay closed, the goal arrow and move helper prefabs.
	static GameCameraMovement Rig()
	{
		GameObject gui = Go("GUI");
		Add<GUICallbacks>(gui).enabled = false;
		Go("SettingsOverlay", gui.transform).SetActive(false);
		Add<WormGoal>(Go("Goal", Grid(40, 20).transform, 15));
		GameObject arrow = Prefab("Arrow");
		Clips(arrow, "GoalArror_in", 0.5f, "GoalArror_out", 0.5f, "GoalArror_idle", 1, "GoalArror_idle_hidden", 1);
		Add<GoalDirectionIndicator>(arrow).foreGround = Go("FG", arrow.transform);
		GameCameraMovement g = Add<GameCameraMovement>(MainCam().gameObject);
		g.m_GoalPointer = arrow;
		g.m_SnakeMouseMoveHelper = Prefab("Helper");
		Run(1);
		return g;
	}

	[Fact]
	public void LevelCamera_ClampsToTheGrid_EasesToItsTarget_PansWithKeys_AndZoomsWithTheWheel()
	{
		GameCameraMovement g = Rig();
		Camera c = g.GetComponent<Camera>();
		c.orthographicSize = 12;
		Run(1);
		// The grid's height 20 limits the size to 10; a view of size 5 is pushed inside x -20..20, y -10..10.
		Near(10, c.orthographicSize);
		c.orthographicSize = 5;
		g.transform.position = V(100, -100, -10);
		Run(1);
		Near(V(20 - 5 * 16 / 9f, -5, -10), g.transform.position);
		g.transform.position = V(0, 0, -10);
		g.m_TargetLookAt = Go("Snake", null, 4, 2);
		Run(1);
		Near(V(4 * Dt, 2 * Dt, -10), g.transform.position);
		g.m_TargetLookAt = null;
		// Pan Right (L) drags by 10 pixels a frame.
		Input.SetKey(KeyCode.L, true);
		Run(2);
		Input.SetKey(KeyCode.L, false);
		Near(V(4 * Dt + 20 * Px, 2 * Dt, -10), g.transform.position);
		// The wheel adds to a zoom spent 30 % a frame, about the cursor at the screen's centre.
		Input.SetMousePosition(V(640, 360));
		g.m_ZoomFactor = 5;
		Input.SetAxis("Mouse ScrollWheel", 1);
		Run(1);
		Input.SetAxis("Mouse ScrollWheel", 0);
		Near(5 * 1.03f, c.orthographicSize);
		Run(1);
		Near(5 * 1.03f * 1.021f, c.orthographicSize);
		g.m_MinZoom = 3;
		Input.SetKey(KeyCode.Equals, true);
		Run(100);
		Near(3, c.orthographicSize);
	}

	[Fact]
	public void LevelCamera_PansWithTheRightMouseAndTwoFingers_AndPinchZooms()
	{
		GameCameraMovement g = Rig();
		Input.SetMousePosition(V(640, 360));
		Input.SetMouseButton(1, true);
		Run(1);
		Input.SetMousePosition(V(740, 360));
		Run(1);
		Input.SetMouseButton(1, false);
		Near(V(-100 * Px, 0, -10), g.transform.position);
		Input.SetTouches(new Touch(0, new Vector2(600, 360), TouchPhase.Began), new Touch(1, new Vector2(680, 360), TouchPhase.Began));
		Run(1);
		Input.SetTouches(new Touch(0, new Vector2(700, 360), TouchPhase.Moved), new Touch(1, new Vector2(780, 360), TouchPhase.Moved));
		Run(1);
		Near(V(-200 * Px, 0, -10), g.transform.position, 1e-3f);
		// Fingers spread from 80 to 280 pixels about the screen's centre: the size shrinks by that much world.
		Input.SetTouches(new Touch(0, new Vector2(500, 360), TouchPhase.Moved), new Touch(1, new Vector2(780, 360), TouchPhase.Moved));
		Run(1);
		Near(5 - 200 * Px, g.GetComponent<Camera>().orthographicSize, 1e-3f);
		Near(V(-100 * Px, 0, -10), g.transform.position, 1e-3f);
	}

	[Fact]
	public void GoalArrows_SitAtTheViewsEdge_PointAtAnOffscreenGoal_AndPlayTheirInAndOutClips()
	{
		GameCameraMovement g = Rig();
		Transform arrow = GameObject.Find("Arrow(Clone)").transform;
		Animation a = arrow.GetComponent<Animation>();
		Assert.True(a.IsPlaying("GoalArror_in"));
		Near(V(5 * 16 / 9f - 0.2f, 0, -9), arrow.position, 1e-3f);
		Same(Quaternion.Euler(0, 0, -90), arrow.rotation);
		RunFor(0.52f);
		Assert.True(a.IsPlaying("GoalArror_idle"));
		Near(Mathf.Repeat(-200 * Dt * 27, 360), arrow.Find("FG").localEulerAngles.z, 1e-2f);
		// The camera as far right as the grid lets it (20 - 8.9): the goal is in view.
		g.transform.position = V(12, 0, -10);
		Run(1);
		Assert.True(a.IsPlaying("GoalArror_out") && arrow.position == V(15, 0, -9));
		RunFor(0.52f);
		Assert.True(a.IsPlaying("GoalArror_idle_hidden"));
	}
}
