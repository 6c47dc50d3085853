/*
 * Holds this object's particle system back for a random time drawn from randomSpan once in Start,
 * then plays it a single time.
 */
using UnityEngine;

public class FX_randomStartTime : MonoBehaviour {

	private ParticleSystem particleSys;
	private float startTime;
	private float timer;
	private bool startBool;
	private bool prevStart;
	
	public Vector2 randomSpan = new Vector2(1f, 3f);
	
	
	// Use this for initialization
	void Start () {
	
		particleSys = GetComponent<ParticleSystem>();
		particleSys.Stop();
		
		startTime = Random.Range(randomSpan.x, randomSpan.y);
		
	}
	
	// Update is called once per frame
	void Update () {
	
		if (timer <= startTime && !startBool) {
			timer += Time.deltaTime;
		}
		
		if (timer >= startTime && !startBool) {
			startBool = true;
		}
		
		// startBool changes at most once, so comparing it with last frame's value makes Play run
		// only on that change.
		if (startBool != prevStart) {
			particleSys.Play();
		}
		
		prevStart = startBool;
	
	}
}
