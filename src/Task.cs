/*
 * Models one task as a persisted state machine built from a list of step rows that share the task
 * name. After the steps are added, InitTask copies task-wide settings from the first step and
 * restores the saved state; every state transition made here is written back through CryptoPrefs
 * under keys suffixed with the task name. Matching events move a task from NotAccepted to
 * CanAccept and from Accepted to WaitingForAward, and a timed accepted task fails when its
 * countdown reaches zero. GetTaskAward grants the items, and a separate step index lets a viewer
 * page through the step rows.
 */
using System.Collections.Generic;
using UnityEngine;
using StaticData.Data;
using System;

public enum ETaskState : int
{
    NotAccepted = 0,
    CanAccept,
    Accepted,
    InProgress,
    WaitingForAward,
    Finished,
    Failed
}

public class Task
{
    public ETaskState					mState = ETaskState.NotAccepted;
    /// <summary>
    /// Index into mTaskSteps used for paging; it does not affect the state machine and is not saved
    /// when it changes.
    /// </summary>
    private int							mCurTaskStepIndex = 0;
    
    public string						mTaskName = string.Empty;
    public string						mTaskTriggerEventName = string.Empty;
    public string						mTaskTriggerEventParam = string.Empty;
    public string						mTaskFinishEventName = string.Empty;
    public string						mTaskFinishEventParam = string.Empty;
    public class TaskAward
    {
        public ushort		mItemID;
        public int			mItemCount;
    }
    public TaskAward[]					mTaskAwards = null;
    public List<TaskStepData>			mTaskSteps = new List<TaskStepData>();
    public string						mTaskProgressType = string.Empty;
    /// <summary>
    /// Seconds remaining for an accepted task; -1 means no time limit, and only positive values are
    /// counted down.
    /// </summary>
    public double						mLeftTime = -1;

    public void AddTaskStep(TaskStepData taskStepData) {
        mTaskSteps.Add(taskStepData);
    }

    public void InitTask() {
        // With no steps, the task keeps its defaults and its saved state is not loaded.
        if (mTaskSteps.Count < 1) {
            return;
        }
        mTaskName = mTaskSteps[0].mTaskName;
        mTaskTriggerEventName = mTaskSteps[0].mTriggerEventName;
        mTaskTriggerEventParam = mTaskSteps[0].mTriggerEventParam;
        mTaskFinishEventName = mTaskSteps[0].mFinishEventName;
        mTaskFinishEventParam = mTaskSteps[0].mFinishEventParam;
        mTaskProgressType = mTaskSteps[0].mProgressType;
        // The time limit is multiplied by 60, so a limit of 30 gives 1800 seconds.
        if (mTaskSteps[0].mTimeLimit > 0 ) {
            mLeftTime = mTaskSteps[0].mTimeLimit * 60f;
        } else {
            mLeftTime = -1;
        }

        // Award IDs and counts are parallel arrays read at the same index, so the count array must
        // be at least as long as the ID array.
        mTaskAwards = new TaskAward[mTaskSteps[0].mAwardItemID.Length];
        for (int i = 0; i < mTaskAwards.Length; ++i) {
            mTaskAwards[i] = new TaskAward();
            mTaskAwards[i].mItemID = mTaskSteps[0].mAwardItemID[i];
            mTaskAwards[i].mItemCount = mTaskSteps[0].mAwardItemCount[i];
        }

        LoadTaskStates();
    }
    
    void LoadTaskStates()
    {
        mState = (ETaskState)CryptoPrefs.GetInt("Task:mState:" + mTaskName, (int)ETaskState.NotAccepted);
        mCurTaskStepIndex = CryptoPrefs.GetInt("Task:mCurTaskStepIndex:" + mTaskName, 0);
        // The saved remaining time takes precedence over the value InitTask just computed, which
        // serves only as the default.
        mLeftTime = CryptoPrefs.GetDouble("Task:mLeftTime:" + mTaskName, mLeftTime);
        // For an accepted timed task, the wall-clock time since the last save is subtracted, so
        // the countdown continues while the game is closed; a negative span, from a clock set
        // back, is ignored.
        if (mLeftTime > 0 && mState == ETaskState.Accepted) {
            long offlineTime = CryptoPrefs.GetLong("Task:offLineTime:" + mTaskName, 0);
            if (offlineTime != 0) {
                DateTime offlineDateTime = DateTime.FromBinary(offlineTime);

                TimeSpan offlineTimeSpan = (DateTime.Now - offlineDateTime);
                if (offlineTimeSpan.TotalSeconds >= 0) {
                    mLeftTime -= offlineTimeSpan.TotalSeconds;
                    // Clamping to 1 keeps the value positive, so Update, which only counts down
                    // positive times, still fails the task. For example, 600 seconds left and 900
                    // seconds offline gives -300, which is stored as 1.
                    if (mLeftTime <= 0.01) {
                        mLeftTime = 1;// can not be 0
                    }
                }
            }
        }
        SaveTaskStates();
    }

