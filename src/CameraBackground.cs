/*
 * Fills the camera's background with a material drawn on a quad. The quad is parented one unit in
 * front of the camera on the "Perspective" layer. Start builds the quad, UpdateUVs maps its
 * texture coordinates from pixel size and texture aspect, and Update reruns UpdateUVs when the
 * pixel size changes.
 */
using UnityEngine;

public class CameraBackground : MonoBehaviour {
	public Material mat;
	
	
	Mesh mesh;
	GameObject gradientPlane;
	
	float m_PrevPixHeight;
	float m_PrevPixWidth;
	
	
	void Start () {
		// If this returns early, gradientPlane stays null, which Update relies on to skip work.
		if (!camera || !mat) {
			Debug.LogError("must be assigned to a camera, and must have a material assigned");
			return;
		}
		camera.transparencySortMode = TransparencySortMode.Orthographic;
		mesh = new Mesh();
		mesh.vertices = new Vector3[] {
            new Vector3(-1,  1, 1),
            new Vector3(1,  1, 1),
            new Vector3(-1, -1, 1),
            new Vector3(1, -1, 1)
        };
        // Two triangles, 0-1-2 and 1-3-2, cover the square between the four corners.
        mesh.triangles = new int[] { 0, 1, 2, 1, 3, 2 };
		
		gradientPlane = new GameObject("Gradient Plane", typeof(MeshFilter), typeof(MeshRenderer));
		gradientPlane.GetComponent<MeshFilter>().mesh = mesh;
		UpdateUVs();
		
		gradientPlane.renderer.material = mat;
		gradientPlane.transform.parent = transform;
		gradientPlane.transform.localPosition = new Vector3(0,0,1);
		gradientPlane.layer = LayerMask.NameToLayer("Perspective");
	}
	
	void UpdateUVs() {
		Camera cam = gameObject.GetComponent<Camera>();
		
		// Stored so Update can tell when the pixel size has changed.
		m_PrevPixWidth = cam.pixelWidth;
		m_PrevPixHeight = cam.pixelHeight;

        Texture t = mat.GetTexture("_MainTex");
				
        // Insets of one pixel's fraction in U and in V keep the edges off the texture border.
        float top = 1.0f/cam.pixelWidth;
        float bottom = 1.0f/cam.pixelHeight;
        // Screen aspect times texture height over width keeps texels square; a 1920x1080 screen
        // with a 256x256 texture gives U of about 1.78.
        float right = (cam.pixelWidth / cam.pixelHeight) * ((float)t.height / (float)t.width);
        Vector2[] uvs = new Vector2[4];
        uvs[0] = new Vector2(top, 1.0f-bottom);
        uvs[1] = new Vector2(right - top, 1.0f-bottom);
        uvs[2] = new Vector2(top, bottom);
        uvs[3] = new Vector2(right-top, bottom);
		
        ((MeshFilter)gradientPlane.GetComponent(typeof(MeshFilter))).mesh.uv = uvs;
	}
	
	void Update () {
		Camera cam = gameObject.GetComponent<Camera>();
		// UVs depend on pixel size, so they are rebuilt only when it changes.
		// Nothing to update when Start gave up for want of a camera or material.
		if(gradientPlane && (cam.pixelHeight != m_PrevPixHeight || cam.pixelWidth != m_PrevPixWidth)){
			UpdateUVs();
		}
	}
}
