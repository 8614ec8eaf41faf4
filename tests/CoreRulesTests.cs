using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

// The rules of the project's own helper classes (issue "Missing classes and renames in src").
public class CoreRulesTests : GameTest
{
	class RecordingState : LogicStateBase
	{
		public static List<string> Log = new List<string>();
		void Start() { Log.Add(name + ".Start"); }
		public override void OnStateEnter(string param) { Log.Add(name + ".Enter(" + param + ")"); }
		public override void OnStateExit(string param) { Log.Add(name + ".Exit(" + param + ")"); }
	}

	[Fact]
	public void StateMachineEntersStartupStateAfterEveryStartAndSwitchesStates()
	{
		RecordingState.Log.Clear();
		var machineObj = new GameObject("Machine");
		machineObj.SetActive(false);
		var machine = machineObj.AddComponent<LogicStateMachine>();
		machine.mStartupStateName = "Ready";
		Kit.Obj("Ready", machineObj.transform).AddComponent<RecordingState>();
		var named = Kit.Obj("Second", machineObj.transform).AddComponent<RecordingState>();
		named.mStateName = "Play";
		machineObj.SetActive(true);
		Engine.Frames(3);

		Assert.Equal(new[] { "Ready.Start", "Second.Start", "Ready.Enter()" }, RecordingState.Log);
		Assert.False(named.gameObject.activeSelf);

		machine.ChangeState("Play", "p");
		Assert.Equal(new[] { "Ready.Exit(p)", "Second.Enter(p)" }, RecordingState.Log.GetRange(3, 2));
		Assert.False(GameObject.Find("Machine").transform.Find("Ready").gameObject.activeSelf);
		Assert.True(named.gameObject.activeSelf);
	}

	int mFired;
	void OnEvent(object param) { mFired += (int)param; }

	[Fact]
	public void EventHandlerRemovedByAnEqualDelegateNoLongerFires()
	{
		EventMgr.AddEventHandler("TestEvent", OnEvent);
		EventMgr.FireEvent("TestEvent", 2);
		EventMgr.RemoveEventHandler("TestEvent", new EventCallBack(OnEvent));
		EventMgr.FireEvent("TestEvent", 5);
		Assert.Equal(2, mFired);
	}

	[Fact]
	public void GeneratedSerialChecksAndAChangedCharacterDoesNot()
	{
		string serial = SerialNumber.Generate();
		Assert.True(SerialNumber.Check(serial));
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

	[Fact]
	public void EveryPrefTypeSurvivesSaveAndReload()
	{
		CryptoPrefs.SetInt("i", -7);
		CryptoPrefs.SetBool("b", true);
		CryptoPrefs.SetLong("l", 1L << 40);
		CryptoPrefs.SetDouble("d", 0.1);
		CryptoPrefs.SetString("s", "serial");
		CryptoPrefs.Save();
		Engine.Reset();
		Engine.PrefsFolder = PrefsDir;

		Assert.Equal(-7, CryptoPrefs.GetInt("i", 0));
		Assert.True(CryptoPrefs.GetBool("b", false));
		Assert.Equal(1L << 40, CryptoPrefs.GetLong("l", 0));
		Assert.Equal(0.1, CryptoPrefs.GetDouble("d", 0));
		Assert.Equal("serial", CryptoPrefs.GetString("s", ""));
		Assert.Equal(3, CryptoPrefs.GetInt("missing", 3));
	}
}
