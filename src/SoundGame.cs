/*
 * Spins a target at a steady rate and counts each full turn toward a threshold: 100, 200, then 300
 * turns for the day's first, second and third award. Reaching a threshold runs an animation that
 * gives one of the configured items, cycling through them, and advances the award count. Counts,
 * item index, award count and last award time persist through CryptoPrefs. OnEnable loads them,
 * checks the day and clock, and credits one turn per 12 minutes offline, while OnDisable saves
 * them along with the quit time. The UI hides once the day's awards are used or the clock reads
 * earlier than the last award.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class SoundGame : MonoBehaviour
{
    public GameObject m_UIRoot;
    public GameObject m_RotationTarget;
    public Slider m_VolumeSlider;
    public Slider m_Progress;
    public Text m_RotationCount;
    public Image m_ItemIcon;
    public Text m_ItemCount;

    public ushort[] m_ProductionItemIDs;
    public Sprite[] m_ProtuctionItemIcons;

    public Image m_QuestionMark;

    /// <summary>
    /// Indexed by mCurAwardCount; its length also sets the daily award limit in OnEnable.
    /// </summary>
    private int[] mRotationMaxCount = new int[] { 100, 200, 300 };

    private int mCurRotationCount;
    private int mCurItemIdx;

    /// <summary>
    /// True during AddItemProcess, which keeps UpdateProgressDisplay from overwriting the award
    /// animation.
    /// </summary>
    private bool mAnimating;

    /// <summary>
    /// Degrees per second, so one full turn takes 24 seconds.
    /// </summary>
    private float mSpeed = 15;
    private float mMaxSoundVolume = 1;
    private int mMaxAwardCountPerDay = 3;

    private float mSpeedDelta = 0;
    private AudioClip mRecordedClip;
    private float mCheckAudioTime = 0;
    private float mCurVolumeProgress;

    private int mCurAwardCount;
    private DateTime mLastAwardTime;

    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        mMaxAwardCountPerDay = mRotationMaxCount.Length;
        LoadData();
        CheckOffLineTimeAward();
        UpdateProgressDisplay();
        CheckAndShowQuestionMark();
    }

    private void CheckOffLineTimeAward()
    {
        long quitTimeBinary = CryptoPrefs.GetLong("SG:QuitTime", 0);
        // Zero means no quit time was saved yet, so nothing is credited.
        if (quitTimeBinary == 0) {
            return;
        }

        if (mCurAwardCount >= mMaxAwardCountPerDay) {
            return;
        }

        DateTime quitTime = DateTime.FromBinary(quitTimeBinary);
        TimeSpan diff = DateTime.Now - quitTime;
        // One turn per 720 seconds: an hour away adds 5 turns, capped at the current threshold.
        double offlineTurns = diff.TotalSeconds / (12 * 60);
        mCurRotationCount = mCurRotationCount + Mathf.Max(0, (int)offlineTurns);
        mCurRotationCount = Mathf.Min(mCurRotationCount, mRotationMaxCount[mCurAwardCount]);
    }

    void OnDisable()
    {
        // Disabling stops the award animation.
        mAnimating = false;
        CryptoPrefs.SetLong("SG:QuitTime", DateTime.Now.ToBinary());
        SaveData();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateSoundInput();
    }

    void LoadData()
    {
        mCurRotationCount = CryptoPrefs.GetInt("SG:CurRotationCount", 0);
        mCurItemIdx = CryptoPrefs.GetInt("SG:CurItemIdx", 0);
        mCurAwardCount = CryptoPrefs.GetInt("SG:CurAwardCount", 0);

        long lastSaveTime = CryptoPrefs.GetLong("SG:LastAwardTime", 0);
        if (lastSaveTime == 0) {
            // A date long past counts as a different day, so CheckGameOnOff resets the award count
            // on the first run.
            mLastAwardTime = new DateTime(1999, 1, 1);
        } else {
            mLastAwardTime = DateTime.FromBinary(lastSaveTime);
        }

        CheckGameOnOff();
    }

    void SaveData()
    {
        CryptoPrefs.SetInt("SG:CurRotationCount", mCurRotationCount);
        CryptoPrefs.SetInt("SG:CurItemIdx", mCurItemIdx);
        CryptoPrefs.SetInt("SG:CurAwardCount", mCurAwardCount);
        CryptoPrefs.SetLong("SG:LastAwardTime", mLastAwardTime.ToBinary());
        CryptoPrefs.Save();
    }

    void UpdateProgressDisplay()
    {
        if (mAnimating) {
            return;
        }

        if (m_ProductionItemIDs.Length <= 0) {
            m_UIRoot.SetActive(false);
            return;
        }

        // All of today's awards are taken.
        if (mCurAwardCount >= mRotationMaxCount.Length) {
            m_UIRoot.SetActive(false);
            return;
        }

        if (mCurItemIdx >= m_ProductionItemIDs.Length) {
            mCurItemIdx = 0;
        }

        // Example: 50 turns at threshold 100 show half a bar with a gray icon; at 100 or more, the
        // icon turns white.
        float progress = ((float)mCurRotationCount) / mRotationMaxCount[mCurAwardCount];
        m_Progress.value = Mathf.Min(1.0f, progress);
        m_RotationCount.text = mCurRotationCount.ToString();

        m_ItemIcon.sprite = m_ProtuctionItemIcons[mCurItemIdx];
        ushort itemID = m_ProductionItemIDs[mCurItemIdx];
        int itemCount = ItemMgr.mInstance.GetItemCnt(itemID);
        m_ItemCount.text = itemCount.ToString();

        if (progress >= 1.0f) {
            m_ItemIcon.color = Color.white;
            m_ItemCount.gameObject.SetActive(true);
        } else {
            m_ItemIcon.color = Color.gray;
            m_ItemCount.gameObject.SetActive(true);
        }
    }

    void UpdateSoundInput()
    {
        Vector3 v = m_RotationTarget.transform.rotation.eulerAngles;

        float oldZ = v.z;
        // eulerAngles.z reads within 0 to 360, so a step from a positive value to zero or below
        // means a full turn has passed. Example: z 0.2 with a step of 0.25 gives -0.05 and counts
        // one turn.
        v.z += -(mSpeed + mSpeedDelta) * Time.deltaTime;
        float newZ = v.z;

        m_RotationTarget.transform.rotation = Quaternion.Euler(v);

        if (oldZ > 0 && newZ <= 0) {
            AddRotation(1);
        }
    }

    void AddRotation(int count)
    {
        // No turns count while the UI is hidden.
        if (!m_UIRoot.activeInHierarchy) {
            return;
        }

        mCurRotationCount++;
        UpdateProgressDisplay();

        if (mCurAwardCount >= mRotationMaxCount.Length) {
            m_UIRoot.SetActive(false);
            return;
        }

        // Reaching the current threshold starts the award.
        if (mCurRotationCount >= mRotationMaxCount[mCurAwardCount]) {
            StartCoroutine(AddItemProcess());
        }
    }


    /// <summary>
    /// About 2.7 s of waits; with the item, turns beyond the threshold carry over. Example: 205 at
    /// threshold 200 leaves 5.
    /// </summary>
    IEnumerator AddItemProcess()
    {
        mAnimating = true;

        GameObject eff = EffectCreator.CreateEffect("StarGlow");

        eff.transform.position = m_ItemIcon.transform.position + new Vector3(0, 0, -0.01f);
        Destroy(eff, 2.0f);

        yield return new WaitForSeconds(0.5f);

        SoundMgr.PlaySoundEffect("GetItem", 1);

        Vector3 oldScale = m_ItemCount.transform.localScale;

        iTween.ScaleBy(m_ItemCount.gameObject, new Vector3(1.5f, 1.5f, 1.0f), 0.5f);

        yield return new WaitForSeconds(0.5f);

        // The item is read before the index advances, so the awarded item is the one shown.
        ushort itemID = m_ProductionItemIDs[mCurItemIdx];

        ItemMgr.mInstance.AddItem(itemID, 1);
        // Counted with the item, so a stop during the animation cannot grant it again. Subtracts the
        // threshold just reached, before mCurAwardCount moves on to the next one.
        mCurRotationCount = mCurRotationCount - mRotationMaxCount[mCurAwardCount];

        ++mCurItemIdx;

        if (mCurItemIdx >= m_ProductionItemIDs.Length) {
            mCurItemIdx = 0;
        }

        mCurAwardCount += 1;
        // This time lets CheckGameOnOff tell today's awards from earlier days'.
        mLastAwardTime = DateTime.Now;
        int itemCount = ItemMgr.mInstance.GetItemCnt(itemID);
        m_ItemCount.text = itemCount.ToString();

        yield return new WaitForSeconds(0.7f);

        iTween.ScaleTo(m_ItemCount.gameObject, oldScale, 0.5f);

        yield return new WaitForSeconds(1.0f);

        mAnimating = false;
        // May hide the UI if this was the day's last award, before the display refreshes and
        // everything is saved.
        CheckGameOnOff();
        UpdateProgressDisplay();

        SaveData();
    }

    private void CheckGameOnOff()
    {
        bool timeValid = true;
        TimeSpan ts = DateTime.Now - mLastAwardTime;
        // A negative span means the clock now reads earlier than the last award, which hides the
        // game.
        if (ts.TotalMinutes >= 0) {
            if (mLastAwardTime.Date == DateTime.Now.Date) {
                if (mCurAwardCount >= mMaxAwardCountPerDay) {
                    timeValid = false;
                }
            } else {
                // A new calendar day resets the award count and saves it at once.
                mCurAwardCount = 0;
                CryptoPrefs.SetInt("SG:CurAwardCount", mCurAwardCount);
                CryptoPrefs.Save();
            }
        } else {
            timeValid = false;
            Debug.Log("Cheated");
        }

        if (timeValid) {
            m_UIRoot.SetActive(true);
        } else {
            m_UIRoot.SetActive(false);
            // Turns are dropped whenever the game is hidden.
            mCurRotationCount = 0;
        }
    }

    public void OnClickSoundGameRect()
    {
        GuideMgr.ShowGuide("引导-声控", null, null);
        // Counts guide openings; the question mark stays until the guide has been opened twice.
        int showCnt = CryptoPrefs.GetInt("SoundGameGuideShowCnt", 0);
        CryptoPrefs.SetInt("SoundGameGuideShowCnt", showCnt + 1);
        CryptoPrefs.Save();
    }

    private void CheckAndShowQuestionMark()
    {
        int showCnt = CryptoPrefs.GetInt("SoundGameGuideShowCnt", 0);
        if (showCnt < 2) {
            m_QuestionMark.gameObject.SetActive(true);
        } else {
            m_QuestionMark.gameObject.SetActive(false);
        }
    }
}
