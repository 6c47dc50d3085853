/*
 * Spawns prefabToSpawn one unit toward negative Z from this object on each mouse click. When
 * useTimeDelay is set, it also spawns repeatedly, starting after a one-second warm-up, at random
 * intervals drawn from timeDelaySpan.
 */
using UnityEngine;

public class FXInstatiateOnClick : MonoBehaviour {

	public GameObject prefabToSpawn;
	public bool useTimeDelay;
	public Vector2 timeDelaySpan = new Vector2(1,2);
	
	private float timer;
	
	private float startTimer;
	
	// Use this for initialization
	void Start ()
	{
		 timer = Random.Range (timeDelaySpan.x, timeDelaySpan.y);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// startTimer only grows until it reaches 1 second, and the countdown starts after that.
		// Each expiry spawns and draws a new delay between timeDelaySpan.x and .y, for example 1
		// to 2 seconds.
		if(useTimeDelay && startTimer >= 1.0f)
		{
			if(timer <= 0)
			{
				  GameObject spawned = Instantiate(prefabToSpawn, transform.position - Vector3.forward, Quaternion.identity) as GameObject;
				  timer = Random.Range (timeDelaySpan.x, timeDelaySpan.y);
			}
			timer -= Time.deltaTime;
		} 
		else if (useTimeDelay)
		{
			startTimer += Time.deltaTime;
		}
	}
	
	void OnMouseDown()
	{
	   	GameObject spawned = Instantiate(prefabToSpawn, transform.position - Vector3.forward, Quaternion.identity) as GameObject;
	}
}
