/*
 * Serializable day phases: Day, Evning and Night, with Invalid as a no-phase value.
 */
using UnityEngine;

[System.Serializable]
public enum TimeOfDay { Day, Evning, Night,Invalid }
