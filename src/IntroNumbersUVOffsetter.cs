using UnityEngine;

public class IntroNumbersUVOffsetter : MonoBehaviour {

	public Vector2 uvTiling = new Vector2(1f, 1f);
	public Vector2 uvOffset = new Vector2(0f, 0f);

	// Use this for initialization
	void Start () {
	
		// Accessing renderer.material makes a per-object material copy, so tiling here affects
		// only this object.
		renderer.material.SetTextureScale("_MainTex", uvTiling);
		renderer.material.SetTextureOffset("_MainTex", uvOffset);
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
