/*
 * Buy button for one IAP entry, looked up by m_IapRefName. Start writes the entry's price and item
 * count into the optional texts. A click sends its id, price, name and description to
 * IAPManager.Pay, and SetEnable greys out and blocks the whole button tree.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 内购按钮
/// </summary>
public class IAPItemButton : MonoBehaviour {
	// IAP 的 引用名称，查询IAP.xml表格
	[Tooltip("Iap引用名称，查询Iap.xml表")]
	public string m_IapRefName;
	public Text m_ItemCountText;
	public Text m_ItemPriceText;

	private void Start() {
		RefreshInfo();
	}
	
	private void OnEnable() {
		EventMgr.AddEventHandler("ItemPriceUpdated", OnItemPriceUpdated);
	}
	
	private void OnDisable() {
		EventMgr.RemoveEventHandler("ItemPriceUpdated", OnItemPriceUpdated);
	}


	public void OnClick() {
		var iapData = IAPManager.GetIAPData(m_IapRefName);
		// An unknown reference name makes the click do nothing.
		if(iapData == null) {
			return;
		}
		
		string iapId = iapData.mRefName;
		// float类型 单位：元
		float price = iapData.mPrice;
		string iapName = iapData.mIAPName;
		string iapDesc = iapData.mIAPDesc;
		IAPManager.Pay(iapId, price, iapName, iapDesc);
	}
	
	public void OnItemPriceUpdated(object param) {
		
	}
	
	private void RefreshInfo() {
		var iapData = IAPManager.GetIAPData(m_IapRefName);
		if(iapData == null) {
			return;
		}
		
		if(m_ItemPriceText != null) {
			m_ItemPriceText.text = iapData.mPrice.ToString();
		}
		
		if(m_ItemCountText != null) {
			m_ItemCountText.text = iapData.mParamCount.ToString();
		}
	}
	
	public void SetEnable(bool enable) {
		_SetEnable(gameObject, enable);
		
		Debug.Log("SetEnable:" + enable);
	}
	
	private void _SetEnable(GameObject obj, bool enable) {
		Color col = Color.white;
		if(enable) {
			// Multiplying a Color by a float scales alpha too, so a disabled element becomes (0.8,
			// 0.8, 0.8, 0.8) and an enabled one plain white, replacing any color set in the
			// editor.
			col = col * 1.0f;
		}else {
			col = col * 0.8f;
		}
		
		// UIButton是子物体的，不能禁用本物体
		var btn = obj.GetComponent<Button>();
		if(btn != null) {
            btn.interactable = enable;
        }
		
		var img = obj.GetComponent<Image>();
		if(img != null) {
			img.color = col;
		}
		var text = obj.GetComponent<Text>();
		if(text) {
			text.color = col;
		}
		
		// Recursion applies the same tint and interactable state to every descendant.
		for(int i=0; i<obj.transform.childCount; ++ i) {
			var subObj = obj.transform.GetChild(i);
			_SetEnable(subObj.gameObject, enable);
		}
	}
}
