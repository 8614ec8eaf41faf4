/*
 * Inspector-editable pairing of an item ID with its small and big icons.
 */
using UnityEngine;
[System.Serializable]
public class ItemSpriteData
{
    public ushort m_ItemID;
    public Sprite m_SmallIcon;
    public Sprite m_BigIcon;
}
