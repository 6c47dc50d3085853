/*
 * Goal met when every active WormPartGoalSlot on this object or below it reports complete; having
 * no slots counts as met.
 */
using UnityEngine;

public class FillAllWormHolesGoal : MonoBehaviour, IGoal
{
    public bool Completed()
    {
        var slots = transform.GetComponentsInChildren<WormPartGoalSlot>();
        foreach (var slot in slots)
        {
            if (!slot.IsComplete())
                return false;
        }
        return true;
    }     
}
