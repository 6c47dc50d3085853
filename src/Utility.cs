/*
 * Stateless helpers for Unity transform trees: reparenting that keeps local values, pushing an
 * animator trigger or bool through a subtree, searches for a named child or a component downward
 * or upward, a swap, and per-axis Vector3 rounding.
 */
using UnityEngine;

public static class Utility
{
    /// <summary>
    /// Local values are restored after the parent change, so the child keeps its offset within the
    /// new parent, not its world pose.
    /// </summary>
    public static void ReparentNoFuck(Transform a_Child, Transform a_Parent)
    {
        var prevPos = a_Child.localPosition;
        var prevRot = a_Child.localRotation;
        var prevScale = a_Child.localScale;
        a_Child.parent = a_Parent;
        a_Child.localScale = prevScale;
        a_Child.localRotation = prevRot;
        a_Child.localPosition = prevPos;
    }

    public static void RecurseTrigger(string a_Key, Transform a_Current)
    {
        var anim = a_Current.gameObject.GetComponent<Animator>();
        if (anim != null)
        {
            // Warnings are switched off so animators without this parameter stay quiet.
            anim.logWarnings = false;
            anim.SetTrigger(a_Key);
        }

        for (int i = 0; i < a_Current.childCount; ++i) {
            RecurseTrigger(a_Key, a_Current.GetChild(i));
        }
    }

    public static void RecurseApplyBool(bool a_Value, string a_Key, Transform a_Current)
    {
        var anim = a_Current.gameObject.GetComponent<Animator>();
        if (anim != null)
        {
            anim.logWarnings = false;
            anim.SetBool(a_Key, a_Value);
        }
        
        for (int i = 0; i < a_Current.childCount; ++i) {
            RecurseApplyBool(a_Value, a_Key, a_Current.GetChild(i));
        }
    }

    public static Transform RecurseFind(string a_Name, Transform a_Cur)
    {
        // FindChild looks only at direct children, so each level checks its own children before
        // descending; the first match in child order wins, and null means no match anywhere below.
        var result = a_Cur.FindChild(a_Name);
        if (result != null)
        {
            return result;
        }

        for (int i = 0; i < a_Cur.childCount; ++i) {
            result = RecurseFind(a_Name, a_Cur.GetChild(i));
            if (result != null) {
                return result;
            }
        }

        return null;
    }

    public static T FindChildWithScript<T>(Transform a_Cur) where T : Component
    {
        var t = a_Cur.GetComponent<T>();
        // The loop body is empty: the condition stops once t is set, and the step searches child i
        // recursively, so the node itself is checked first, then each subtree in order.
        for (int i = 0; i < a_Cur.childCount && t == null; t = FindChildWithScript<T>(a_Cur.GetChild(i)), ++i) {}
        return t;
    }

    public static Transform FindParentWithScript<T>(Transform a_Cur) where T : Component
    {
        // Walks up through parents starting with the node itself, and returns null once past the
        // root.
        if (a_Cur == null)
        {
            return null;
        }
        if (a_Cur.gameObject.GetComponent<T>() == null)
        {
            return FindParentWithScript<T>(a_Cur.parent);
        }

        return a_Cur;
    }

    public static void Swap<T>(ref T lhs, ref T rhs) {
        T temp = lhs;
        lhs = rhs;
        rhs = temp;
    }

    public static Vector3 Floor(this Vector3 a_Vec) { return new Vector3(Mathf.Floor(a_Vec.x), Mathf.Floor(a_Vec.y), Mathf.Floor(a_Vec.z)); }
    public static Vector3 Round(this Vector3 a_Vec) { return new Vector3(Mathf.Round(a_Vec.x), Mathf.Round(a_Vec.y), Mathf.Round(a_Vec.z)); }
    public static Vector3 Abs(this Vector3 a_Vec) { return new Vector3(Mathf.Abs(a_Vec.x), Mathf.Abs(a_Vec.y), Mathf.Abs(a_Vec.z)); }
}
