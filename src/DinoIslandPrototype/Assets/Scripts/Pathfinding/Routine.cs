/*
 * Base lifecycle for step-by-step tasks: state starts Running, Update calls OnUpdate only while
 * Running and returns false once a subclass has called Succeed or Fail, and Reset puts it back to
 * Running.
 */
using UnityEngine;

[System.Serializable]
public class Routine
{
    protected RoutineState state;

    public Routine()
    {
        state = RoutineState.Running;
    }

    public virtual void Start()
    {

    }

    public virtual void Reset()
    {       
        state = RoutineState.Running;  
    }

    public virtual bool Update()
    {
        if (!IsRunning())
        {
            return false;
        }

        // Subclasses override OnUpdate and end the routine by calling Succeed or Fail from it.
        OnUpdate();
        return true;
    }

    protected virtual void OnUpdate()
    {

    }

    #region utility functions
    public void Fail()
    {
        state = RoutineState.Failed;
    }

    public void Succeed()
    {
        state = RoutineState.Sucess;
    }

    public bool HasFailed()
    {
        return state == RoutineState.Failed;
    }

    public bool HasSucceeded()
    {
        return state == RoutineState.Sucess;
    }

    public bool IsRunning()
    {
        return state == RoutineState.Running;
    }

    public RoutineState GetState()
    {
        return state;
    }
    #endregion
}
