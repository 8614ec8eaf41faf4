/*
 * Screen-change fade. The instance set in Awake serves the static Show, which raises the black
 * image's alpha over time/2, runs the action at full black, then lowers the alpha back and hides
 * the image.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades m_BlackImage to black over half the time, runs the action, then fades back.
/// </summary>
public class ScreenSwitchBlackout : MonoBehaviour
{
    private static ScreenSwitchBlackout mInstance = null;

    public Image m_BlackImage;

    void Awake()
    {
        mInstance = this;
        // The image stays disabled until a fade starts.
        m_BlackImage.enabled = false;
    }

    public static void Show(float time, Action action)
    {
        mInstance.StartCoroutine(mInstance.ShowProcess(time, action));
    }

    IEnumerator ShowProcess(float time, Action action)
    {
        float halfTime = time / 2;
        m_BlackImage.enabled = true;
        for (float t = 0; t < halfTime; t += Time.deltaTime) {
            SetAlpha(t / halfTime);
            yield return null;
        }
        // Alpha is set to 1 here because the loop exits before t/halfTime reaches 1. If time is 0,
        // both loops are skipped and the action runs at once.
        SetAlpha(1);
        action();
        for (float t = 0; t < halfTime; t += Time.deltaTime) {
            SetAlpha(1 - t / halfTime);
            yield return null;
        }
        SetAlpha(0);
        m_BlackImage.enabled = false;
    }

    void SetAlpha(float alpha)
    {
        m_BlackImage.color = new Color(0, 0, 0, alpha);
    }
}
