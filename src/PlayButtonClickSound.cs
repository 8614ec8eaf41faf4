/*
 * Hooks the sibling Button's click event so each click plays the named sound through SoundMgr.
 */
using UnityEngine;
using UnityEngine.UI;  

public class PlayButtonClickSound : MonoBehaviour  
{  
    [Tooltip("在SoundMgr设定的音效名称")]
    public string m_SoundName = string.Empty;
    
    void Start()  
    {  
        Button   button = GetComponent<Button>();  
        if (button != null)   
            button.onClick.AddListener(  
                () => { 
                    // The name is read at click time, so changing it after Start still takes
                    // effect.
                    if (m_SoundName != string.Empty)
                    {
                        SoundMgr.PlaySoundEffect(m_SoundName, 1f); 
                    }
                } 
            );  
    }  
}  
