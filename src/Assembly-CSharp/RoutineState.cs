/// <summary>
/// File holding RoutineState in
/// Behaviour trees
/// </summary>
using UnityEngine;

public enum RoutineState
{
    Sucess,
    Failed,
    Running,
    None
}
