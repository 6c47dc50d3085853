/*
 * Progress states for a level, plus callbacks for being added to or removed from a grid.
 */
using UnityEngine;

public enum LevelState { Locked, JustUnlocked, Unlocked, JustCompleted, Completed }
interface IGridEntryNotified
{
    void AddedGrid();
    void RemovedGrid();
}
