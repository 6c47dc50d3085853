/*
 * Maps an eye joint's local position and scale onto the head material's _UVmatrix, packed into a
 * colour as u offset, v offset, u scale and v scale. Start picks the material slot, and Update
 * writes the value to that slot each frame.
 */
using UnityEngine;

public class SnakeEyeUVcontrol : MonoBehaviour {
    public Transform rightEyeJoint;
    public Transform headMsh;
    public string materialName = "SnakeEyeMat";

    private float uscale = 1, vscale = 1, voffset, uoffset;
    private int index;

	// Use this for initialization
	void Start () {
        // Renderer.materials returns instanced copies whose names carry this suffix, so the match
        // below needs it; if nothing matches, index stays 0.
        materialName = materialName + " (Instance)";
        if (rightEyeJoint == null) {
            Debug.Log("eye joint not found");
        }
        if (headMsh == null) {
            Debug.Log("headMsh  not found");
            return;
        }
        for (int i = 0; i < headMsh.renderer.materials.Length; i++) {
            if (headMsh.renderer.materials[i].name == materialName) {
                index = i;
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (rightEyeJoint != null && headMsh != null) {
            uoffset = rightEyeJoint.localPosition.x * -2.6f;
            voffset = rightEyeJoint.localPosition.y * -2.6f;

            vscale = rightEyeJoint.localScale.y;
            uscale = rightEyeJoint.localScale.x;

            var uvMatrix = new Color(uoffset, voffset, uscale, vscale);
            headMsh.renderer.materials[index].SetColor("_UVmatrix", uvMatrix);
        }	
	}
}
