/*
 * On enable, writes the spin and laser award counts of the current tasks into two labels. A later
 * task overwrites an earlier one's count, labels with no matching award keep their text, and the
 * loop stops at the first null entry.
 */
using UnityEngine;
using UnityEngine.UI;
using StaticData.Data;
using StaticData;

public class TaskInfoAwardCount : MonoBehaviour
{
    public Text m_SpinCount;
    public Text m_LaserCount;

    #region Unity functions
    void Start()
    {
    }

    void OnEnable()
    {
        for(int i = 0; i < TaskMgr.CurAvailableTaskList.Count; ++i){
            Task task = TaskMgr.CurAvailableTaskList[i];
            if (task == null) {
                return;
            }
            foreach (Task.TaskAward taskAward in task.mTaskAwards) {
                if (taskAward.mItemID == ItemMgr.SpinItemID) { 
                    m_SpinCount.text = taskAward.mItemCount.ToString();
                } else if (taskAward.mItemID == ItemMgr.LaserItemID) {
                    m_LaserCount.text = taskAward.mItemCount.ToString();
                }
            }           
        }
    }       
    #endregion
}
