using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Data only: the listed platform names and a fold-into-parent flag. It has no behaviour of its
/// own.
/// </summary>
public class PlatformFoldGameObject : MonoBehaviour
{
    public List<string> m_Platforms = new List<string>();

    //Whether we just get folded into our parent.
    public bool m_FoldIntoParent = true;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
