/*
 * Holds a sub-page's Text and sets it, doing nothing when no Text is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskInfoSubPage : MonoBehaviour
{
    public Text		m_TaskText;
    
    public void SetText(string text){
        if (m_TaskText != null) {
            m_TaskText.text = text;
        }
    }
}
