/*
 * Shows granted task awards one at a time. The TaskAwardItem event replaces the pending list with
 * the valid entries and displays the first one, and each close shows the next until none remain.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TaskAwardPanel : MonoBehaviour
{
    public GameObject m_UIObject;
    public Image m_ItemIcon;
    public Text m_ItemCont;
    public Text m_Text;

    List<Task.TaskAward> mTaskAwards = new List<Task.TaskAward>();

    void Start(){
        m_UIObject.SetActive(false);
    }
    void OnEnable() {
        EventMgr.AddEventHandler("TaskAwardItem", OnTaskAwardItem);
    }

    void OnDisable() {
        EventMgr.RemoveEventHandler("TaskAwardItem", OnTaskAwardItem);
    }
   
    public void OnTaskAwardItem(System.Object param) {
        // Clearing first drops any awards still waiting from an earlier event.
        mTaskAwards.Clear();
        Task.TaskAward[] taskAwards = param as Task.TaskAward[];
        foreach (Task.TaskAward taskAward in taskAwards) {
            if (taskAward.mItemID > 0 && taskAward.mItemCount > 0) {
                mTaskAwards.Add(taskAward);
            }
        }

        if (mTaskAwards.Count > 0) {
            LoadAwardItem(mTaskAwards[0].mItemID, mTaskAwards[0].mItemCount);
            mTaskAwards.RemoveAt(0);
        }        
    }

    void LoadAwardItem(ushort itemID, int itemCount)
    {
        m_UIObject.SetActive(true);
        // Sets the shared hot control state to 105; OnCloseBtn resets it to 0 only if it still
        // holds 105.
        SpriteButton.curHotControlState = 105;
        // The item ID must exist in the item data map; the item's name is shown in yellow above
        // its description.
        StaticData.Data.ItemData itemData = StaticData.StaticDataMgr.mInstance.mItemDataMap[itemID];
        m_ItemIcon.gameObject.SetActive(true);
        m_ItemIcon.sprite = ItemMgr.GetItemBigIcon(itemID);
        m_ItemIcon.SetNativeSize();
        m_ItemCont.text = itemCount.ToString();
        string sText = string.Empty;
        sText += "<size=30><color=yellow>" + StaticData.StringMgr.Get(itemData.mDispName) + "</color></size>\n";
        sText += StaticData.StringMgr.Get(itemData.mDesc);
        m_Text.text = sText;
        SoundMgr.PlaySoundEffect("GetItem", 1.0f);            
    }

    public void OnCloseBtn()
    {
        m_UIObject.SetActive(false);
        if (SpriteButton.curHotControlState == 105)
        {
            SpriteButton.curHotControlState = 0;
        }

        // Pending awards are shown in the order they appeared in the event's array.
        if (mTaskAwards.Count > 0) {
            LoadAwardItem(mTaskAwards[0].mItemID, mTaskAwards[0].mItemCount);
            mTaskAwards.RemoveAt(0);
        }       
    }

}
