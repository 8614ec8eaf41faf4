/*
 * Mi channel payment plugin that forwards login, payment and the quit dialog to a Java class
 * through AndroidJavaClass static calls. Awake tries to create the class, and Start destroys the
 * component and clears the singleton when that failed. Pay first turns the product name into a
 * prefixed code and turns the price into a whole number of hundredths.
 */
using UnityEngine;

public class MiMgr : MonoBehaviour, IAPPluginInterface
{
    public static MiMgr mInstance = null;

    AndroidJavaClass mJavaClass = null;
    // Use this for initialization
    void Awake()
    {
        mInstance = this;
        try
        {
            mJavaClass = new AndroidJavaClass("com.dorriza.plugin.mi.MiPlugin");
        }
        catch (System.Exception ex)
        {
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
        // Unlike Pay and ShowQuitDialog, this does not check mJavaClass for null.
        mJavaClass.CallStatic("Login");
    }
    public void Pay(string payType, float yuanPrice, string productName, string productDesc, string callBackObj, string callBackkMsg)
    {
        if (mJavaClass != null)
        {
            string inPayType = string.Empty;
            // "Spin5" becomes "bh07|Spin5"; any name not listed leaves inPayType as an empty
            // string.
            switch (payType)
            {
                case "Spin5":
                    inPayType = "bh07|" + payType;
                    break;
                case "Spin10":
                    inPayType = "bh08|" + payType;
                    break;
                case "Spin25":
                    inPayType = "bh09|" + payType;
                    break;
                case "Laser5":
                    inPayType = "bh10|" + payType;
                    break;
                case "Laser10":
                    inPayType = "bh11|" + payType;
                    break;
                case "Laser25":
                    inPayType = "bh12|" + payType;
                    break;
                default:
                    break;
            }
            float price = yuanPrice * 100;
            // The cast truncates, e.g. 1.999 * 100 = 199.9 becomes 199, and 6 becomes 600.
            int priceInt = (int)price;
            mJavaClass.CallStatic("Pay", inPayType, priceInt, productName, productDesc, callBackObj, callBackkMsg);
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
