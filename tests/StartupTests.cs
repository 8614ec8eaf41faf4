/*
 * Runs the player from the Start scene and checks two things: the saves carried across Restart,
 * and how many rows each static table read. Restart resets the engine and static state but keeps
 * the same PlayerPrefs folder, so the serial, stars, score and items must come back from storage.
 */
using StaticData;
using UnityEngine;
using Xunit;

// Start-up through Start and Award to the menu, the saves kept across runs, and the static tables.
public class StartupTests : GameTest
{
	[Fact]
	public void StartUpReachesTheMenuAndASecondRunKeepsTheSaves()
	{
		Player.Start();
		Run("wait 5");
		Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		string serial = GlobalData.sSerialNumber;
		Assert.True(SerialNumber.Check(serial));
		Assert.Contains(serial, Player.Dump("StartUI"));
		GlobalData.SetLevelStars(1, 3);
		GlobalData.SetLevelScore(1, 321);
		// After restart the count is 5, one more than the 4 added, so one laser was already held.
		ItemMgr.mInstance.AddItem(ItemMgr.LaserItemID, 4);

		Restart();
		Run("wait 5");
		Assert.Equal(serial, GlobalData.sSerialNumber);
		Assert.Equal(3, GlobalData.StarCount);
		Assert.Equal(321, GlobalData.TotalScore);
		Assert.Equal(5, ItemMgr.mInstance.GetItemCnt(ItemMgr.LaserItemID));
	}

	[Fact]
	public void EveryStaticTableIsRead()
	{
		Player.Start();
		Run("wait 0.1");
		StaticDataMgr d = StaticDataMgr.mInstance;
		Assert.Equal(21, d.mLevelDataMap.Count);
		Assert.Equal("Bg_2", d.mLevelDataMap[11].mMapName);
		Assert.Equal(4, d.mLockDataMap.Count);
		Assert.Equal(2, d.mItemDataMap.Count);
		Assert.Equal(12, d.mIAPDataMap.Count);
		Assert.Equal("Spin5", d.mIAPDataMap[1].mRefName);
		Assert.Equal(7, d.mGuideDataMap.Count);
		Assert.True(d.mStringsDataMap.Count > 10);
		// Looking up this key must give non-empty text.
		Assert.False(string.IsNullOrEmpty(StringMgr.Get("道具未解锁")));
		Assert.Equal(4, d.mTaskStepDataMap.Count);
	}
}
