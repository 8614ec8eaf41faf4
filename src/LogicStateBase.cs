/*
 * Base for states that receive a machine reference and have empty enter and exit hooks that
 * subclasses override.
 */
using UnityEngine;


public abstract class LogicStateBase : MonoBehaviour
{
    protected LogicStateMachine mStateMachine;
    [Tooltip("状态机名称。不填就是这个Object的名字")]
    public string mStateName = string.Empty;

    public void SetStateMachine(LogicStateMachine machine)
    {
        mStateMachine = machine;
    }
    public virtual void OnStateEnter(string param)
    {}

    public virtual void OnStateExit(string param)
    {}
}
