/*
 * Keeps the title logo above the camera centre and scaled to the view width. Start finds the
 * bounds and logo objects, and Start and Update both recompute the placement from the orthographic
 * size, so aspect changes are followed. Quitting the application saves state.
 */
using UnityEngine;

public class TitleScreenCamera : CameraMovementBase {
	
	/// <summary>
	/// The logo.
	/// </summary>
	public GameObject logo;

	//
	// Test code with the logo aligned to the top
	//

	Camera cam;

	float h;
	float w;

	BoxCollider bl;

	float logow;

	public float m_FromTop = .3f;
	public float m_Scale = .9f;

	float s;

	void Start ()
	{
		m_Grid = GameObject.Find("Bounds");
		this.Clip();

		if(logo == null)
		{
			logo = GameObject.Find("Logo");
		}

		cam = GetComponent<Camera>();
		h = cam.orthographicSize;
		w = cam.orthographicSize * cam.aspect * 2;
		bl = logo.GetComponent<BoxCollider>();
		logow = bl.size.x;
		// orthographicSize is the half-height, so with size 5 and m_FromTop 0.3 the logo sits 1.5
		// units above centre.
		logo.transform.position = new Vector3(transform.position.x, transform.position.y + (h * m_FromTop), 0);
		// A 10-unit-wide view with an 8-unit logo collider and m_Scale 0.9 gives 1.125, which is
		// clamped to 1.
		s = Mathf.Clamp(w / logow * m_Scale, 0.25f, 1f);
		logo.transform.localScale = new Vector3(s, s, 1);
	}

	void OnApplicationQuit()
	{
		SaveStateManager.Instance().Save();
	}

	// Update is called once per frame
	void Update () {
		h = cam.orthographicSize;
		w = cam.orthographicSize * cam.aspect * 2;
		logow = bl.size.x;
		logo.transform.position = new Vector3(transform.position.x, transform.position.y + (h * m_FromTop), 0);
		s = Mathf.Clamp(w / logow * m_Scale, 0.25f, 1f);
		logo.transform.localScale = new Vector3(s, s, 1);
	}

}
