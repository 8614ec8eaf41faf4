/*
 * Runs a seven-day login reward streak. On Start, AwardMgr reads the last claim date and streak
 * count from CryptoPrefs and picks which day's spin and laser amounts to show for today and
 * tomorrow. OnTakeAwardBtn shows the spin item through AwardItem and saves the date and streak.
 * The first OnCloseBtn then shows the laser item, and the second plays the closing animation. Each
 * item is granted in a quantity equal to the streak day, so day three gives three of each.
 * AwardDay only loads the Menu scene when its Start runs.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AwardDay : MonoBehaviour
{

    public TaskAwardCount[] m_TaskAwardCount;

    // Use this for initialization
    void Start() {
       // Switches straight to the Menu scene when this component starts; LoadScene with no mode
       // replaces the loaded scenes.
       SceneManager.LoadScene("Menu");
    }

    // Update is called once per frame
    void Update() {
	
	}
}

/// <summary>
/// Holds one day's reward amounts; AwardMgr fills seven of these with matching spin and laser
/// counts.
/// </summary>
public class TaskAwardCount:MonoBehaviour
{
    public int SpinItem;
    public int LaserItem;
}

public class AwardMgr : MonoBehaviour
{
    public GameObject m_AwardDialog;

    public Text m_SpinCount;
    public Text m_LaserCount;
    public Text  m_tomorrowLaserCount;
    public Text  m_tomorrowSpinCount;
    public Image  m_ItemIcon;
    public Text m_ItemCont;
    public Text m_Text;
    public GameObject m_TakeAwardBtn;
    public Image m_checkmark;

    /// <summary>
    /// Streak count from CryptoPrefs: the number of days claimed so far. After the decrement in
    /// Start's claimed branch, it is instead the index of today's entry.
    /// </summary>
    private int mLastAwardDayNumber;

    /// <summary>
    /// Set when today's reward is the seventh day, so the streak is stored as 0 and the next claim
    /// restarts at day one.
    /// </summary>
    private bool mSeventhday;

    public Animation m_EverydayTaskAniamtion;
    public Image m_Coverlayer;

    public GameObject m_HealthAdvisory;

    /// <summary>
    /// Counts dialog closes; the cover layer and closing animation only run from the second close,
    /// after both items have been shown.
    /// </summary>
    private int mCloseCount;

    public int m_AwardTipPerDay = 1;

    TaskAwardCount[] mSevendaysAward = new TaskAwardCount[7];
    bool mRecord = true;
    void Start()
    {
        int spincount = 1;
        int laser = 1;
        // Entry i holds i + 1 of each item, so day one gives 1 spin and 1 laser and day seven
        // gives 7 of each.
        for (var i = 0; i < mSevendaysAward.Length; i++)
        {
            mSevendaysAward[i]= new TaskAwardCount();
            mSevendaysAward[i].SpinItem = spincount;
            mSevendaysAward[i].LaserItem = laser;
            spincount++;
            laser++;
        }
        // With nothing saved, the defaults give 1 January 2000 and streak 0, so a first run takes
        // the unclaimed branch as day one.
        int year = CryptoPrefs.GetInt("LastAward_Year",2000);
        int month =CryptoPrefs.GetInt("LastAward_Month", 1);
        int day = CryptoPrefs.GetInt("LastAward_Day", 1);
        DateTime lastAwardDay = new DateTime(year, month, day);

        DateTime today = System.DateTime.Now;

        mLastAwardDayNumber = CryptoPrefs.GetInt("LastAwardDayNumber", 0);
        // Only the calendar date is compared; the time of day is ignored.
        if (lastAwardDay.Year == today.Year && lastAwardDay.Month == today.Month && lastAwardDay.Day == today.Day)
        {
            //已经领取过
            m_checkmark.gameObject.SetActive(true);
           
            m_TakeAwardBtn.SetActive(false);

            m_Coverlayer.gameObject.SetActive(false);

            //看此次是否是第七天登录游戏
            if ( mLastAwardDayNumber == 0)
            {
                // A stored 0 on a claimed day means day seven was just claimed, since claiming on
                // day seven stores 0; tomorrow then shows day one's amounts.
                m_SpinCount.text = mSevendaysAward[mSevendaysAward.Length - 1].SpinItem.ToString();
                m_LaserCount.text = mSevendaysAward[mSevendaysAward.Length - 1].LaserItem.ToString();
                m_tomorrowLaserCount.text = mSevendaysAward[0].LaserItem.ToString();
                m_tomorrowSpinCount.text = mSevendaysAward[0].SpinItem.ToString();
                mSeventhday = true;

            }
            // Turns the stored count into today's index. For example, stored 3 shows entry 2 (3
            // items) today and entry 3 (4 items) tomorrow; a stored 0 becomes -1 and keeps the
            // day-seven texts set above.
            mLastAwardDayNumber = mLastAwardDayNumber - 1;
            if (mLastAwardDayNumber < mSevendaysAward.Length - 1 && mLastAwardDayNumber >=0)
            {
                m_SpinCount.text = mSevendaysAward[ mLastAwardDayNumber].SpinItem.ToString();
                m_LaserCount.text = mSevendaysAward[mLastAwardDayNumber].LaserItem.ToString();
                m_tomorrowLaserCount.text = mSevendaysAward[mLastAwardDayNumber + 1].LaserItem.ToString();
                m_tomorrowSpinCount.text = mSevendaysAward[mLastAwardDayNumber + 1].SpinItem.ToString();
            }
        }
        else
        {
            m_Coverlayer.gameObject.SetActive(true);
            m_EverydayTaskAniamtion.Play("EveryDayTask");
            m_checkmark.gameObject.SetActive(false);
            m_TakeAwardBtn.SetActive(true);


            // lastAwardDay is midnight, so Days counts whole days since then. If the last claim
            // was Monday, opening on Tuesday gives 1 and keeps the streak, while opening on
            // Wednesday gives at least 2 and resets it.
            System.TimeSpan sinceLastAward = today - lastAwardDay;
            if (sinceLastAward.Days >= 2)
            {
                mLastAwardDayNumber = 0;
            }
            if (mLastAwardDayNumber < mSevendaysAward.Length - 1)
            {
                m_SpinCount.text = mSevendaysAward[mLastAwardDayNumber].SpinItem.ToString();
                m_LaserCount.text = mSevendaysAward[mLastAwardDayNumber].LaserItem.ToString();
                m_tomorrowLaserCount.text = mSevendaysAward[mLastAwardDayNumber + 1].LaserItem.ToString();
                m_tomorrowSpinCount.text = mSevendaysAward[mLastAwardDayNumber + 1].SpinItem.ToString();

            }
            // Index 6 is the last day, so tomorrow's amounts wrap to day one.
            if (mLastAwardDayNumber >= mSevendaysAward.Length - 1)
            {
                m_SpinCount.text = mSevendaysAward[mLastAwardDayNumber].SpinItem.ToString();
                m_LaserCount.text = mSevendaysAward[mLastAwardDayNumber].LaserItem.ToString();
                m_tomorrowLaserCount.text = mSevendaysAward[0].LaserItem.ToString();
                m_tomorrowSpinCount.text = mSevendaysAward[0].SpinItem.ToString();
                mSeventhday = true;
            }
          
            // After this the number equals today's reward size, which AwardItem uses as the
            // quantity granted; for example, stored 2 shows 3 items and grants 3.
            mLastAwardDayNumber++;
        }

        SetupPushNotifications();
    }

    /// <summary>
    /// Called on each close of the award dialog; the first close after the spin item shows the
    /// laser item, so claiming takes two closes.
    /// </summary>
    public void  OnCloseBtn()
    {
        mCloseCount++;
        m_AwardDialog.SetActive(false);

        m_checkmark.gameObject.SetActive(true);

        
        if (mCloseCount>1) {
            m_EverydayTaskAniamtion.Play("EveryDayTaskDown");
            m_Coverlayer.gameObject.SetActive(false);
        }

        // mRecord is false only between showing the spin and the laser item, so closing the first
        // dialog shows the second item.
        if (!mRecord)
        {
            AwardItem(ItemMgr.LaserItemID);
            if (mSeventhday)
            {
                mLastAwardDayNumber = 0;
                CryptoPrefs.SetInt("LastAwardDayNumber", mLastAwardDayNumber);
            }

        }
        
       

    }

    /// <summary>
    /// Shows itemID in the dialog with its name in large yellow text above its description, and
    /// adds mLastAwardDayNumber of that item. The spin item clears mRecord and the laser item sets
    /// it again, which OnCloseBtn uses to chain the two.
    /// </summary>
    public void  AwardItem( ushort  itemID)
    {
        if (itemID == ItemMgr.SpinItemID)
        {
            mRecord = false;
        }
        m_AwardDialog.SetActive(true);
        StaticData.Data.ItemData itemdata = StaticData.StaticDataMgr.mInstance.mItemDataMap[itemID];
        m_ItemIcon.gameObject.SetActive(true);
        m_ItemIcon.sprite= ItemMgr.GetItemBigIcon(itemID);
        m_ItemIcon.SetNativeSize();
        string des = string.Empty;
        des = des + "<size=30><color=yellow>" + StaticData.StringMgr.Get(itemdata.mDispName) + "</color></size>\n";
        des += StaticData.StringMgr.Get(itemdata.mDesc);
        m_Text.text = des;
        m_ItemCont.text = mLastAwardDayNumber.ToString();
        ItemMgr.mInstance.AddItem(itemID, mLastAwardDayNumber);

        if (itemID == ItemMgr.LaserItemID)
        {
            mRecord = true;
        }

    }

    /// <summary>
    /// Grants the spin item and saves today's date and streak, so a restart on the same day takes
    /// the claimed branch of Start; the laser item follows on the first close.
    /// </summary>
    public void OnTakeAwardBtn()
    {
        DateTime today = System.DateTime.Now;
        AwardItem(ItemMgr.SpinItemID);
       
        CryptoPrefs.SetInt("LastAward_Year", today.Year);
        CryptoPrefs.SetInt("LastAward_Month", today.Month);
        CryptoPrefs.SetInt("LastAward_Day", today.Day);
        // After day seven the streak starts again, even if the app quits before the second close.
        CryptoPrefs.SetInt("LastAwardDayNumber", mSeventhday ? 0 : mLastAwardDayNumber);

        m_TakeAwardBtn.SetActive(false);
    }

    void SetupPushNotifications()
    {

    }
}
