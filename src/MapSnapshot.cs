/*
 * Gathers BallSignificantData for each ball under its GameMap.BallID key, along with the centre
 * position; adding a ball with an existing key logs an error and keeps the first entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapSnapshot {

	public Vector3 mBallCenterPos;
	public Dictionary<string,BallSignificantData> mBalls = new Dictionary<string, BallSignificantData>();
	public void AddBall(Ball ball)
	{
		string key = GameMap.BallID(ball.mLayer, ball.mPhase, ball.mIndex);
		if(mBalls.ContainsKey(key) == false)
		{
			mBalls.Add(key, BallSignificantData.Create(ball));
		}
		else
		{
			Debug.LogError("Ball ID already exists:" + key);
		}
	}
}
