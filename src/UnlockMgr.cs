/*
 * Tracks, for each lock id, whether the player's star total meets that lock's requirement, and
 * exposes the result through static methods. The instance registers itself in Awake, Start runs
 * the first scan after 0.1 s, and later scans run through UpdateLockStates. A scan records new
 * lock ids without an event and fires LockStateChanged only when the state of a known lock
 * changes.
 */
using UnityEngine;
using System.Collections.Generic;
using StaticData;
using StaticData.Data;


public class UnlockMgr : MonoBehaviour 
{
	//安装guid指定解锁标志，如果在游戏中变化后，可发送消息“LockStateChanged”进行监听
	private Dictionary<ushort, bool> mUnlockStateDic = new Dictionary<ushort, bool>();

	private static UnlockMgr mInstance = null;

    // Use this for initialization
	void Awake()
	{
		mInstance = this;
	}
	void Start()
	{
		Invoke("_UpdateLockStates", 0.1f);
	}

	private void _UpdateLockStates()
	{
        foreach (KeyValuePair<ushort, LockData> kv in StaticDataMgr.mInstance.mLockDataMap)
		{
            LockData lockData = kv.Value;
			if (!mUnlockStateDic.ContainsKey(lockData.mID))
			{
				// The first time a lock is seen its state is only recorded, so locks already open
				// at the first scan raise no event.
				mUnlockStateDic.Add(lockData.mID, (GlobalData.StarCount >= lockData.mNeedStarCount));
			}
			else
			{
				bool oldStatus = mUnlockStateDic[lockData.mID];
				bool curStatus = GlobalData.StarCount >= lockData.mNeedStarCount;
				// The star total can also fall, so a lock can go from open back to locked and fire
				// the same event.
				if(oldStatus != curStatus)
				{
					mUnlockStateDic[lockData.mID] = curStatus;
					EventMgr.FireEvent("LockStateChanged", lockData);
				}
			}
		}
	}

	/// <summary>
	/// Does nothing until an UnlockMgr has run Awake.
	/// </summary>
	public static void UpdateLockStates()
	{
        if (mInstance != null)
        {
            mInstance._UpdateLockStates();
        }
	}

	public static bool IsUnlocked(ushort lockID)
	{
		// An unknown id, or no live instance, counts as locked.
		bool res = false;
		if(mInstance != null)
		if(mInstance.mUnlockStateDic.ContainsKey(lockID))
			res = mInstance.mUnlockStateDic[lockID];

		return res;
	}

    /// <summary>
    /// Returns the locked Level lock with the smallest mLockParam1 in (startLevel_Exclude,
    /// endLevel_Include], or null. With start 5 and locked entries at 6 and 8, it returns 6.
    /// </summary>
    public static LockData GetNextLevelLockData(ushort startLevel_Exclude, ushort endLevel_Include = 10000)
    {
        LockData nextLevelInfo = null;
        foreach (KeyValuePair<ushort, LockData> kv in StaticDataMgr.mInstance.mLockDataMap)
        {
            LockData lockData = kv.Value;
            if (lockData.mLockType != GlobalDefine.ELockType.Level)
                continue;
            if (lockData.mLockParam1 <= startLevel_Exclude || lockData.mLockParam1 > endLevel_Include)
                continue;
            if (!IsUnlocked(lockData.mID))
            {
                if (null == nextLevelInfo)
                {
                    nextLevelInfo = lockData;
                }
                else if (lockData.mLockParam1 < nextLevelInfo.mLockParam1)
                {
                    nextLevelInfo = lockData;
                }
            }
        }
        return nextLevelInfo;
    }
}
