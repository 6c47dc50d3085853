/*
 * BeginFade starts a transition; m_FadeCompleted is called when it ends.
 */
using UnityEngine;

public abstract class IScreenTransition : MonoBehaviour
{
    public delegate void DFadeCompleted();
    
    public abstract void BeginFade();
    
    public DFadeCompleted m_FadeCompleted;
}
