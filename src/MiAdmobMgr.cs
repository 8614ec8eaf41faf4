/*
 * Ad backend that makes static calls on a Java class through AndroidJavaClass. Awake creates the
 * class and logs any exception, and Start destroys the component and clears the singleton if
 * creation failed. Rewarded and interstitial requests both call the Java "ShowInterstitial" and
 * store a callback, which OnAwardedAdPlayed runs when it is invoked from outside.
 */
using UnityEngine;

public class MiAdmobMgr : MonoBehaviour, IAdMgr
{

    public static MiAdmobMgr mInstance = null;

    System.Action mAwardedAdSuccess = null;
    System.Action mAwardedAdFailed = null;
    System.Action mInterstitialCloseAction = null;

    AndroidJavaClass mJavaClass = null;
    // Use this for initialization
    void Awake()
    {
        mInstance = this;
        try
        {
            mJavaClass = new AndroidJavaClass("com.dorriza.plugin.miad.MiADPlugin");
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

    public void InitAd()
    {
        mJavaClass.CallStatic("InitAd");
    }

    public void ShowAwardedAd(System.Action succAction, System.Action failedAction)
    {
        mJavaClass.CallStatic("ShowInterstitial");
        mAwardedAdSuccess = succAction;
        mAwardedAdFailed = failedAction;
    }

    public void ShowBanner()
    {
        mJavaClass.CallStatic("ShowBanner");
    }
    public void CloseBanner()
    {
        mJavaClass.CallStatic("CloseBanner");
    }

    public void ShowInterstitial(System.Action onCloseAction)
    {
		// Shares the field with the rewarded success callback and clears the failure callback, so
		// OnAwardedAdPlayed runs whichever request came last.
		mAwardedAdSuccess = onCloseAction;
		mAwardedAdFailed = null;
        mJavaClass.CallStatic("ShowInterstitial");
    }
    public void CloseInterstitial()
    {
        mJavaClass.CallStatic("LodeAd");
    }

    public void OnAwardedAdPlayed()
    {
        if (mAwardedAdSuccess != null)
            mAwardedAdSuccess();
    }
}
