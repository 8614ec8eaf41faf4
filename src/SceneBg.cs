/*
 * Collects the Fish under this object in InitFishes, then sends each one the flying ball's
 * position, moved to that fish's own depth, through Rush.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneBg : MonoBehaviour {
	private List<Fish> mFishList = new List<Fish>();

	private void Start () {
	}
	
	public void SetFlyBallPos(Vector3 ballPos) {
		// used for fishes to keep an eye on
		foreach(var fish in mFishList) {
			ballPos.z = fish.transform.position.z;
			fish.Rush(ballPos);
		}
	}

	public void InitFishes() {
		var allFishes = transform.GetComponentsInChildren<Fish>();
		foreach(var fish in allFishes) {
			mFishList.Add(fish);
		}
	}
}
