/*
 * Checks three helpers outside any scene: event handlers being added, fired and removed, serial
 * numbers being generated and checked, and seconds being formatted as a time string.
 */
using UnityEngine;
using Xunit;

// The rules of the project's own helper classes (issue "Missing classes and renames in src").
public class CoreRulesTests : GameTest
{
	/// <summary>
	/// Running sum of the values fired at OnEvent, so the total tells which fires reached the
	/// handler.
	/// </summary>
	int mFired;
	void OnEvent(object param) { mFired += (int)param; }

	[Fact]
	public void EventHandlerRemovedByAnEqualDelegateNoLongerFires()
	{
		EventMgr.AddEventHandler("TestEvent", OnEvent);
		EventMgr.FireEvent("TestEvent", 2);
		// Removes with a new delegate built from the same method, so the sum staying at 2 after
		// firing 5 shows that removal matches delegates by equality.
		EventMgr.RemoveEventHandler("TestEvent", new EventCallBack(OnEvent));
		EventMgr.FireEvent("TestEvent", 5);
		Assert.Equal(2, mFired);
	}

	[Fact]
	public void GeneratedSerialChecksAndAChangedCharacterDoesNot()
	{
		string serial = SerialNumber.Generate();
		Assert.True(SerialNumber.Check(serial));
		// Picks a replacement that always differs from the fourth character, whatever that
		// character was.
		char c = serial[3] == 'A' ? 'B' : 'A';
		Assert.False(SerialNumber.Check(serial.Substring(0, 3) + c + serial.Substring(4)));
		Assert.False(SerialNumber.Check(serial + "0"));
	}

	[Fact]
	public void TimeStringIsHoursMinutesSeconds()
	{
		Assert.Equal("01:01:05", H.GetTimeString(3665));
		Assert.Equal("00:00:59", H.GetTimeString(59));
	}
}
