/*
 * Puts a randomly chosen sprite from the list on the attached Image at start, then resizes the
 * Image to that sprite.
 */
using UnityEngine;

public class MenuStartBtnBg : MonoBehaviour
{
    public Sprite[] m_BgSpriteList;

    void Start()
    {
        Sprite newSprite = m_BgSpriteList[UnityEngine.Random.Range(0, m_BgSpriteList.Length)];
        GetComponent<UnityEngine.UI.Image>().sprite = newSprite;
        GetComponent<UnityEngine.UI.Image>().SetNativeSize();
    }

    void Update()
    {
    }
}
