/*
 * Holds the player's item inventory keyed by item ID and saves the counts to CryptoPrefs as
 * "id,count|id,count". Start sets the singleton and loads the saved data; when nothing is saved,
 * one of each of the two built-in items is granted. Update counts cooldowns and effect timers down
 * by frame time. A use goes through CanUseItem, then raises the per-level count, lowers the
 * inventory, starts the item's effect and saves. Loading the "Game" scene resets per-level use
 * counts, and static helpers find icons from the inspector array and names for analytics.
 */
using UnityEngine;
using System.Collections.Generic;
using GlobalDefine;
using StaticData.Data;
using StaticData;
using UnityEngine.SceneManagement;

public class ItemMgr : MonoBehaviour {

    public static ItemMgr mInstance;

    /// <summary>
    /// ushort IDs widen to int keys here; only ID and count are saved, so cooldown and per-level
    /// uses start from 0 after a reload.
    /// </summary>
    public Dictionary<int, Item> mItemDataMap = new Dictionary<int, Item>();

    public ItemSpriteData[] m_ItemSprites;
    // Use this for initialization
	void Start ()
    {
        mInstance = this;
        LoadItemData();
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void Update()
    {
        foreach (var item in mItemDataMap)
        {
            // Clamps at 0 so CanUseItem and the button see exactly 0, e.g. 0.01 left minus a 0.016
            // frame gives -0.006, stored as 0.
            if (item.Value.mCDLeft > 0)
            {
                item.Value.mCDLeft -= Time.deltaTime;
                if (item.Value.mCDLeft < 0)
                {
                    item.Value.mCDLeft = 0;
                }
            }
            if (item.Value.mItemEffectTime >0)
            {
                item.Value.mItemEffectTime -= Time.deltaTime;
                // OnUseItemEnd fires only on the frame the timer crosses from positive to zero.
                if(item.Value.mItemEffectTime <=0)
                {
                    item.Value.mItemEffectTime = 0;
                    item.Value.OnUseItemEnd();
                }
            }
        }
    }

    /// <summary>
    /// The two items granted on a first run with no saved data.
    /// </summary>
    public const ushort SpinItemID = 1;
    public const ushort LaserItemID = 2;
    /// <summary>
    /// Creates the entry on first add; every call saves and fires ItemCountChanged, and repeated
    /// IDs add up.
    /// </summary>
    public void AddItem(ushort itemID, int count)
    {
        if(mItemDataMap.ContainsKey(itemID) == false)
        {
            Item item = new Item();
            item.InitItem(itemID);
            mItemDataMap.Add(itemID, item);
        }
        Item data = mItemDataMap[itemID];
        data.mItemCnt += count;

        SaveItemData();
        EventMgr.FireEvent("ItemCountChanged", null);
    }
    /// <summary>
    /// Clamps at zero, e.g. count 0 minus 1 stays 0; it fires the event even for an unknown ID and
    /// does not save, so UseItem saves afterwards.
    /// </summary>
    void ReduceItemCnt(int itemID, int cnt)
    {
        if(mItemDataMap.ContainsKey(itemID))
        {
            Item item = mItemDataMap[itemID];
            if(item.mItemCnt >= cnt)
            {
                item.mItemCnt -= cnt;
            }
            else
            {
                item.mItemCnt = 0;
            }
        }
        EventMgr.FireEvent("ItemCountChanged", null);
    }

    public bool UseItem(ushort itemID)
    {
        if (!CanUseItem(itemID))
            return false;

        Item item = mItemDataMap[itemID];
        // The use is counted before the count is reduced and before the effect starts, all after
        // CanUseItem has passed.
        item.mItemUseCntCurLevel++;

        ReduceItemCnt(itemID, 1);
        item.OnUseItemBegin();

        SaveItemData();

		UmengMgr.Use(GetItemNameForAnalyze(itemID), 1, 0.0);
        return true;
    }
    /// <summary>
    /// Checks run in order: game scene present, entry owned, static data present, count above 0, no
    /// cooldown, and uses below the level maximum. Example: count 3, cooldown 0, used 2 with a
    /// maximum of 2 gives false.
    /// </summary>
    public bool CanUseItem(ushort itemID)
    {
        if (GS_Game.mInstance == null)
        {
            return false;
        }
        if (mItemDataMap.ContainsKey(itemID) == false)
        {
            return false;
        }
        if (StaticDataMgr.mInstance.mItemDataMap.ContainsKey(itemID) == false)
        {
            return false;
        }
        Item item = mItemDataMap[itemID];
        if (item.mItemCnt <= 0)
        {
            return false;
        }
        if (item.mCDLeft > 0)
        {
            return false;
        }
        if (item.mItemUseCntCurLevel >= item.mProtoData.mMaxUseCntPerLevel)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Expects itemID to be in mItemDataMap, since an absent key makes the indexer throw; unlike
    /// the next method it checks only the use limit.
    /// </summary>
    public bool IsItemUseLimit(ushort itemID)
    {
        Item item = mItemDataMap[itemID];
        if (item.mItemUseCntCurLevel >= item.mProtoData.mMaxUseCntPerLevel)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Treats a missing game scene, entry or static data as having reached the limit.
    /// </summary>
    public bool IsItemUseCountCurLevelReachedLimitation(ushort itemID)
    {
        if (GS_Game.mInstance == null)
        {
            return true;
        }
        if (mItemDataMap.ContainsKey(itemID) == false)
        {
            return true;
        }
        if (StaticDataMgr.mInstance.mItemDataMap.ContainsKey(itemID) == false)
        {
            return true;
        }
        Item item = mItemDataMap[itemID];
        if (item.mItemUseCntCurLevel >= item.mProtoData.mMaxUseCntPerLevel)
        {
            return true;
        }
        return false;
    }

    public float GetItemCD(int itemID)
    {
        float cd = 0;
        if(mItemDataMap.ContainsKey(itemID))
        {
            cd = mItemDataMap[itemID].mCDLeft;
        }
        return cd;
    }
    public int GetItemCnt(int itemID)
    {
        int cnt = 0;
        if (mItemDataMap.ContainsKey(itemID))
        {
            cnt = mItemDataMap[itemID].mItemCnt; 
        }
        return cnt;
    }
    

    /// <summary>
    /// "1,3|2,0" gives AddItem(1,3) then AddItem(2,0); empty segments are skipped, and a segment
    /// without a number before and after a comma makes Parse or the index throw.
    /// </summary>
    public void LoadItemData()
    {
        mItemDataMap.Clear();
        string itemList = CryptoPrefs.GetString("ItemData", string.Empty);
        if (itemList == string.Empty)
        {
            // Seeding goes through AddItem, which saves at once, so the next load finds these
            // entries.
            AddItem(SpinItemID, 1);
            AddItem(LaserItemID, 1);
        }
        else
        {
            string[] items = itemList.Split("|".ToCharArray());
            foreach (string str in items)
            {
                if (str == string.Empty)
                    continue;
                string[] slices = str.Split(",".ToCharArray());
                ushort itemID = ushort.Parse(slices[0]);
                int itemCnt= int.Parse(slices[1]);
                AddItem(itemID, itemCnt);
            }
        }
    }
    /// <summary>
    /// Separators go only between entries; an empty map saves an empty string, which the next load
    /// treats as a first run and seeds again.
    /// </summary>
    public void SaveItemData()
    {
        string itemStr = string.Empty;
        foreach (var item in mItemDataMap)
        {
            if (itemStr != string.Empty)
                itemStr += "|";
            itemStr += item.Value.mItemID.ToString() + "," + item.Value.mItemCnt.ToString();
        }
        CryptoPrefs.SetString("ItemData", itemStr);
        CryptoPrefs.Save();
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Resets per-level use counts every time the scene named "Game" loads, whatever the load
        // mode.
        if(scene.name == "Game")//game scene loaded, reset item data
        {
            foreach(var item in mItemDataMap)
            {
                item.Value.mItemUseCntCurLevel = 0;
            }
        }
    }

    /// <summary>
    /// Linear search in which the first matching entry wins; null when there is no instance or no
    /// match.
    /// </summary>
    public static Sprite GetItemBigIcon(ushort itemID)
    {
        if (mInstance == null)
        {
            return null;
        }
        Sprite icon = null;
        foreach (var spData in mInstance.m_ItemSprites)
        {
            if (spData.m_ItemID == itemID)
            {
                icon = spData.m_BigIcon;
                break;
            }
        }
        return icon;
    }

    public static Sprite GetItemSmallIcon(ushort itemID)
    {
        if (mInstance == null)
        {
            return null;
        }
        Sprite icon = null;
        foreach (var spData in mInstance.m_ItemSprites)
        {
            if (spData.m_ItemID == itemID)
            {
                icon = spData.m_SmallIcon;
                break;
            }
        }
        return icon;
    }

    /// <summary>
    /// Name sent to UmengMgr.Use; empty when the ID has no static data, and types other than the
    /// two mapped ones fall back to the enum name with a warning.
    /// </summary>
    public static string GetItemNameForAnalyze(ushort itemID)
    {
        string itemName = string.Empty;
        if (StaticData.StaticDataMgr.mInstance.mItemDataMap.ContainsKey(itemID))
        {
            StaticData.Data.ItemData item = StaticData.StaticDataMgr.mInstance.mItemDataMap[itemID];
            
            switch(item.mItemType)
            {
                case EItemFunctionType.AimingLine:
                    itemName = "Laser";
                    break;
                case EItemFunctionType.RotateCenter:
                    itemName = "Spin";
                    break;
                default:
                    itemName = item.mItemType.ToString();
                    Debug.LogWarning("Not set a type name for item" + itemID);
                    break;
            }
		}

        return itemName;
    }
}
