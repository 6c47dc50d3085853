/*
 * Each frame rescans every Transform and prints the name of any with a NaN in position, rotation
 * or scale.
 */
using UnityEngine;

public class FindBrokenTransforms : MonoBehaviour {
	
	private Transform[] allTransforms;
	// Use this for initialization
	void Start () {
		allTransforms = FindObjectsOfType<Transform>();
		print("Found " + allTransforms.Length + " Transforms");
	}
	
	// Update is called once per frame
	void Update () {
		// Rescanning each frame includes objects created after Start.
		allTransforms = FindObjectsOfType<Transform>();
		foreach (var t in allTransforms) {
			if (float.IsNaN (t.position.x) || float.IsNaN (t.position.y) || float.IsNaN (t.position.z)) {
				print (t.name);
			}
			// Only the quaternion's x, y and z are tested here.
			if (float.IsNaN (t.rotation.x) || float.IsNaN (t.rotation.y) || float.IsNaN (t.rotation.z)) {
				print (t.name);
			}
			if (float.IsNaN (t.localScale.x) || float.IsNaN (t.localScale.y) || float.IsNaN (t.localScale.z)) {
				print (t.name);
			}
		}
	}
}
