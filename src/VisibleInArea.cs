/*
 * Shows its children only while some snake stands inside an axis-aligned box around m_Point. After
 * load and each resolved grid step, Check tests every snake's local position. It reactivates the
 * hierarchy and broadcasts Spawn when a snake enters, and broadcasts Despawn when none remains.
 */
using UnityEngine;

public class VisibleInArea : MonoBehaviour {
	public Vector3 m_Point;
	public Vector3 m_HalfWidth;

	GridLogic m_GL;

	/// <summary>
	/// Starts true, so a first Check with no snake inside broadcasts Despawn, and one with a snake
	/// inside sends no Spawn.
	/// </summary>
	bool m_Visible = true;
	
	// Use this for initialization
	void Start () {
		m_GL = GameObject.Find("GridLogic").GetComponent<GridLogic>();
		m_GL.ResolvedStep += Stepped;
		m_GL.FinnishedLoad += Loaded;
		BroadcastMessage("SpawnDelayed", 1.0f, SendMessageOptions.DontRequireReceiver);
	}
	
	void RecurseActivate(Transform a_Transform)
	{
		a_Transform.gameObject.SetActive(true);
		for(int i = 0; i < a_Transform.childCount; ++i)
		{
			RecurseActivate(a_Transform.GetChild(i));
		}
	}

	void Stepped(ref bool a_Unused)
	{
		Check();
	}

	void Loaded()
	{
		Check();
	}

	void Check()
	{
		Snake[] snakes = FindObjectsOfType<Snake>();
		foreach(Snake snake in snakes)
		{
			// Strict per-axis test: with half-width (2,2,1), a snake offset of (1,1.9,0) is
			// inside, but (2,0,0) is not.
			Vector3 diff = Utility.Abs(snake.transform.localPosition - m_Point);
			bool contained = true;
			for(int i = 0; i < 3; ++i)
			{
				contained &= diff[i] < m_HalfWidth[i];
			}
			if(contained)
			{
				if(!m_Visible)
				{
					RecurseActivate(transform);
					BroadcastMessage("Spawn", SendMessageOptions.DontRequireReceiver);
				}
				m_Visible = true;
				return;
			}
		}
		if(m_Visible)
		{
			BroadcastMessage("Despawn", SendMessageOptions.DontRequireReceiver);
		}
		m_Visible = false;
	}
}
