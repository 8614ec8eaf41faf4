/*
 * Shows one item in a modal panel, either as a new unlock or as an award with a count. OnEnable
 * resets the dim backdrop to 0.3 alpha, and Update raises it by 3 per second up to 0.85.
 * LoadUnlockItem or LoadAwardItem sets the title and fills icon and text through LoadItemData,
 * then ShowProcess reveals the parts in steps. The panel stays up until OnReturnBtn deactivates
 * it, which is what GS_Result waits for.
 */
using StaticData;
using StaticData.Data;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameResultAwardItemPanel : MonoBehaviour
{
    public Image m_BlackBg;

    public GameObject m_AwardTitle;
    public GameObject m_UnlockTitle;
    public Image m_ItemIcon;
    public Text m_ItemCont;

    public GameObject[] m_Glows;

    public GameObject m_TextBg;
    public Text m_Text;

    public GameObject m_ReturnBtn;

    Color mBlackColor;

	// Use this for initialization
	void Start () 
    {	
	}

    void OnEnable()
    {
        mBlackColor = Color.black;
        mBlackColor.a = 0.3f;
        m_BlackBg.color = mBlackColor;
    }

    // Update is called once per frame
    void Update () 
    {
        if (mBlackColor.a < 0.85f)
        {
            mBlackColor.a += 3f * Time.deltaTime;
            m_BlackBg.color = mBlackColor;
        }
	}

    public void LoadUnlockItem(ushort itemID)
    {
        m_AwardTitle.SetActive(false);
        m_UnlockTitle.SetActive(true);

        m_ItemCont.gameObject.SetActive(false);

        LoadItemData(itemID);
        StartCoroutine(ShowProcess(m_UnlockTitle));
    }

    public void LoadAwardItem(ushort itemID)
    {
        m_AwardTitle.SetActive(true);
        m_UnlockTitle.SetActive(false);

        m_ItemCont.gameObject.SetActive(true);
        // The count comes from GameLogic's current award, not from itemID.
        m_ItemCont.text = GameLogic.mInstance.mAwardItemCount.ToString();

        LoadItemData(itemID);
        StartCoroutine(ShowProcess(m_AwardTitle));
    }

    void LoadItemData(ushort itemID)
    {
        // An unknown id hides the icon and leaves m_Text as it was from the previous item.
        if (!StaticDataMgr.mInstance.mItemDataMap.ContainsKey(itemID))
        {
            m_ItemIcon.gameObject.SetActive(false);
            return;
        }

        ItemData data = StaticDataMgr.mInstance.mItemDataMap[itemID];

        m_ItemIcon.gameObject.SetActive(true);
        m_ItemIcon.sprite = ItemMgr.GetItemBigIcon(itemID);
        m_ItemIcon.SetNativeSize();

        string text = string.Empty;
        // Builds rich text: the looked-up name on its own line at size 30 in yellow, then the
        // description.
        text += "<size=30><color=yellow>" + StringMgr.Get(data.mDispName) +  "</color></size>\n";
        text += StringMgr.Get(data.mDesc);

        m_Text.text = text;
    }

    public void OnReturnBtn()
    {
        gameObject.SetActive(false);
    }


    IEnumerator ShowProcess(GameObject title)
    {
        title.SetActive(false);
        foreach (GameObject glow in m_Glows)
            glow.SetActive(false);
        // An icon that LoadItemData hid stays hidden.
        bool showIcon = m_ItemIcon.gameObject.activeSelf;
        m_ItemIcon.gameObject.SetActive(false);
        m_TextBg.SetActive(false);
        m_ReturnBtn.SetActive(false);

        // Reveals the title, then glows and icon, then the text background, then the return
        // button, at 0.1, 0.2, 0.35 and 0.5 seconds.
        yield return new WaitForSeconds(0.1f);
        title.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        foreach (GameObject glow in m_Glows)
            glow.SetActive(true);

        m_ItemIcon.gameObject.SetActive(showIcon);

        yield return new WaitForSeconds(0.15f);

        m_TextBg.SetActive(true);

        yield return new WaitForSeconds(0.15f);

        m_ReturnBtn.SetActive(true);
    }
}
