/*
 * UI button for one item: shows its count and cooldown seconds, tints itself white or grey, and
 * asks ItemMgr to use the item when clicked. Start reads the unlock state once from UnlockMgr
 * using m_LockID. The count refreshes on the ItemCountChanged event, which is subscribed only
 * while the button is enabled, and again when a cooldown ends. Update works only while the
 * cooldown text is visible, and OnItemClicked turns that text on after a successful use. Debug
 * mode overrides both the lock and the tint.
 */
using UnityEngine;
using StaticData.Data;
using GlobalDefine;
using UnityEngine.UI;

public class ItemBtn : MonoBehaviour
{

    public int m_ItemID;
    public ushort m_LockID = 0;
    public Text m_CDText = null;
    public Text mCountText = null;
    public UseItemTip m_ItemTip = null;

    Image mItemBtnImage;
    bool mIsItemUnlocked = true;

    public ItemBtn()
    {
    }

    void Start()
    {
        mItemBtnImage = gameObject.GetComponent<Image>();
        m_CDText.gameObject.SetActive(false);
        UpdateCount();
        
        mIsItemUnlocked = UnlockMgr.IsUnlocked(m_LockID);
        if(!mIsItemUnlocked)
        {
            mItemBtnImage.color = new Color(0.5f, 0.5f, 0.5f);
        }
    }
    
    void OnEnable()
    {
        EventMgr.AddEventHandler("ItemCountChanged", OnItemCountChanged);
    }
    
    void OnDisable()
    {
        EventMgr.RemoveEventHandler("ItemCountChanged", OnItemCountChanged);
    }

    // Update is called once per frame
    void Update()
    {
        // While no cooldown text is shown the tint is set only by UpdateCount, not every frame.
        if (!m_CDText.gameObject.activeInHierarchy)
            return;

        float cd = ItemMgr.mInstance.GetItemCD(m_ItemID);
        if (cd > 0f)
        {
            mItemBtnImage.color = new Color(0.5f, 0.5f, 0.5f);
            // Truncates, so 2.7 s shows "2" and the last fraction of a second shows "0".
            int sec = (int)cd;
            m_CDText.text = sec.ToString();
        }
        else
        {
            // Hiding the text stops the per-frame work until the next successful use.
            m_CDText.gameObject.SetActive(false);
            UpdateCount();
        }

        //  if the item can use then highlight it
        if (mIsItemUnlocked)
        {
            if (ItemMgr.mInstance.CanUseItem((ushort)m_ItemID))
            {
                mItemBtnImage.color = Color.white;
            }
            else
            {
                mItemBtnImage.color = new Color(0.5f, 0.5f, 0.5f);
            }
        }
        else
        {
            mItemBtnImage.color = new Color(0.5f, 0.5f, 0.5f);
        }

        if (DebugMode.IsDebugMode)
        {
            // Debug mode forces white even for locked items or items in cooldown.
            mItemBtnImage.color = Color.white;
        }
    }

    public void OnItemClicked()
    {
        // In debug mode a locked item is still tried.
        if (mIsItemUnlocked || DebugMode.IsDebugMode)
        {
            if (ItemMgr.mInstance.UseItem((ushort)m_ItemID))
            {
                m_CDText.gameObject.SetActive(true);
                UpdateCount();
            }
            else
            {
                // Only the per-level limit gets a tip; failures from zero count, cooldown or being
                // outside the game scene do nothing visible.
                if (ItemMgr.mInstance.IsItemUseLimit((ushort)m_ItemID))
                {
                    if (m_ItemTip != null)
                    {
                        m_ItemTip.Show("达到本关最大使用次数提示");
                    }
                }
            }
        }
        else
        {
            if (m_ItemTip != null)
            {
                m_ItemTip.Show("道具未解锁");
            }
        }
    }

    /// <summary>
    /// Grey when locked or when CanUseItem is false, for example at count 0 or outside the game
    /// scene.
    /// </summary>
    void UpdateCount()
    {
        int itemCnt = ItemMgr.mInstance.GetItemCnt(m_ItemID);
        mCountText.text = itemCnt.ToString();
        
        if (mIsItemUnlocked)
        {
            if (ItemMgr.mInstance.CanUseItem((ushort)m_ItemID))
            {
                mItemBtnImage.color = Color.white;
            }
            else
            {
                mItemBtnImage.color = new Color(0.5f, 0.5f, 0.5f);
            }
        }
        else
        {
            mItemBtnImage.color = new Color(0.5f, 0.5f, 0.5f);
        }
    }

    public void OnItemCountChanged(object param)
    {
        UpdateCount();
    }
}
