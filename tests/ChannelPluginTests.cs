using com.dorriza.plugin.mi;
using com.dorriza.plugin.miad;
using Xunit;

// Billing and ads through the game's own managers on GlobalObjs and the channel plugins' stand-ins.
public class ChannelPluginTests : GameTest
{
	string mLastEvent;
	void OnIap(object param) { mLastEvent += param; }

	public ChannelPluginTests()
	{
		Player.Start();
		Run("wait 3");
	}

	int Spins { get { return ItemMgr.mInstance.GetItemCnt(ItemMgr.SpinItemID); } }

	[Fact]
	public void UnpaidAnswerFiresIapFailedAndGrantsNothing()
	{
		int spins = Spins, adsBefore = MiADPlugin.AdsPlayed;
		EventMgr.AddEventHandler("IapFailed", OnIap);
		IAPManager.Pay("Spin5", 2f, "Spin5", "");
		Run("wait 0.1");
		Assert.Equal("fail|Spin5", mLastEvent);
		Assert.Equal(spins, Spins);
		Assert.Equal(adsBefore + 1, MiADPlugin.AdsPlayed);
	}

	[Fact]
	public void PaidAnswerGrantsTheRowsItemCountAndFiresIapSuccess()
	{
		MiPlugin.PayAnswersPaid = true;
		int spins = Spins;
		EventMgr.AddEventHandler("IapSuccess", OnIap);
		IAPManager.Pay("Spin25", 8f, "Spin25", "");
		Run("wait 0.1");
		Assert.Equal("succ|Spin25", mLastEvent);
		Assert.Equal(spins + 25, Spins);
	}

	[Fact]
	public void AwardedAdsRunTheirRewardUpToThirtyADay()
	{
		int rewards = 0;
		for (int i = 0; i < 30; i++)
		{
			Assert.True(AdManager.CanShowAwardedAdToday());
			AdManager.ShowAwardedAd(() => rewards++, null);
			Run("wait 0.05");
		}
		Assert.Equal(30, rewards);
		Assert.False(AdManager.CanShowAwardedAdToday());
		Assert.Equal(0, AdManager.GetShowAwardedAdLeftCount());
	}

	[Fact]
	public void AdOffStopsBannersAndInterstitials()
	{
		AdManager.ShowBanner();
		Assert.True(MiADPlugin.BannerShown);
		AdManager.SetAdOff();
		Assert.False(MiADPlugin.BannerShown);
		int played = MiADPlugin.AdsPlayed;
		AdManager.ShowBanner();
		AdManager.ShowInterstitial(null);
		Assert.False(MiADPlugin.BannerShown);
		Assert.Equal(played, MiADPlugin.AdsPlayed);
	}
}
