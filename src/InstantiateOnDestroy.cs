using UnityEngine;

public class InstantiateOnDestroy : MonoBehaviour {
	
	public GameObject prefab;
	
	private bool isQuitting;

	// Use this for initialization
	void Start () {
		print(gameObject.name+" has InstantiateOnDestroy script");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Unity calls OnApplicationQuit before OnDestroy at shutdown; the flag stops spawning objects
	/// while quitting.
	/// </summary>
	void OnApplicationQuit() {
		isQuitting = true;
	}
	
	void OnDestroy() {
		
		if (prefab != null && !isQuitting) {
			GameObject go = Instantiate(prefab, transform.position, transform.rotation) as GameObject;
		}
	}
}
