/*
 * Runtime state of one item type the player owns: its count, remaining cooldown, effect time, uses
 * in this level and its static definition. InitItem binds the definition from StaticDataMgr, and
 * OnUseItemBegin starts the cooldown and triggers the effect in the game scene. ItemMgr counts
 * cooldown and effect time down each frame and calls OnUseItemEnd when the effect time runs out.
 */
using UnityEngine;
using StaticData.Data;
using GlobalDefine;

[System.Serializable]
public class Item 
{
    public ushort mItemID;
    public int mItemCnt;
    public float mCDLeft; //if = 0 means we can use item now
    public float mItemEffectTime;
    public int mItemUseCntCurLevel; //用这个来检查，这个道具已经用了几次了，不能超过最大次数。
                                    //重生关本会清零
    public ItemData mProtoData;
    
    public Item()
    {
    }
	
	/// <summary>
	/// mProtoData stays null for an ID with no static data, and both OnUseItem methods then return
	/// at once; mItemUseCntCurLevel is not reset here.
	/// </summary>
	public void InitItem(ushort itemID)
    {
        mItemID = itemID;
        mProtoData = null;
        if(StaticData.StaticDataMgr.mInstance.mItemDataMap.ContainsKey(mItemID))
        {
            mProtoData = StaticData.StaticDataMgr.mInstance.mItemDataMap[mItemID];
        }
        mItemCnt = 0;
        mCDLeft = 0;
        mItemEffectTime = 0;
    }

    public void OnUseItemBegin()//only call from ItemManager
    {
        if(mProtoData == null)
        {
            return;
        }
        // Both effect types set mItemEffectTime to 0, so ItemMgr.Update never counts them down and
        // never calls OnUseItemEnd for them.
        mCDLeft = mProtoData.mCDTime;
        switch(mProtoData.mItemType)
        {
            case EItemFunctionType.RotateCenter:
                mItemEffectTime = 0;
                if (GS_Game.mInstance != null)
                    GS_Game.mInstance.SpinWheel();
                break;
            case EItemFunctionType.AimingLine:
                mItemEffectTime = 0;
                if (GS_Game.mInstance != null)
                    Shooter.SetShootingLineReflection(true);
                break;
        }
    }
    public void OnUseItemEnd()//only call from ItemManager
    {
        if (mProtoData == null)
            return;
        switch (mProtoData.mItemType)
        {
            case EItemFunctionType.RotateCenter:
                break;
            case EItemFunctionType.AimingLine:
                break;
        }
    }
}
