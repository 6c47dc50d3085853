/*
 * Spawns fishCount fish as children of this object, at random spots in a square of half-width
 * radius, each with a random scale and speed. A shared school center, curPos, eases toward a
 * random target within travelRange. Once it is close, a timer counts down and then a new target,
 * new per-fish offsets and new speeds are drawn. Each frame every fish turns toward its own spawn
 * spot plus offset plus curPos and swims forward.
 */
using UnityEngine;

public class FishSchool : MonoBehaviour {

	public GameObject prefab;
	private GameObject[] fishGO;
	private Vector3[] positions;
	private Vector3[] positionsOffsets;
	private float[] fishSpeed;
	public float radius = 2f;
	public float travelRange = 5f;
	private float stayTimer = 1f;
	
	private Vector3 curPos = Vector3.zero;
	private Vector3 newPos = Vector3.zero;
	
	private Vector3 startPos = Vector3.zero;
	
	public int fishCount = 10;
	public Vector2 scaleRange = new Vector2(0.3f, 0.6f);
	
	// Use this for initialization
	void Start () {
		fishGO = new GameObject[fishCount];
		
		positions = new Vector3[fishCount];
		positionsOffsets = new Vector3[fishCount];
		fishSpeed = new float[fishCount];
		
		startPos = transform.position;
		
		for (int i=0; i<positions.Length; i++) {
			positions[i] = new Vector3(Random.Range(-radius, radius), Random.Range(-radius, radius), 0f);
			
			fishGO[i] = Instantiate(prefab, positions[i] + startPos, Quaternion.identity) as GameObject;
			fishGO[i].transform.parent = transform;
			
			fishGO[i].transform.localScale *= Random.Range(scaleRange.x, scaleRange.y);
			
			fishSpeed[i] = Random.Range(0.1f, 0.5f);
		}
		
		newPos = new Vector3(Random.Range(-travelRange, travelRange), Random.Range(-travelRange, travelRange), 0f);
	}
	
	// Update is called once per frame
	void Update () {
		
		// The lerp factor depends on frame time, so the center closes about half the remaining gap
		// each second and only slows near the target.
		curPos = Vector3.Lerp(curPos, newPos, 0.5f * Time.deltaTime);
		
		// The wait starts once the center is within 1 unit of the target, and it lasts a random
		// 0.3 to 5 s after the first one-second stay.
		if (Vector3.Distance(newPos, curPos) < 1f) {
			stayTimer -= Time.deltaTime;
			
			if (stayTimer < 0f) {
				newPos = new Vector3(Random.Range(-travelRange, travelRange), Random.Range(-travelRange, travelRange), 0f);
				stayTimer = Random.Range(0.3f, 5f);
				
				int ind = 0;
				foreach (Vector3 offsets in positionsOffsets) {
					// Integer arguments select the int overload of Random.Range, so each offset
					// component is -1 or 0. Offsets stay zero until the first retarget.
					positionsOffsets[ind] = new Vector3(Random.Range(-1, 1), Random.Range(-1, 1), 0f);
					fishSpeed[ind] = Random.Range(0.1f, 0.5f);
					ind++;
				}
				
			}
		}
	
		int i=0;
		foreach (GameObject f in fishGO) {
			Vector3 toPos = positions[i] + positionsOffsets[i] + curPos;
			
			float curDist = Vector3.Distance(f.transform.localPosition, toPos);
		
			// The turn rate in radians per second grows with distance, clamped to 0.5 to 2, so
			// far-off fish swing around faster.
			Vector3 lerpFwV = Vector3.RotateTowards(f.transform.forward, (toPos - f.transform.localPosition), Mathf.Clamp(curDist, 0.5f, 2f) * Time.deltaTime, 0f);
			f.transform.localRotation = Quaternion.LookRotation(lerpFwV, -Vector3.forward);
			
			
			// Speed also scales with distance, clamped to 0.1 to 5: a fish with speed 0.3 that is
			// 10 units away moves 1.5 units per second.
			f.transform.localPosition += f.transform.forward * fishSpeed[i] * Mathf.Clamp(curDist, 0.1f, 5f) * Time.deltaTime;
			
			i++;
		}
	}
}
