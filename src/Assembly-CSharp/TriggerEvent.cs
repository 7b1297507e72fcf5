/*
 * Marks whether a trigger event is an enter or an exit.
 */
using UnityEngine;

public enum TriggerEvent
{
    Enter,
    Exit
}
