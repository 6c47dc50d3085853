/*
 * Goal met once no active Food remains on this object or below it.
 */
using UnityEngine;

public class TakeAllFoodGoal : MonoBehaviour, IGoal
{
    public bool Completed()
    {
        return transform.GetComponentsInChildren<Food>().Length == 0;     
    }    
}
