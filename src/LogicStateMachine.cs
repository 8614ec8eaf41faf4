using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the LogicStateBase children one at a time, each on its own GameObject.
/// </summary>
public class LogicStateMachine : MonoBehaviour
{
    public string mStartupStateName = string.Empty;

    private Dictionary<string, LogicStateBase> mStates = new Dictionary<string, LogicStateBase>();
    private LogicStateBase mCurState;

    protected virtual void Start()
    {
        foreach (LogicStateBase state in GetComponentsInChildren<LogicStateBase>(true)) {
            state.SetStateMachine(this);
            mStates[state.mStateName == string.Empty ? state.gameObject.name : state.mStateName] = state;
            // Every state is active for a frame so its own Start runs before it is first entered.
            state.gameObject.SetActive(true);
        }
        StartCoroutine(EnterStartupState());
    }

    IEnumerator EnterStartupState()
    {
        yield return null;
        foreach (KeyValuePair<string, LogicStateBase> kv in mStates) {
            if (kv.Key != mStartupStateName) {
                kv.Value.gameObject.SetActive(false);
            }
        }
        ChangeState(mStartupStateName, string.Empty);
    }

    public void ChangeState(string name, string param)
    {
        if (mCurState != null) {
            mCurState.OnStateExit(param);
            mCurState.gameObject.SetActive(false);
        }
        mCurState = mStates[name];
        mCurState.gameObject.SetActive(true);
        mCurState.OnStateEnter(param);
    }
}
