/*
 * Declares two contracts: IAdMgr shows rewarded, banner and interstitial ads with result or close
 * actions, and IFlyBallEventDelegate receives flying-ball hits on balls, walls and center.
 */
using UnityEngine;
using System;

public interface IAdMgr
{
    void InitAd();
    void ShowAwardedAd(Action succAction, Action failedAction);
    void ShowBanner();
    void CloseBanner();
    void ShowInterstitial(Action onCloseAction);
    void CloseInterstitial();
}

public interface IFlyBallEventDelegate
{
    void OnFlyBallHitBall(GameObject hitBall, Vector3 flyDir);
    void OnFlyballHitWall(GameObject hitWall, int count);
    void OnFlyballHitCenter(GameObject center, Vector3 flyDir);
}
