/*
 * Once at start, replaces each enabled axis of the local rotation with a random Euler angle from
 * that axis's min/max range, and keeps the current angle on every other axis.
 */
using UnityEngine;

public class RandomStartRotation : MonoBehaviour {

    public bool x = false, y = false, z = false;
    public float minX, maxX, minY, maxY, minZ, maxZ;

    private float xVal, yVal, zVal;

	void Start () {
        if (x) {
            xVal = Random.Range(minX, maxX);
        } else {
            xVal = transform.localRotation.eulerAngles.x;
        }

        if (y) {
            yVal = Random.Range(minY, maxY);
        } else {
            yVal = transform.localRotation.eulerAngles.y;
        }

        if (z) {
            zVal = Random.Range(minZ, maxZ);
        } else {
            zVal = transform.localRotation.eulerAngles.z;
        }

        transform.localRotation = Quaternion.Euler(xVal, yVal, zVal);
	}
	
	void Update () {
	
	}
}
