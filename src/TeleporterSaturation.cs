/*
 * Eases the target mesh's material values _Sat and _Val toward goals set by Close (saturation 0,
 * value 1.5) or Open (both 1). Each frame covers a changeSpeed × deltaTime fraction of the
 * remaining gap.
 */
using UnityEngine;

public class TeleporterSaturation : MonoBehaviour {

    public float changeSpeed = 1f;
    public GameObject targetMesh;
    private float saturation = 1, value = 1, curValue, curSaturation, curWeight = 1;

    Material teleporterMat;
	// Use this for initialization
	void Start () {
        teleporterMat = targetMesh.renderer.material;
        curSaturation = saturation;
        curValue = value;
	}
	
	// Update is called once per frame
	void Update () {
        // This test holds for any value, so the material is written every frame.
        if (curSaturation < 1 || curSaturation > 0) {
            curSaturation = Mathf.Lerp(curSaturation, saturation, changeSpeed * Time.deltaTime);
            curValue = Mathf.Lerp(curValue, value, changeSpeed * Time.deltaTime);
            teleporterMat.SetFloat("_Sat", curSaturation);
            teleporterMat.SetFloat("_Val", curValue);
        }
	}

    public void Close() {
        saturation = 0;
        value = 1.5f;
        curWeight = 2;
    }

    public void Open() {
        saturation = 1;
        value = 1;
        curWeight = 1;
    }
}
