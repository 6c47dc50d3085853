/*
 * Each frame, sends goalCellMaterial the position of pos shifted by half a unit, plus a 2x2
 * rotation packed as cos, -sin, sin, cos, whose angle grows with time.
 */
using UnityEngine;

public class WorldSpaceUVOffsetter : MonoBehaviour {

	public float rotationSpeed = 1.0f;
	private Vector4 rotationMatrix;

	public Transform pos;


	public Material goalCellMaterial;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		Vector3 tmp = pos.position;
		tmp.x -= 0.5f;
		tmp.y -= 0.5f;
  
		// Wraps the angle into 0 to 2π. For example, a speed of 1 at 7 seconds gives about 0.72
		// rad.
		float theta = Mathf.Repeat(rotationSpeed * Time.time, 2.0f * Mathf.PI);
		float sintheta = Mathf.Sin(theta);
		float costheta = Mathf.Cos(theta);
		rotationMatrix.x = costheta;
		rotationMatrix.y = -sintheta;
		rotationMatrix.z = sintheta;
		rotationMatrix.w = costheta;

		if(goalCellMaterial!=null){
			goalCellMaterial.SetVector("_Offset", new Vector4(tmp.x, tmp.y, 0.0f, 0.0f));
			goalCellMaterial.SetVector("_Rotation", rotationMatrix);
		}
	}
}
