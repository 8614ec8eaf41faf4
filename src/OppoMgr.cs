/*
 * Oppo channel payment plugin. Awake tries to create the Java class, and Start destroys the
 * component and clears the singleton when that failed. Pay passes the product code through
 * unchanged, Login does nothing, and the quit dialog is shown by the Java side.
 */
using UnityEngine;

public class OppoMgr : MonoBehaviour, IAPPluginInterface
{
	public static OppoMgr mInstance = null;

	AndroidJavaClass mJavaClass = null;
	// Use this for initialization
	void Awake()
	{
		mInstance = this;
		try{
		mJavaClass = new AndroidJavaClass("com.dorriza.plugin.oppo.OppoPlugin");
		}catch(System.Exception ex){
			Debug.LogError(ex);
		}
	}
	void Start()
	{
		if (mJavaClass == null)
		{
			mInstance = null;
			Destroy(this);
		}
	}
	public void Login(string param)
	{
        
    }
	public void Pay(string payType, float yuanPrice, string productName, string productDesc, string callBackObj, string callBackkMsg)
	{
        if (mJavaClass != null)
        {
            float price = yuanPrice * 100;
            // The cast truncates toward zero, e.g. 12.5 * 100 gives 1250, while 0.999 * 100 gives
            // 99.
            int priceInt = (int)price;
            mJavaClass.CallStatic("Pay", payType, priceInt, productName, productDesc, callBackObj, callBackkMsg);
        }
	}
    public void ShowQuitDialog()
    {
        if (mJavaClass != null)
        {
            mJavaClass.CallStatic("ShowQuitDialog");
        }
    }
    public void OnGamePause()
    {
    }

}
