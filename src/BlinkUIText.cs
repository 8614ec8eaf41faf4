/*
 * Blinks a UI Text by toggling its enabled flag every interval for a set number of cycles. Each
 * cycle is a hide followed by a show, so the text ends enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkUIText : MonoBehaviour
{
    private Text text;
    private float blinkCnt;
    private float timeElapsed;
    private float blinkInterval = 1;

    void Start () 
    {
        text = GetComponent<Text>();
    }
    void Update () 
    {
        if (blinkCnt > 0)
        {
            timeElapsed += Time.deltaTime;
            if (timeElapsed >= blinkInterval)
            {
                timeElapsed = 0;
                text.enabled = !text.enabled;
                if(text.enabled)
                    blinkCnt--;
            }
        }
    }

    public void Blink(float vblinkCnt, float vblinkInterval)
    {
        // Fetching the Text here covers a call made before Start has run.
        if (text == null)
            text = GetComponent<Text>();
        if (text == null)
            return;
        blinkCnt = vblinkCnt;
        blinkInterval = vblinkInterval;
        timeElapsed = vblinkInterval;
    }
}
