/*
 * Draws editor boxes for the collider bounds (yellow) and for the logical grid from the origin to
 * m_Width by m_Height (blue). The sizes are refreshed only while selected, so the wire boxes show
 * the values from the last selection.
 */
using UnityEngine;
 
public class GridLogicGizmo : MonoBehaviour {
	
	private float gridLogicWidth;
	private float gridLogicHeight;
	private Vector3 gridLogicSize = Vector3.zero;
	private Vector3 gridLogicCenter = Vector3.zero;
	private Vector3 gridLogicGameSize = Vector3.zero;
	
	void Start()
	{
		// Layer 2 is Unity's built-in Ignore Raycast layer.
		gameObject.layer = 2;
	}
   
 	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(gridLogicCenter, gridLogicSize);

		Gizmos.color = Color.blue;
		Gizmos.DrawWireCube(gridLogicGameSize * .5f, gridLogicGameSize);
	}
     
 
    void OnDrawGizmosSelected()
	{
		GridLogic g = GetComponent<GridLogic>();

		gridLogicSize = collider.bounds.extents * 2;
		gridLogicCenter = collider.bounds.center;
		
		gridLogicWidth = g.m_Width;
		gridLogicHeight = g.m_Height;
		
		gridLogicGameSize = new Vector3(gridLogicWidth, gridLogicHeight, 1);
		
		Gizmos.color = new Color(1,1,0,.1f);
		Gizmos.DrawCube(gridLogicCenter, gridLogicSize);

		Gizmos.color = new Color(0,0,1,.1f);
		Gizmos.DrawCube(gridLogicGameSize * .5f, gridLogicGameSize);
	}
}
