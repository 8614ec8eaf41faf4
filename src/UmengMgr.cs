/*
 * Static wrappers forward analytics events for levels, payments, virtual currency, profiles and
 * custom events to a static Java plugin class through Unity's AndroidJavaClass. Awake stores the
 * component as the shared instance and builds the Java class handle. Each wrapper first logs its
 * arguments, then calls the Java method of the same name only when both the instance and the
 * handle exist. Until Awake has run, or if building the handle fails, calls only log.
 */
using UnityEngine;

public class UmengMgr : MonoBehaviour 
{
    /// <summary>
    /// Set by the most recent Awake; the static methods reach the Java handle through it.
    /// </summary>
    static UmengMgr mInstance = null;
    private AndroidJavaClass mJavaClass;
    void Awake()
    {
        mInstance = this;

		Debug.Log("UmengMgr.Awake");
        
        // A failed handle creation is logged and leaves mJavaClass null, which turns all the
        // wrappers into log-only calls instead of throwing.
        try
        {
            mJavaClass = new AndroidJavaClass("com.garravan.umengplugin.UmengPlugin");
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
    }

    /********************方法Begin**************************/
	//设置玩家级别
    public static void SetPlayerLevel(int level)
    {
        Debug.Log("UmengMgr.SetPlayerLevel(" + level + ")");
        // Skips the native call when Awake has not run or the handle could not be built.
        if (mInstance != null && mInstance.mJavaClass != null)
        {
          mInstance.mJavaClass.CallStatic("SetPlayerLevel", level);
        }
    }

	//进入关卡
	//说明：在进入关卡时调用，与FinishLevel配对使用，针对游戏中的某一具体关卡的表现进行统计
	public static void StartLevel(string level)
	{
		Debug.Log("UmengMgr.StartLevel(" + level + ")");
		if (mInstance != null && mInstance.mJavaClass != null)
		{
			mInstance.mJavaClass.CallStatic("StartLevel", level);
		}
	}
	
	//完成关卡
	public static void FinishLevel(string level)
	{
		Debug.Log("UmengMgr.FinishLevel(" + level + ")");
		if (mInstance != null && mInstance.mJavaClass != null)
		{
			mInstance.mJavaClass.CallStatic("FinishLevel", level);
		}
	}
	
	//关卡失败
	//说明：与StartLevel配对使用
	public static void FailedLevel(string level)
	{
		Debug.Log("UmengMgr.FailedLevel(" + level + ")");
		if (mInstance != null && mInstance.mJavaClass != null)
		{
			mInstance.mJavaClass.CallStatic("FailedLevel", level);
		}
	}
	
	//付费购买记录
	public static void Pay(double money, double coin, EUmengPaySource source)
	{
		Debug.Log("UmengMgr.Pay(" + money + "," + coin + ")");
		if (mInstance != null && mInstance.mJavaClass != null)
		{
			// The pay source is sent as its int value, 1 to 8 in EUmengPaySource, so the Java side
			// receives a plain number.
			mInstance.mJavaClass.CallStatic("Pay", money, coin, (int)source);
		}
	}
	
	//付费购买记录
	public static void Pay(double money, string item, int number, double price, EUmengPaySource source)
	{
		Debug.Log("UmengMgr.Pay(" + money + "," + item + ")");
		if (mInstance != null && mInstance.mJavaClass != null)
		{
			// Passes five arguments under the same Java method name as the three-argument Pay.
			mInstance.mJavaClass.CallStatic("Pay", money, item, number, price, (int)source);
		}
	}
	
	//虚拟币购买记录
	public static void Buy(string item, int number, double price)
	{
		Debug.Log("UmengMgr.Buy(" + item + "," + number + ")");
		if (mInstance != null && mInstance.mJavaClass != null)
		{
			mInstance.mJavaClass.CallStatic("Buy", item, number, price);
		}
	}
	
	//虚拟币使用记录
	public static void Use(string item, int number, double price)
	{
		Debug.Log("UmengMgr.Use(" + item + "," + number + ")");
		if (mInstance != null && mInstance.mJavaClass != null)
		{
			mInstance.mJavaClass.CallStatic("Use", item, number, price);
		}
	}
	
	//游戏赠送获得虚拟币记录
	//item为奖励Id
	//num为虚拟币数量
	//price为等值的价格
	//trigger为触发渠道		
	public static void Bonus(string item, int num, double price, int trigger)
	{
		Debug.Log("UmengMgr.Bonus(" + item + "," + num + ")");
		if (mInstance != null && mInstance.mJavaClass != null)
		{
			mInstance.mJavaClass.CallStatic("Bonus", item, num, price, trigger);
		}
	}	
	
	//当用游戏账号登录成功后，调用此函数设置用户ID后，然后再调用友盟的统计功能，可以让友盟后台统计到此用户数据
	public static void OnProfileSignIn(string sourceName, string userID)
	{
		Debug.Log("UmengMgr.OnProfileSignIn(" + sourceName + "," + userID + ")");
		if (mInstance != null && mInstance.mJavaClass != null)
		{
			mInstance.mJavaClass.CallStatic("OnProfileSignIn", sourceName, userID);
		}
	}
	
	//当用户退出当前账户时调用
	public static void OnProfileSignOff()
	{
		Debug.Log("UmengMgr.OnProfileSignOff()");
		if (mInstance != null && mInstance.mJavaClass != null)
		{
			mInstance.mJavaClass.CallStatic("OnProfileSignOff");
		}
	}
	
	//自定义事件
	//eventName自定义事件名称
	//param：参数json对象
	public static void OnEvent(string eventName, string param)
	{
		Debug.Log("UmengMgr.OnEvent(" + eventName + ", " + param + ")");
		if (mInstance != null && mInstance.mJavaClass != null)
		{
			// param goes across as a string, so a JSON object must already be serialized, for
			// example with a JSONNode's ToString.
			mInstance.mJavaClass.CallStatic("OnEvent", eventName, param);
		}
	}
	/********************方法End**************************/
}
