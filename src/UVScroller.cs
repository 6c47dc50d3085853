/*
 * Animates a _UVScroll vector on the renderer's materials. x and y are positions from scroll speed
 * times elapsed time, either wrapped into 0–1 or swung on a sine between 0.2 and 0.8, and z
 * carries uvScale. Speeds requested through newSpeedU or newSpeedV are eased toward gradually.
 * With disableWhenDone the object switches itself off after one full pass, and disabling resets
 * the time and the vector.
 */
using UnityEngine;

public class UVScroller : MonoBehaviour {
    public float uScroll, vScroll;
    public float uvScale = 1;
    public bool useGlobalTime, useSineTime;
    public int specificMatIndex = -1;
    public bool disableWhenDone = false;

    private float localTime;
    private Vector2 uvScrollTarget = Vector2.zero;
    private Vector4 uvScroll = Vector4.zero;
    // Use this for initialization
    void Start() {
        uvScroll.z = uvScale;
        uvScrollTarget.x = uScroll;
        uvScrollTarget.y = vScroll;
    }

    // Update is called once per frame
    void Update() {
        if (useGlobalTime) {
            localTime = Time.time;
        } else {
            localTime += Time.deltaTime;
        }
        
        if (!Mathf.Approximately(uvScrollTarget.x, uScroll)) {
            // A lerp factor of 0.2 × deltaTime closes about a fifth of the gap per second; e.g.
            // going from 0.1 toward 0.35 at 60 fps moves about 0.00083 in one frame.
            uScroll = Mathf.Lerp(uScroll, uvScrollTarget.x, 0.2f * Time.deltaTime);
        }

        if (!Mathf.Approximately(uvScrollTarget.y, vScroll)) {
            vScroll = Mathf.Lerp(vScroll, uvScrollTarget.y, 0.2f * Time.deltaTime);
        }

        
        if (useSineTime) {
            uvScroll.x = Mathf.Sin(uScroll * localTime) * 0.3f + 0.5f;
            uvScroll.y = Mathf.Sin(vScroll * localTime) * 0.3f + 0.5f;
        } else {
            uvScroll.x = Mathf.Repeat(uScroll * localTime, 1);
            uvScroll.y = Mathf.Repeat(vScroll * localTime, 1);
        }
        uvScroll.z = uvScale;
        // The first material is written here unless another one is selected.
        if (specificMatIndex <= 0) transform.renderer.material.SetVector("_UVScroll", uvScroll);

        int i = 0;
        foreach (Material mat in transform.renderer.materials) {
            // With an in-range specific index, only that slot is written, and only if it has the
            // property; otherwise every material with _UVScroll is written.
            if (specificMatIndex != -1 && specificMatIndex < transform.renderer.materials.Length) {
                if (mat.HasProperty("_UVScroll") && specificMatIndex == i) {
                    mat.SetVector("_UVScroll", uvScroll);
                }
                i++;
            } else {
                if (mat.HasProperty("_UVScroll")) {
                    mat.SetVector("_UVScroll", uvScroll);
                }
            }
        }
        if (disableWhenDone) {
            // A full pass is reached once speed times time reaches 1, e.g. uScroll 0.5 after 2
            // seconds.
            if (uScroll * localTime >= 1 || vScroll * localTime >= 1) {
                gameObject.SetActive(false);
            }
        }
    }

    void OnDisable() {
        localTime = 0;
        uvScroll = Vector4.zero;
        transform.renderer.material.SetVector("_UVScroll", uvScroll);
    }

    public void newSpeedU(float newScrollSpeed) {
        uvScrollTarget.x = newScrollSpeed;
    }

    public void newSpeedV(float newScrollSpeed) {
        uvScrollTarget.y = newScrollSpeed;
    }
}
