using UnityEngine;

/// <summary>
/// A behaviour owning a state machine; subclasses build their states in Init.
/// </summary>
public class FSMBase : MonoBehaviour
{
    public fsm.Machine stateMachine = new fsm.Machine();

    public virtual void Init()
    {
    }

    public void StartFSM()
    {
        stateMachine.Start();
    }

    public void StopFSM()
    {
        stateMachine.Stop();
    }

    public void Tick()
    {
        stateMachine.Update();
    }
}
