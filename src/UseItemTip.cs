/*
 * Fades a tip background and its text in, holds them, then fades them out, at most m_MaxShowCount
 * times for the life of this component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UseItemTip : MonoBehaviour {
	public string m_StringRefName;
	public Image m_TipBg;
	public Text m_TipText;
	public int m_MaxShowCount;
	private int mShowedCount;
	private void Start() {
		m_TipText.text = StaticData.StringMgr.Get(m_StringRefName);
	}

	private void OnEnable() {
		Hide();
	}

	public void Show() {
		Show(m_StringRefName);
	}

	public void Show(string strRef) {
		m_TipText.text = StaticData.StringMgr.Get(strRef);
		// The text changes even when the limit is reached and nothing is shown.
		if(mShowedCount >= m_MaxShowCount) return;
		mShowedCount ++;

		// Hide stops any running fade, so a new fade restarts from zero alpha.
		Hide();
		StartCoroutine(_ShowProcess());
	}

	private IEnumerator _ShowProcess() {
		m_TipBg.enabled = true;
		m_TipText.gameObject.SetActive(true);
		var bgColor = m_TipBg.color;
		var textColor = m_TipText.color;
		bgColor.a = 0;
		textColor.a = 0;
		// At 2 per second, the fade-in stops near 0.9 after about 0.45 seconds, and the tip then
		// stays for two seconds.
		while(bgColor.a < 0.9f) {
			bgColor.a = Mathf.Min(1.0f, bgColor.a + 2 * Time.deltaTime);
			textColor.a = bgColor.a;
			m_TipBg.color = bgColor;
			m_TipText.color = textColor;
			yield return null;
		}
		yield return new WaitForSeconds(2.0f);
		while(bgColor.a > 0) {
			bgColor.a = Mathf.Max(0, bgColor.a - 2 * Time.deltaTime);
			textColor.a = bgColor.a;
			m_TipBg.color = bgColor;
			m_TipText.color = textColor;
			yield return null;
		}
	}

	public void Hide() {
		StopAllCoroutines();

		m_TipText.gameObject.SetActive(false);
		m_TipBg.enabled = false;
	}
}
