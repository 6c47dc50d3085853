/*
 * Drives the snake head's Animator. Start enables this player's layer. Update blends a look-around
 * layer (index 3) toward the object given to LookAt and restarts the idle state with a random
 * variant. PlayAnim and Pose pick a movement clip on layer 4 through the direction parameter. The
 * look target is converted into a LookAround clip time from its angle to the snake, measured in
 * grid positions.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SnakeHead : MonoBehaviour
{
	int playerIndexInt;

	public float m_Speed = 1.0f;

	public float m_BlendSpeed = 1.0f;
	public float m_LookAtSpeed = 0.2f;

	public float playerIndex = 1;

	float randomIdle;
	float prevRandomIdle;

	int idleStateTag = Animator.StringToHash("Idles");

	public bool startAsleep = true;

	GameObject m_LookAt;

	Animator animator;

	public void SetSpeed(float a_Val)
	{
		m_Speed = a_Val;
	}

	/// <summary>
	/// Maps a transition name to the value written to the direction float. An unknown name throws
	/// KeyNotFoundException, which PlayAnim and Pose catch and log.
	/// </summary>
	static Dictionary<string,float> mappings = new Dictionary<string,float> {{"straight_to_straight", 1.0f}, {"left_to_straight", 2.0f}, {"right_to_straight", 3.0f}, {"straight_to_left", 4.0f}, {"straight_to_right", 5.0f}, {"left_to_left", 6.0f}, {"left_to_right", 7.0f}, {"right_to_left", 8.0f}, {"right_to_right", 9.0f}, {"nothing_to_straight", 10.0f}, {"nothing_to_left", 11.0f}, {"nothing_to_right", 12.0f}, {"straight_to_nothing", 13.0f}};

	public void Start()
	{
		animator = GetComponent<Animator>();
		// playerIndex is entered one-based and made zero-based here; for example, 2 becomes 1, so
		// layer 1 gets full weight and the playerIndex parameter receives 1.
		playerIndex -= 1;
		playerIndexInt = (int)playerIndex;
		animator.SetLayerWeight(playerIndexInt, 1f);
		animator.SetFloat("playerIndex", playerIndex);

		if(startAsleep)
		{
			animator.SetBool("sleeping", true);
		}
	}

	Transform LocateSnake(Transform a_Cur)
	{
		if(a_Cur == null) return null;

		if(a_Cur.GetComponent<Snake>() != null)
		{
			return a_Cur;
		}

		return LocateSnake(a_Cur.parent);
	}

	public void ResetLookAt()
	{
		m_LookAt = null;
	}

	public void LookAt( GameObject a_GO)
	{
		m_LookAt = a_GO;
	}

	public void Update()
	{
		AnimatorStateInfo baseState = animator.GetCurrentAnimatorStateInfo(0);

		// Look-around runs only for controllers with more than five layers. Layer 3's weight rises
		// by m_BlendSpeed per second while a target is set and the head isn't sleeping, eating or
		// clicked, and it falls back toward 0 otherwise.
		if(animator.layerCount > 5)
		{
			AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(3);
			float blend = animator.GetLayerWeight(3);
			if(m_LookAt && !animator.GetBool("sleeping") && baseState.tagHash != Animator.StringToHash("eating") && baseState.tagHash != Animator.StringToHash("clicked"))
			{
				Transform trans = Utility.FindParentWithScript<Snake>(transform);
				GridLogic gridlogic = Utility.FindParentWithScript<GridLogic>(trans.transform).GetComponent<GridLogic>();

				Vector3 from = (Vector3)gridlogic.GetPosition(trans.gameObject);
				Vector3 to = (Vector3)gridlogic.GetPosition(m_LookAt);
				List<Point2DI> shape = IOccupier.GetShape(trans.gameObject);
				
				animator.SetLayerWeight(3, Math.Min(1.0f, blend + Time.deltaTime * m_BlendSpeed));		
		
				if(shape.Count > 1)
				{
				// The negated second shape entry gives a reference direction; rotating the target
				// offset by its angle measures the look direction relative to that reference
				// rather than to world axes.
				Vector3 offset = -((Vector3)shape[1]);

	 			Vector3 dir = (Quaternion.AngleAxis(Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg, Vector3.back)) * (to - from);
				dir.Normalize();

				// The angle is wrapped into [0, 2π) and scaled to [0, 1) for use as clip time; for
				// example, a direction along −y gives atan2 = −π/2, which wraps to 3π/2 and
				// becomes time 0.75.
				float shapeRot = ((Mathf.Atan2(dir.y, dir.x) + (float)System.Math.PI * 2.0f) % ((float)System.Math.PI * 2.0f));
				shapeRot *= (1.0f / (Mathf.PI * 2.0f));

				float currentTime = currentState.normalizedTime;

				// Within 0.01 the clip snaps to the target time; otherwise it covers m_LookAtSpeed
				// of the remaining gap each frame, for example 0.2 toward 0.6 at 0.2 gives 0.28.
				if(Math.Abs(shapeRot - currentTime) < 0.01f)
				{
					animator.Play("LookAround", 3, shapeRot);
				}
				else
				{
					animator.Play("LookAround", 3, Mathf.Lerp(currentTime, shapeRot, m_LookAtSpeed));
				}
				}
			}
			else if(blend != 0.0f)
			{
				animator.SetLayerWeight(3, Math.Max(0.0f, blend - Time.deltaTime * m_BlendSpeed));
			}
		}

		// When an idle clip has played through, a variant 0 or 1 is picked (the int Range excludes
		// 2). A repeat of the previous pick is forced to 0, so variant 1 never plays twice in a
		// row, while 0 can.
		if( baseState.normalizedTime >= 1 && baseState.tagHash == idleStateTag)
		{
			//Only show one of the two idle animations
			randomIdle = UnityEngine.Random.Range(0,2);
			
			if(randomIdle == prevRandomIdle)
			{
				randomIdle = 0;
			}

			
			animator.SetFloat("randomIdle", randomIdle);
			
			animator.Play("Idles",0, 0);
			prevRandomIdle = randomIdle;
		}
	}

	public void PlayAnim(string a_Anim)
	{
		try {
		animator.SetFloat("direction", mappings[a_Anim]);
		// Restarting MovementState at time 0 and then calling animator.Update applies the new
		// direction in this frame rather than the next.
		animator.Play("MovementState", 4, 0);
		animator.Update(Time.deltaTime);
		}
		catch(Exception e)
		{
			Debug.Log("Couldn't play anim: " + a_Anim + "\nMessage:" + e.Message);
		}
	}
	
	public void Pose(string a_Anim)
	{
		Animator animator = GetComponent<Animator>();
		try {
			animator.SetFloat("direction", mappings[a_Anim]);
			// Plays the same state at normalized time 1 to show the end pose, using a locally
			// fetched Animator rather than the field set in Start.
			animator.Play("MovementState", 4, 1);
			animator.Update(Time.deltaTime);
		}
		catch(Exception e)
		{
			Debug.Log("Couldn't pose anim: " + a_Anim + "\nMessage:" + e.Message);
		}
	}

}
