/*
 * Calls DoIt on a click released over the collider or, when m_OnMouseDownOrDrag is false, each
 * frame it's hovered with the left button held.
 */
using UnityEngine;

public class CuriosGeorgeAchievement : MonoBehaviour
{
    public bool m_OnMouseDownOrDrag = true;
    public int m_ID = -1;

    public void OnMouseUpAsButton() // On Mouse Down
    {
        if(m_OnMouseDownOrDrag == true)
            DoIt();
    }

    void OnMouseOver() // On Mouse Drag
    {
        if(m_OnMouseDownOrDrag == false && Input.GetMouseButton(0))
            DoIt();
    }

    void DoIt()
    {
    }
}
