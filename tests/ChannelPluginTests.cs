using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Billing and ads as the shop offers them, through the game's own managers and the channel plugins' stand-ins.
public class ChannelPluginTests : GameTest
{
	static void OpenShop()
	{
		AwardTaken();
		Player.Start();
		Run("wait 5");
		OpenLevelPage();
		Run("call Level OnMenuShopBtn");
	}

	static int Spins { get { return ItemMgr.mInstance.GetItemCnt(ItemMgr.SpinItemID); } }

	// A click runs the button's handler while the button is interactable: the day's 30th ad grants, then the shop
	// opened again has its watch-ad button off.
	[Fact]
	public void AClickRunsTheWatchAdHandlerUntilTheDaysThirtyTurnItsButtonOff()
	{
		CryptoPrefs.SetInt("AwardedAdShowCountToday", 29);
		CryptoPrefs.SetLong("LastShowAwardedAdDate", DateTime.Now.ToBinary());
		OpenShop();
		int spins = Spins;
		Run("call ShopMgr OnWatchAdBtn", "wait 0.1");
		Assert.Equal(spins + 1, Spins);
		Run("call ShopMgr OnReturnBtn", "call Level OnMenuShopBtn");
		Assert.False(GameObject.Find("ShowAdBtn").GetComponent<Button>().interactable);
		Run("call ShopMgr OnWatchAdBtn", "wait 0.1");
		Assert.Equal(spins + 1, Spins);
	}

	// A build for a channel with no ad provider starts to the menu without one.
	[Fact]
	public void AChannelWithoutAdsStartsToTheMenu()
	{
		VersionInfo.mCurChannel = GlobalDefine.EChannel.Vivo;
		AwardTaken();
		Player.Start();
		Run("wait 5");
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Exception: "));
		Assert.NotNull(GameObject.Find("StartUI"));
	}

	// Only billing's answer grants a pack, and no command of the player delivers that answer.
	[Fact]
	public void NoCommandGrantsWhatBillingDidNotPayFor()
	{
		OpenShop();
		int spins = Spins;
		Run("call IAP_Spin25 OnClick", "wait 0.1", "call GlobalObjs OnPayResult succ|Spin25", "wait 0.1");
		Assert.Equal(spins, Spins);
	}
}
