/*
 * UIScaleForScreen applies a uniform scale and a position offset only when the screen's aspect
 * ratio matches a configured width and height, in either orientation. UIForIPhoneX only stores an
 * offset and acts on nothing in its Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIForIPhoneX : MonoBehaviour
{
	public Vector3 m_PosDelta;

	// Use this for initialization
	void Start()
	{
	}
}

public class UIScaleForScreen : MonoBehaviour
{
	public Vector3 m_PosDelta;
	public float m_Scale;
	public int m_WhenScreenWidth;
	public int m_WhenScreenHeight;

	// Use this for initialization
	void Start()
	{
		bool bShouldScale = false;
		float fScreenRatio = (float)Screen.width / (float)Screen.height;
		// Both width/height and height/width are accepted. For example, 1125x2436 configured as
		// 2436x1125 still matches through the swapped check.
		if (Mathf.Abs(fScreenRatio - (float)m_WhenScreenWidth / (float)m_WhenScreenHeight) < 0.001)
			bShouldScale = true;
		else if (Mathf.Abs(fScreenRatio - (float)m_WhenScreenHeight / (float)m_WhenScreenWidth) < 0.001)
			bShouldScale = true;

		if (bShouldScale)
		{
			RectTransform rectTransform = GetComponent<RectTransform>();
			Vector3 vScale = new Vector3(m_Scale, m_Scale, m_Scale);
			if (rectTransform != null)
			{
				// UI elements are offset through anchoredPosition3D, so the shift is relative to
				// their anchors. Plain transforms use localPosition instead.
				Vector3 vPos = rectTransform.anchoredPosition3D + m_PosDelta;
				rectTransform.anchoredPosition3D = vPos;
				rectTransform.localScale = vScale;
			}
			else
			{
				Vector3 vPos = transform.localPosition + m_PosDelta;
				transform.localPosition = vPos;
				transform.localScale = vScale;
			}
		}
	}
}