    public void SaveTaskStates()
    {
        CryptoPrefs.SetInt("Task:mState:" + mTaskName, (int)mState);
        CryptoPrefs.SetInt("Task:mCurTaskStepIndex:" + mTaskName, mCurTaskStepIndex);
        CryptoPrefs.SetDouble("Task:mLeftTime:" + mTaskName, mLeftTime);
        // Every save also records the current time, which the next LoadTaskStates treats as the
        // moment the game went offline.
        CryptoPrefs.SetLong("Task:offLineTime:" + mTaskName, DateTime.Now.ToBinary());
    }

    public void Update() {
        if (mState == ETaskState.Accepted && mLeftTime > 0) {
            // Saving every frame keeps the stored remaining time current if the game stops
            // abruptly.
            mLeftTime -= Time.deltaTime;
            SaveTaskStates();
            if (mLeftTime <= 0) {
                mState = ETaskState.Failed;
                SaveTaskStates();
                EventMgr.FireEvent("TaskChanged", string.Empty);
                Debug.Log("TaskFailed:" + mTaskName);
            }
        }
    }

    public bool AcceptTask() {        
        if (mState == ETaskState.CanAccept) {
            mState = ETaskState.Accepted;
            EventMgr.FireEvent("TaskChanged", string.Empty);
            Debug.Log("TaskAccepted:" + mTaskName);
            SaveTaskStates();
            return true;
        }
        return false;
    }

    public bool GetTaskAward() {
        if (mState == ETaskState.WaitingForAward) {
            mState = ETaskState.Finished;
            Debug.Log("TaskFinished:" + mTaskName);
            SaveTaskStates();
            EventMgr.FireEvent("TaskChanged", string.Empty);
            // Only entries with a positive ID and a positive count are granted, but the whole
            // array is sent with TaskAwardItem.
            if (mTaskAwards != null) {
                foreach (TaskAward taskAward in mTaskAwards) {
                    if (taskAward.mItemID > 0 && taskAward.mItemCount > 0) {
                        ItemMgr.mInstance.AddItem(taskAward.mItemID, taskAward.mItemCount);
                    }
                }
                EventMgr.FireEvent("TaskAwardItem", mTaskAwards);
            }
            
            return true;
        }
        return false;
    }

    public void OnEvent(string eventName, string eventParam) {
        if (mState == ETaskState.Finished || mState == ETaskState.Failed) {
            return;
        }
        if (mState == ETaskState.NotAccepted) {
            // Both the event name and its parameter must equal the stored ones for a transition to
            // happen.
            if (eventName.CompareTo(mTaskTriggerEventName) == 0
                && eventParam.CompareTo(mTaskTriggerEventParam) == 0) {
                    mState = ETaskState.CanAccept;
                    Debug.Log("TaskCanAccept:" + mTaskName);
                    SaveTaskStates();
                    EventMgr.FireEvent("TaskChanged", string.Empty);
            }   
        } else if (mState == ETaskState.Accepted ) {
            if (eventName.CompareTo(mTaskFinishEventName) == 0
                && eventParam.CompareTo(mTaskFinishEventParam) == 0) {
                mState = ETaskState.WaitingForAward;
                Debug.Log("TaskWaitForAward:" + mTaskName);
                SaveTaskStates();
                EventMgr.FireEvent("TaskChanged", string.Empty);
            }
        } else if (mState == ETaskState.CanAccept) {
            // A finish event that arrives before the task is accepted fails it.
            if (eventName.CompareTo(mTaskFinishEventName) == 0
                && eventParam.CompareTo(mTaskFinishEventParam) == 0) {
                mState = ETaskState.Failed;
                Debug.Log("TaskFailed:" + mTaskName);
                SaveTaskStates();
                EventMgr.FireEvent("TaskChanged", string.Empty);
            }
        }
    }

    public TaskStepData GetCurStepData() {
        // Returns null for an index outside the step list, including when there are no steps.
        if (mCurTaskStepIndex >= mTaskSteps.Count || mCurTaskStepIndex < 0) {
            return null;
        }
        return mTaskSteps[mCurTaskStepIndex];
    }

    public TaskStepData BackwardCurStep() {
        if (mCurTaskStepIndex >= 1) {
            mCurTaskStepIndex--;
            return GetCurStepData();
        }
        return null;
    }

    public bool HasNextStep() {
        if (mCurTaskStepIndex < mTaskSteps.Count - 1) {
            return true;
        }
        return false;
    }

    public bool HasPreviousStep() {
        if (mCurTaskStepIndex >= 1) {
            return true;
        }
        return false;
    }

    public TaskStepData ForwardCurStep() {
        if (mCurTaskStepIndex < mTaskSteps.Count - 1) {
            mCurTaskStepIndex++;
            return GetCurStepData();
        }
        return null;
    }
    
    public bool IsOnlyOneStep() {
        return mTaskSteps.Count == 1;
    }
}
