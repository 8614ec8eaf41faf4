/*
 * Loads every task from the static step data, groups the steps by task name, and keeps the list of
 * tasks shown to the player. Events pass through OnEvent to every task, and accepted tasks tick
 * each frame. The available list is rebuilt about every 0.9 seconds, after each event, and on
 * every read of CurAvailableTaskList.
 */
using UnityEngine;
using StaticData;
using StaticData.Data;
using System.Collections.Generic;

public class TaskMgr : MonoBehaviour
{
    #region
    float updateTime = 0;
    #endregion

    Dictionary<string, Task> mTaskDic = new Dictionary<string, Task>();    

    List<Task>  mCurAvailableTaskList = new List<Task>();
    public static List<Task> CurAvailableTaskList {
        get {
            mInstance.UpdateTaskStates();
            return mInstance.mCurAvailableTaskList;
        }
    }
    #region 
    void Start()
    {
        mInstance = this;      
        // Loading is delayed by 0.1 seconds; until then the task table and the available list stay
        // empty.
        Invoke("LoadAllTask", 0.1f);
    }
    void Update()
    {
        // Iterates over a copy, because a failing task fires TaskChanged, whose handlers read
        // CurAvailableTaskList and so rebuild this list in the middle of the loop.
        foreach ( Task task in mCurAvailableTaskList.ToArray()) {
            if (task.mState == ETaskState.Accepted) {
                task.Update();
            }
        }
        updateTime += Time.deltaTime;
        if (updateTime >= 0.9f) {
            UpdateTaskStates();
            updateTime = 0;
        }
    }   

    #endregion

    void LoadAllTask() {
        foreach(var kv in StaticDataMgr.mInstance.mTaskStepDataMap) {
            if (mTaskDic.ContainsKey(kv.Value.mTaskName) == false ) {
                mTaskDic.Add(kv.Value.mTaskName, new Task());
            } 
            mTaskDic[kv.Value.mTaskName].AddTaskStep(kv.Value);           
        }

        foreach( var kv in mTaskDic) {
            kv.Value.InitTask();            
        }
        UpdateTaskStates();
    }

    private static TaskMgr mInstance = null;
    public static void OnEvent(string eventname, string param) {
        Debug.Log("<color=green>TaskMgr.OnEvent:</color>" + eventname + ":" + param);
        foreach(var kv in mInstance.mTaskDic) {
            kv.Value.OnEvent(eventname, param);
        } 
        mInstance.UpdateTaskStates();
    }

    public void UpdateTaskStates() {
        mCurAvailableTaskList.Clear();
        foreach (var kv in mTaskDic) {
            if (kv.Value.mState == ETaskState.Accepted) {
                mCurAvailableTaskList.Add(kv.Value);
            }else if (kv.Value.mState == ETaskState.CanAccept) {
                kv.Value.mState = ETaskState.Accepted;
                mCurAvailableTaskList.Add(kv.Value);
            } else if (kv.Value.mState == ETaskState.WaitingForAward) {
                mCurAvailableTaskList.Add(kv.Value);
            }
        }

    }
}
