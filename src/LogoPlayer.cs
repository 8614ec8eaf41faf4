using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The logo in the Start scene: shown for m_ShowTime seconds, then the callback runs.
/// </summary>
public class LogoPlayer : MonoBehaviour
{
    private static LogoPlayer mInstance = null;

    public float m_ShowTime = 1.0f;

    void Awake()
    {
        mInstance = this;
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    public static void Play(Action finishAction)
    {
        mInstance.StartCoroutine(mInstance.PlayProcess(finishAction));
    }

    IEnumerator PlayProcess(Action finishAction)
    {
        yield return new WaitForSeconds(m_ShowTime);
        finishAction();
    }
}
