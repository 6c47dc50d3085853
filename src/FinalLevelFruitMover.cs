/*
 * Moves a spawned fruit in a straight line at the velocity that FinalLevelFruitSpawner passes to
 * Velocity, spinning it around z. It is destroyed once it passes z -50 in world space.
 */
using UnityEngine;

public class FinalLevelFruitMover : MonoBehaviour {

	private Vector3 startPos;
	private Vector3 velocity = Vector3.zero;
	private float distCap = 15f;
	private float angularVel = 100f;
	
	// Use this for initialization
	void Start () {
		startPos = transform.localPosition;
		// Each fruit picks its own spin in degrees per second, between -100 and 100.
		angularVel = Random.Range(-angularVel, angularVel);
		transform.localScale = Vector3.one*5f;
	}
	
	// Update is called once per frame
	void Update () {
	
		// The velocity stays zero until Velocity is called, so the fruit only spins in place
		// before then.
		transform.localPosition += velocity * Time.deltaTime;
		
		float curDist = Vector3.Distance(startPos, transform.localPosition);
		float uCurDist = Mathf.Clamp(curDist/distCap, 0.1f, 1.1f);
	
		Vector3 newRot = transform.localRotation.eulerAngles;
		newRot.z +=  angularVel * Time.deltaTime;
		transform.localRotation = Quaternion.Euler(newRot);
		
		if (transform.position.z < -50f) {
			Destroy(gameObject);
		}
	}
	
	public void Velocity(Vector3 vel) {
		velocity = vel;
	}
}
