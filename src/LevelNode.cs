/*
 * Shows one level on the level-select grid: it reads the level's saved LevelState, hides itself
 * when its scene can't be loaded or it needs the full version, and builds its visuals from the
 * state. DoUnlocks can make a default node Unlocked, and a JustCompleted node marks its orthogonal
 * neighbours in the parent LevelGrid as JustUnlocked. ApplyGraphics instantiates the prefab for
 * the state under the node, keeps that prefab's body transform in numParent, and has ApplyNumber
 * build the digit mesh there. A JustUnlocked node waits a staggered delay taken from the grid,
 * then Update adds the unlock prefab and saves Unlocked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelNode : MonoBehaviour
{
    public string m_Level = "Unassigned";
    /// <summary>
    /// Working copy of the state; only writes through CurrentLevelState are saved, so direct
    /// assignments in DoUnlocks last until the scene reloads.
    /// </summary>
    private LevelState m_State;
    public bool m_FullOnly = true;
    public string m_Number;
    public GameObject m_Unlocked;
    public GameObject m_Locked;
    public GameObject m_Completed;
    public GameObject m_JustCompleted;
    public GameObject m_JustUnlocked;
    public GameObject m_NumberGO;
    public bool m_DefaultUnlocked;
    public bool m_SpecialUnlock;

    /// <summary>
    /// Seconds left before the unlock prefab appears; any positive value means an unlock is
    /// pending.
    /// </summary>
    private float m_UnlockOffset;
    /// <summary>
    /// Parent for the digit mesh, set from the freshly spawned prefab just before every ApplyNumber
    /// call.
    /// </summary>
    private Transform numParent;

    public string Level
    {
        get { return m_Level; }
    }

    public LevelState CurrentLevelState
    {
        get
        {
            return m_State;
        }
        set
        {
            m_State = value;
            // Every assignment through this property is written to the save immediately.
            SaveStateManager.Instance().SetState(m_Level, value);
        }
    }

    void Start()
    {
        m_State = SaveStateManager.Instance().GetState(m_Level);

        // Inactive nodes are skipped by DoUnlocks, ApplyGraphics and ApplyNumber through their
        // activeSelf checks.
        if (!Application.CanStreamedLevelBeLoaded(m_Level) || (m_FullOnly && !SaveStateManager.Instance().IsFull) )
        {
            gameObject.SetActive(false);
        }
    }


    // Update is called once per frame
	void Update ()
    {
        if ( m_UnlockOffset > 0)
        {
            m_UnlockOffset -= Time.deltaTime;

            // Fires once, on the frame the countdown crosses zero; with 0.3 s left at 60 fps that
            // is about 18 frames later.
            if ( m_UnlockOffset <= 0 )
            {
                GameObject go = null;
                go = Instantiate(m_JustUnlocked) as GameObject;
                // numParent has to be set before ApplyNumber, which parents the digit mesh to it.
                numParent = go.transform.Find("levelnode_root/levelnode_body");
                CurrentLevelState = LevelState.Unlocked;
                ApplyNumber(false);
                go.transform.parent = transform;
                go.transform.localPosition = Vector3.zero;
            }
        }
	}

    public void DoUnlocks()
    {
        if (!gameObject.activeSelf) return;

        if (m_SpecialUnlock)
        {
            // Special-unlock nodes reload their saved state here instead of keeping the value read
            // in Start, because neighbour unlocking never touches them.
            m_State = SaveStateManager.Instance().GetState(m_Level);
        }

        if (m_State == LevelState.Locked && m_DefaultUnlocked)
        {
            m_State = LevelState.Unlocked;
        }

        // ApplyGraphics saves a JustCompleted node as Completed, so this check only sees
        // JustCompleted if DoUnlocks runs on the node first.
        if( m_State == LevelState.JustCompleted)
        {
            //Unlock neighbours
            Point2DI[] toFind = new Point2DI[]
            {
                new Point2DI(1, 0),
                new Point2DI(0, -1),
                new Point2DI(-1, 0),
                new Point2DI(0, 1),
            };

            LevelGrid parent = transform.parent.GetComponent<LevelGrid>();
            foreach (var p in toFind)
            {
                // The node's local position plus the offset is used as a grid coordinate, so node
                // local positions must sit on whole grid cells.
                var other = parent.GetCell(new Point2DI(transform.localPosition + p));
                if (other != null)
                {
                    LevelNode node = other.GetComponent<LevelNode>();
                    // The comparison uses enum order, so only states below Unlocked are raised;
                    // special-unlock nodes are never opened by neighbours.
                    if (node && !node.m_SpecialUnlock && node.CurrentLevelState < LevelState.Unlocked)
                    {
                        node.CurrentLevelState = LevelState.JustUnlocked;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Builds one quad per character of m_Number, laid side by side w*2 apart and centred on the
    /// origin, with UVs picked from a 16-row digit atlas.
    /// </summary>
    void ApplyNumber(bool a_Completed)
    {
        if (!gameObject.activeSelf) return;

        Mesh m = new Mesh();

        float w = 0.5f;
        float off = w / 4.0f;

        // Since w*4 is 2, numOff is (n-1)/2 + 1; for "12" it is 1.5, the first quad starts at x
        // -2..-1, and after the shifts the two quads cover -1..0 and 0..1.
        float numOff = (m_Number.Length - 1) / (w * 4.0f) + w * 2.0f;

        var vertices = new List<Vector3>(new Vector3[]
        {
            new Vector3(-w - numOff,  1, -0.2f),
            new Vector3( w - numOff,  1, -0.2f),
            new Vector3(-w - numOff, -1, -0.2f),
            new Vector3( w - numOff, -1, -0.2f)
        });



        // Completed numbers use the atlas column centred at 0.75, the others the one at 0.25, each
        // 0.25 wide (xOff ± off).
        float xOff = a_Completed ? 0.75f : 0.25f;

        Vector2[] startSetUV = new Vector2[]
        {
            new Vector3(xOff - off, 1),
            new Vector3(xOff + off, 1),
            new Vector3(xOff - off, 0.9375f),
            new Vector3(xOff + off, 0.9375f)
        };

        var uvs = new List<Vector2>(startSetUV);

        // Indices start at -4..-1 so the first +4 in the loop moves them onto vertices 0..3.
        var triangles = new List<int>(new int[]
        {
            -4,  -3,  -2,
            -3,  -1,  -2
        });

        for (int i = 0; i < m_Number.Length; ++i)
        {
            // Each new quad copies the previous one after it has already been shifted, so the
            // shift below places it one step further right and +4 moves its indices onto its own
            // vertices.
            if (i * 4 == vertices.Count)
            {
                uvs.AddRange(startSetUV);

                vertices.AddRange(vertices.GetRange(vertices.Count - 4, 4));

                triangles.AddRange(triangles.GetRange(triangles.Count - 6, 6));
            }

            for (int j = 0; j < 4; ++j)
            {
                Vector3 v = vertices[i * 4 + j];
                v.x += w * 2;
                vertices[i * 4 + j] = v;

                var uv = uvs[i * 4 + j];
                // Each digit moves one 1/16 row down the atlas, and '*' uses row 10; for '3' the V
                // range becomes 0.8125..0.75.
                float shift = (1.0f / 16.0f) * (m_Number[i] == '*' ? 10 : (int)Char.GetNumericValue(m_Number[i]));
                uv.y -= shift;
                uvs[i * 4 + j] = uv;
            }

            for (int j = 0; j < 6; ++j )
            {
                triangles[i * 6 + j] += 4;
            }
        }

        m.vertices = vertices.ToArray();
        m.uv = uvs.ToArray();
        m.triangles = triangles.ToArray();


        GameObject go = Instantiate(m_NumberGO) as GameObject;
        go.GetComponent<MeshFilter>().mesh = m;
        go.transform.parent = numParent;
        go.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Chooses the prefab for the current state; Locked gets no number, and JustUnlocked gets no
    /// prefab yet because Update adds it when the delay ends.
    /// </summary>
    public void ApplyGraphics()
    {
        if (!gameObject.activeSelf) return;
        
        GameObject lockGo = null;
        if (m_State == LevelState.Unlocked)
        {
            lockGo = Instantiate(m_Unlocked) as GameObject;
            numParent = lockGo.transform.Find("levelnode_root/levelnode_body");
            ApplyNumber(false);
        }
        else if(m_State == LevelState.Locked)
        {
            lockGo = Instantiate(m_Locked) as GameObject;
            numParent = lockGo.transform.Find("levelnode_root/levelnode_body");
        }
        else if (m_State == LevelState.JustUnlocked)
        {
            LevelGrid grid = transform.parent.GetComponent<LevelGrid>();
            // Each JustUnlocked node takes the grid's running delay and pushes it on, so with 0.5
            // and an increase of 0.25 successive nodes appear at 0.5 s, 0.75 s, 1.0 s.
            m_UnlockOffset = grid.m_UnlockOffset;
            grid.m_UnlockOffset += grid.m_UnlockOffsetIncrease;

            if (m_SpecialUnlock && m_State == LevelState.JustUnlocked)
            {
                GameObject cam = GameObject.Find("Main Camera");
                LevelSelectorCamera levelCam = cam.GetComponent<LevelSelectorCamera>();

                levelCam.m_TargetLookAt = gameObject;
            }
        }
        else if (m_State == LevelState.JustCompleted)
        {
            lockGo = Instantiate(m_JustCompleted) as GameObject;
            numParent = lockGo.transform.Find("levelnode_root/levelnode_body");
            // Saved as Completed right away, so the just-completed prefab is only shown on the
            // first visit after completion.
            CurrentLevelState = LevelState.Completed;
            ApplyNumber(true);
        }
        else if( m_Completed != null)
        {
            lockGo = Instantiate(m_Completed) as GameObject;
            numParent = lockGo.transform.Find("levelnode_root/levelnode_body");
            ApplyNumber(true);
        }

        if (lockGo != null)
        {
            lockGo.transform.parent = transform;
            lockGo.transform.localPosition = Vector3.zero;
        }
    }
}
