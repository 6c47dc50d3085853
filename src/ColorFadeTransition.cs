/*
 * Fades the renderer material's _Color from m_StartColor to m_EndColor over m_TimeToFade seconds
 * after BeginFade, then calls m_FadeCompleted once.
 */
using System;
using UnityEngine;

public class ColorFadeTransition : IScreenTransition
{
    public Vector4 m_StartColor;
    public Vector4 m_EndColor;
    public float m_TimeToFade;
    
    /// <summary>
    /// -1 means idle; 0 means the fade just ended and the callback is due next frame.
    /// </summary>
    float m_CurTime = -1;
    
    public override void BeginFade()
    {
        m_CurTime = m_TimeToFade;
        
    }

    void Update()
    {
        if(m_CurTime > 0)
        {
            // With m_TimeToFade 2 and 0.5 s left, the color is three quarters of the way.
            GetComponent<Renderer>().material.SetVector("_Color",Vector4.Lerp(m_StartColor,m_EndColor,(m_TimeToFade - m_CurTime)/m_TimeToFade));
            m_CurTime = Math.Max(m_CurTime - Time.deltaTime,0);
        }
        else if(m_CurTime == 0)
        {
            m_FadeCompleted();
            m_CurTime = -1;
        }
    }
}
