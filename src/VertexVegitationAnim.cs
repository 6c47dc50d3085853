/*
 * Sways a mesh's vertices each frame, weighted by vertex colour alpha. With useMeshCombiner it
 * first merges the child meshes into one combined object per material, hides the originals, and
 * animates only the last combined mesh built; otherwise it animates this object's own mesh. Update
 * offsets each vertex from its cached rest position by two cosine waves.
 */
using UnityEngine;
using System.Collections.Generic;

public class VertexVegitationAnim : MonoBehaviour {
    public bool paintWhite;
    public bool useMeshCombiner = true;
    public float speed = 10, amplitude = 1, scale = 10;
    public float speed2 = 2, amplitude2 = 5, scale2 = 0.1f;

    private Mesh msh;
    private Vector3[] vertices, verticesOrg;
    private Color32[] colors;
    private Vector3 vertPos = Vector3.zero;
    private GameObject meshGo;
	// Use this for initialization
	void Start () {
        if (useMeshCombiner) {
            Matrix4x4 myTransform = transform.worldToLocalMatrix;
            // Holds one list of CombineInstances per distinct shared material across the child
            // renderers; a material already present is not added again.
            Dictionary<Material, List<CombineInstance>> combines = new Dictionary<Material, List<CombineInstance>>();

            MeshRenderer[] filters = GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer filter in filters) {
                foreach (Material material in filter.sharedMaterials) {
                    if (material != null && !combines.ContainsKey(material)) {
                        combines.Add(material, new List<CombineInstance>());
                    }
                }
            }

            MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
            foreach (MeshFilter filter in meshFilters) {
                if (filter.sharedMesh == null)
                    continue;

                CombineInstance ci = new CombineInstance();
                ci.mesh = filter.sharedMesh;

                // Capture the "relative transform" and store it into the CombineInstance.
                ci.transform = myTransform * filter.transform.localToWorldMatrix;

                // Put this CombineInstance in with others that share the same Material
                combines[filter.renderer.sharedMaterial].Add(ci);

                // Deactivate the original Mesh (not the same as Destroy!)
                filter.renderer.enabled = false;
            }


            // A separate child object is built for each material; meshGo ends up as the last one
            // enumerated, and only that mesh is animated.
            int i = 0;
            foreach (Material material in combines.Keys) {

                meshGo = new GameObject("Combined mesh");
                meshGo.transform.parent = transform;
                meshGo.transform.localPosition = Vector3.zero;
                meshGo.transform.localRotation = Quaternion.identity;
                meshGo.transform.localScale = Vector3.one;

                MeshFilter meshFilter = meshGo.AddComponent<MeshFilter>();
                meshFilter.mesh.CombineMeshes(combines[material].ToArray(), true, true);

                // Attach a MeshRenderer to this Game Object non-destructively
                MeshRenderer r = meshGo.AddComponent<MeshRenderer>();

                // Set the Material on the MeshRenderer
                r.material = material;
            }
            msh = meshGo.GetComponent<MeshFilter>().mesh;
        } else {
            msh = GetComponent<MeshFilter>().mesh;
        }

        if (paintWhite) {
            int i = 0;
            Color32 tempCol = new Color32(255, 255, 255, 255);
            // The fresh array gives one colour per vertex; after the fill every alpha is 255, so
            // every vertex moves at full weight.
            msh.colors32 = new Color32[msh.vertices.Length];
            colors = msh.colors32;
            for (; i < msh.colors32.Length; i++) {
                colors[i] = tempCol;
            }
            msh.colors32 = colors;
        } else {
            colors = msh.colors32;
        }
        
        vertices = msh.vertices;
        // Mesh.vertices returns a copy on each read, so verticesOrg stays the rest pose while
        // vertices is rewritten each frame.
        verticesOrg = msh.vertices;

	}
	
	// Update is called once per frame
    void Update() {
        int i = 0, b = 0;
        for (; i < vertices.Length; i++) {
            // Alpha 0 vertices, and all of a mesh without colours, stay fixed; partial alpha scales
            // the motion, e.g. 128 gives about half.
            if (i < colors.Length && colors[i].a != 0) {
                float weight = colors[i].a / 255f;
                // The x + y of the rest position sets the wave phase, so vertices on the same
                // diagonal sway together.
                float vertVal = verticesOrg[i].x + verticesOrg[i].y;
                vertPos.x = CosWave(scale, speed, amplitude, vertVal);
                // The second wave only pushes upward, because negative values clamp to 0; e.g.
                // amplitude2 of 5 gives 0 to 5.
                vertPos.y = Mathf.Clamp(CosWave(scale2, speed2, amplitude2, vertVal), 0, 100);
                vertices[i] = verticesOrg[i] + (vertPos * weight);
            }
        }
        msh.vertices = vertices;
    }

    float CosWave(float scaleIn, float speedIn, float ampIn, float vertPosOffsetIn) {
        // The phase is offset times scale, minus time, all times speed; e.g. scale 10, speed 10
        // and offset 0.1 at time 0 give a cosine argument of 10.
        var timer = (-Time.time + vertPosOffsetIn * scaleIn) * speedIn;
        var waveHeight = Mathf.Cos(timer) * ampIn;
        return waveHeight;
    }
}
