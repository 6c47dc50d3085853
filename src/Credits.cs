/*
 * Scrolls five credit groups left at scrollSpeed units per second. Each group jumps back to its
 * own start position once its x drops below bounds.x, so every group loops on its own.
 */
using UnityEngine;

public class Credits : MonoBehaviour {
	
	public Vector2 bounds = new Vector2(0,0);
	public float scrollSpeed = 1.0f;
	
	public Transform noumenonGrp;
	Vector3 noumenonStartPos;
	public Transform soundsGrp;
	Vector3 soundsStartPos;
	public Transform addArtGrp;
	Vector3 addArtStartPos;
	public Transform testersGrp;
	Vector3 testersStartPos;
	public Transform thanksGrp;
	Vector3 thanksStartPos;
	
	/// <summary>
	/// World positions are captured once; a reset returns to these.
	/// </summary>
	void Start () {
		noumenonStartPos = noumenonGrp.position;
		soundsStartPos = soundsGrp.position;
		addArtStartPos = addArtGrp.position;
		testersStartPos = testersGrp.position;
		thanksStartPos = thanksGrp.position;
	}
	
	// Update is called once per frame
	void Update () {
		// At scrollSpeed 1 and 60 frames per second, each group moves about 0.017 units per frame.
		noumenonGrp.position -= new Vector3(scrollSpeed*Time.deltaTime,0,0);
		soundsGrp.position -= new Vector3(scrollSpeed*Time.deltaTime,0,0);
		addArtGrp.position -= new Vector3(scrollSpeed*Time.deltaTime,0,0);
		testersGrp.position -= new Vector3(scrollSpeed*Time.deltaTime,0,0);
		thanksGrp.position -= new Vector3(scrollSpeed*Time.deltaTime,0,0);

		// Only bounds.x is read; bounds.y has no effect here.
		if(noumenonGrp.position.x < bounds.x) { noumenonGrp.position = noumenonStartPos;}
		if(soundsGrp.position.x < bounds.x) { soundsGrp.position = soundsStartPos;}	
		if(addArtGrp.position.x < bounds.x) { addArtGrp.position = addArtStartPos;}
		if(testersGrp.position.x < bounds.x) { testersGrp.position = testersStartPos;}
		if(thanksGrp.position.x < bounds.x) { thanksGrp.position = thanksStartPos;}
	}
}
