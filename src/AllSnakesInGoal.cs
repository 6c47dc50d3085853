/*
 * Goal flag that stays false until Complete is called, then reports true.
 */
using UnityEngine;

public class AllSnakesInGoal : MonoBehaviour, IGoal
{
    bool m_Completed;

    public void Complete()
    {
        m_Completed = true;
    }

    public bool Completed()
    {
        return m_Completed;
    }
}
