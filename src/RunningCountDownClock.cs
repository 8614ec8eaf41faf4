/*
 * Runs a countdown in Update by subtracting frame time. The label and per-second callback fire
 * only when the whole-second part of the remaining time changes. On reaching zero the clock stops,
 * shows zero and calls the finish action. AddTime extends or resumes the clock, and StopTime
 * pauses it.
 */
using UnityEngine;
using UnityEngine.UI;  
using System;

public class RunningCountDownClock : MonoBehaviour  
{  
	public Text m_TimeText;

	private float mTime;
	private Action mFinishAction;
	private Action<float> mPerSecondAction;

	private bool mStopped = true;

	/// <summary>
	/// The label is not refreshed here, so it first updates when the first whole second passes.
	/// </summary>
	public void StartCountDown(float time, Action finishAction, Action<float> perSecondAction){
		mTime = time;
		mFinishAction = finishAction;
		mPerSecondAction = perSecondAction;
		mStopped = false;
	}

	/// <summary>
	/// This property shadows UnityEngine.Time, so Update must fully qualify deltaTime.
	/// </summary>
	public float Time {
		get { return mTime; }
	}

	// Update is called once per frame
	void Update () {
		if(mStopped){
			return;
		}

		// A clock at zero stays idle even while unstopped, until AddTime raises the time.
		if(mTime <= 0){
			return;
		}
		float leftTime = mTime - UnityEngine.Time.deltaTime;
		// The clock stops before the finish action runs, so the action may restart it.
		if(leftTime <= 0f){
			mStopped = true;
			mTime = 0f;
			UpdateTimeText();
			// Finish
			if(mFinishAction!=null){
				mFinishAction();
			}
		}else{
			int leftSec = (int)leftTime;
			int curSec = (int)mTime;
			// For example, 3.02 minus 0.05 gives 2.97. The integer part goes from 3 to 2, so the
			// label updates and the callback receives 2.97.
			if(leftSec!=curSec){
				// changed per sec
				mTime = leftTime;
				UpdateTimeText();
				// Callback
				if(mPerSecondAction!=null)
					mPerSecondAction(mTime);
			}else{
				mTime = leftTime;
			}
		}									   
	}

	void UpdateTimeText(){
		string tStr = H.GetTimeString((int)mTime);
		if(m_TimeText != null){
			m_TimeText.text = tStr;
		}
	}

	public void AddTime(float time){
		mTime += time;
		// This resumes a clock paused by StopTime or one that has finished.
		mStopped =false;
	}

	public void StopTime(){
		mStopped = true;
	}
}  
