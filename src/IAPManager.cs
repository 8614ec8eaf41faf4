/*
 * Picks a payment plugin for the current channel at startup, forwards login and payment requests
 * to it, and turns the plugin's string result into item grants and events. Start records the
 * singleton, hides the quit canvas and attaches the channel component, then schedules InitIAP
 * after 0.1 s and StartLogin after 2 s. Static Pay hands the plugin this object's name and
 * "OnPayResult" as the reply target. OnPayResult looks the product up in the dictionary filled by
 * InitIAP and adds the purchased items through ItemMgr. Quit requests either open the plugin's own
 * dialog or show m_QuitDialogCanvas.
 */
using UnityEngine;
using System.Collections.Generic;
using GlobalDefine;
using StaticData.Data;
using UnityEngine.UI;

public class IAPManager : MonoBehaviour
{

    static IAPManager mInstance = null;
    IAPPluginInterface mCurIapPlugin = null;
    public GameObject m_QuitDialogCanvas = null;

    /// <summary>
    /// Keyed by mRefName and holding only entries whose channel is GooglePlay; a second entry with
    /// the same mRefName makes Dictionary.Add throw.
    /// </summary>
    Dictionary<string, IAPData> mIapDic = new Dictionary<string, IAPData>();
    void Start()
    {
        IAPManager.mInstance = this;
        m_QuitDialogCanvas.SetActive(false);
        // A channel other than Oppo, Vivo or Mi leaves mCurIapPlugin null, so StartLogin and Pay
        // only log an error.
        switch (VersionInfo.mCurChannel)
        {
            case EChannel.Oppo:
                OppoMgr oppoPlugin = gameObject.AddComponent<OppoMgr>();
                mCurIapPlugin = oppoPlugin;
                break;
            case EChannel.Vivo:
                VivoMgr vivoPlugin = gameObject.AddComponent<VivoMgr>();
                mCurIapPlugin = vivoPlugin;
                break;
            case EChannel.Mi:
                MiMgr miPlugin = gameObject.AddComponent<MiMgr>();
                mCurIapPlugin = miPlugin;
                break;
            default:
                break;
        }
        //delay to avoid start time cost, this gameobject add script is later then other managers, so we dont wan it to be them
        Invoke("InitIAP", 0.1f);
        // Invoke finds methods by name, so renaming InitIAP or StartLogin means changing these
        // strings too.
        Invoke("StartLogin", 2f);
    }

	void InitIAP()
	{
        foreach (var iap in StaticData.StaticDataMgr.mInstance.mIAPDataMap)
        {
            IAPData data = iap.Value;
            if (data.mChanel == EChannel.GooglePlay)
            {
                mIapDic.Add(data.mRefName, data);
            }
        } 
	}

    
    /// <summary>
    /// Returns null when there is no instance or refName is unknown, which includes the first 0.1 s
    /// before InitIAP fills the dictionary.
    /// </summary>
    public static IAPData GetIAPData(string refName)
    {
        if (mInstance == null)
            return null;
        if (mInstance.mIapDic.ContainsKey(refName))
        {
            return mInstance.mIapDic[refName];
        }
        return null;
    }

    void StartLogin()
    {
        if (mInstance == null)
            return;
        if(mInstance.mCurIapPlugin == null)
        {
            Debug.LogError("IapPlugin not available:" + VersionInfo.mCurChannel);
            return;
        }
        // OppoMgr and VivoMgr ignore this call; MiMgr forwards it to its Java class.
        mInstance.mCurIapPlugin.Login(string.Empty);
    }
    public static void Pay(string payType, float yuanPrice, string productName, string productDesc)
    {
        if (mInstance == null)
            return;
        if (mInstance.mCurIapPlugin == null)
        {
            Debug.LogError("IapPlugin not available:" + VersionInfo.mCurChannel);
            return;
        }
        // The GameObject name and "OnPayResult" travel with the order so the result comes back as
        // a single string to OnPayResult below.
        mInstance.mCurIapPlugin.Pay(payType, yuanPrice, productName, productDesc, mInstance.gameObject.name, "OnPayResult");
    }

    /// <summary>
    /// Expects "result|productRefName", e.g. "Success|Spin5": the lowered "success" contains
    /// "succ", so "Spin5" is looked up and granted. The checks run in the order succ, fail, cancel,
    /// and a result matching none of them fires no event.
    /// </summary>
    public void OnPayResult(string param)
    {
        Debug.Log("OnPayResult:" + param);
        string[] paramArr = param.Split("|".ToCharArray());
        if (paramArr.Length < 2)
        {
            Debug.LogError("OnPayResult param errer:" + param);
            return;
        }

        string resultStr = paramArr[0].ToLower();
        string itemName = paramArr[1];
        if (resultStr.Contains("succ"))
        {
            IAPData iapData = GetIAPData(itemName);
            if (iapData != null)
            {
                int itemCount = iapData.mParamCount;
				ushort itemId = iapData.mParamID;
                // AddItem also saves the inventory and fires ItemCountChanged, so item buttons
                // refresh on their own.
                ItemMgr.mInstance.AddItem(itemId, itemCount);
                EventMgr.FireEvent("IapSuccess", param);
            }
            else
            {
                Debug.LogError("IapSuccess buy unknown itemType:" + itemName);
                EventMgr.FireEvent("IapFailed", param);
            }

        }
        else if (resultStr.Contains("fail"))
        {
			// Fail and cancel are handled the same way: an interstitial is shown, Time.timeScale
			// returns to 1 when it closes, and IapFailed carries the raw string.
			AdManager.ShowInterstitial(delegate {
				Time.timeScale = 1.0f;
			});
            EventMgr.FireEvent("IapFailed", param);
        }
        else if (resultStr.Contains("cancel"))
        {
			AdManager.ShowInterstitial(delegate {
				Time.timeScale = 1.0f;
			});
            EventMgr.FireEvent("IapFailed", param);
        }
    }
    /// <summary>
    /// Dereferences mInstance directly, so it may only be called after Start; Oppo and Vivo use the
    /// native dialog, while Mi and all other channels show the Unity canvas.
    /// </summary>
    public static void ShowQuit()
    {
        switch(VersionInfo.mCurChannel)
        {
            case EChannel.Oppo:
                mInstance.mCurIapPlugin.ShowQuitDialog();
                break;
            case EChannel.Vivo:
                mInstance.mCurIapPlugin.ShowQuitDialog();
                break;
            case EChannel.Mi:
                mInstance.m_QuitDialogCanvas.SetActive(true);
                break;
            default:
                mInstance.m_QuitDialogCanvas.SetActive(true);
                break;
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }
    /// <summary>
    /// Unlike QuitGame, the OK button saves GlobalData before quitting.
    /// </summary>
    public void OnQuitOKBtn()
    {
        GlobalData.Save();
        Application.Quit();
    }

    public void OnQuitCancelBtn()
    {
        m_QuitDialogCanvas.SetActive(false);
    }
    public static void OnGamePause()
    {
        mInstance.mCurIapPlugin.OnGamePause();
    }
    void OnApplicationFocus(bool focus)
    {
    }

}
