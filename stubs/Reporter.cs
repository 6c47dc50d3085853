// Stand-in for the in-game log viewer plug-in (Reporter): it collects what Debug logs while it is
// enabled and draws the latest entries, one GUI.Label each, when ReporterGUI asks during OnGUI.
// Plain replacement so the game's scripts run here.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    const float LineHeight = 20f;
    static readonly string[] TypePrefix = { "", "Warning: ", "Error: " };

    List<string> m_Lines = new List<string>();

    void OnEnable() { Debug.Logged += Collect; }
    void OnDisable() { Debug.Logged -= Collect; }

    // type: 0 log, 1 warning, 2 error.
    void Collect(string message, string stackTrace, int type)
    {
        m_Lines.Add(TypePrefix[type] + message);
    }

    /// <summary>Draws as many of the latest entries as fit on the screen, oldest at the top.</summary>
    public void OnGUIDraw()
    {
        int shown = Math.Min(m_Lines.Count, (int)(Screen.height / LineHeight));
        for (int i = 0; i < shown; i++)
        {
            GUI.Label(new Rect(0, i * LineHeight, Screen.width, LineHeight), m_Lines[m_Lines.Count - shown + i]);
        }
    }
}
