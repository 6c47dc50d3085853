/*
 * Draws an editor-only filled cube at the object's position, yellow at all times plus red while
 * selected; the red cube is 0.1 larger on each axis, so it encloses the yellow one.
 */
using UnityEngine;
 
public class DrawGizmo : MonoBehaviour {
 
    public Vector3 boxSize = Vector3.one;
    public Color unselectedColor = Color.yellow;
     
    public Color selectedColor = Color.red;
     
    private Vector3 selectionpadding = new Vector3(0.1f, 0.1f, 0.1f);

     
    void OnDrawGizmos(){
        Gizmos.color = unselectedColor;
        Gizmos.DrawCube(transform.position, boxSize);
    }
     
 
    void OnDrawGizmosSelected(){
        Gizmos.color = selectedColor;
        Gizmos.DrawCube(transform.position, boxSize + selectionpadding);
    }
}
