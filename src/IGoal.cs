/*
 * Contract for an objective that reports whether it is completed.
 */
using UnityEngine;

interface IGoal {
    bool Completed();
}
