/*
 * Drives the layer-0 Animator state of a goal cell from the game clock. The occupied idle runs in
 * step across all cells, while the vacant idle is shifted by the cell's world position.
 */
using UnityEngine;

public class GoalCellWorldSpaceAnim : MonoBehaviour {

	private Animator animator;
	private int vacantIdle;
	
	private float worldspaceOffset;

	// Use this for initialization
	void Start () {
	
		animator = GetComponent<Animator>();
		// A cell at x 3, y 2 gets an offset of 0.5, half a loop behind or ahead of the cell at the
		// origin.
		worldspaceOffset = (transform.position.x + transform.position.y) * 0.1f;
	
	}
	
	void FixedUpdate () {
	
		AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
		
		if (state.IsName("OccupiedIdle")) {
			animator.ForceStateNormalizedTime(Time.time);
		}
		
		if (state.IsName("VacantIdle")) {
			animator.ForceStateNormalizedTime(Time.time + worldspaceOffset);
		}
	
	}
}
