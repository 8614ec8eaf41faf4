// Plain stand-in for the iTween add-on: only the move and scale tweens the game calls, run each frame by an iTween component on the target.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInOutCubic, easeOutQuart, easeInBack, easeOutBack, easeOutElastic, linear }

	string mType, mMethod;
	Hashtable mArgs;
	float mTime, mDelay, mElapsed;
	bool mRunning;
	Vector3 mFrom, mTo, mMoved;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", "to", args); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, "move", "by", args); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", "to", args); }
	public static void ScaleBy(GameObject target, Vector3 amount, float time) { Launch(target, "scale", "by", Hash("amount", amount, "time", time)); }

	static void Launch(GameObject target, string type, string method, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.mType = type;
		tween.mMethod = method;
		tween.mArgs = args;
		tween.mTime = args.Contains("time") ? (float)args["time"] : 1.0f;
		tween.mDelay = args.Contains("delay") ? (float)args["delay"] : 0.0f;
	}

	void Update()
	{
		mElapsed += Time.deltaTime;
		if (mElapsed < mDelay)
			return;
		if (!mRunning)
			Begin();
		float t = mElapsed - mDelay;
		Apply(t < mTime ? Ease(t / mTime) : 1.0f);
		if (t >= mTime)
			Destroy(this);
	}

	// Start values are taken when the delay is over; a running tween of the same kind on the object is replaced.
	void Begin()
	{
		mRunning = true;
		foreach (iTween other in GetComponents<iTween>())
		{
			if (other != this && other.mRunning && other.mType == mType && other.mMethod == mMethod)
			{
				other.enabled = false;
				Destroy(other);
			}
		}
		if (mType == "move")
			mFrom = transform.position;
		else
			mFrom = transform.localScale;
		if (mMethod == "by")
			mTo = mType == "scale" ? Vector3.Scale(mFrom, (Vector3)mArgs["amount"]) : (Vector3)mArgs["amount"];
		else
			mTo = (Vector3)mArgs[mType == "move" ? "position" : "scale"];
	}

	void Apply(float f)
	{
		if (mType == "scale")
			transform.localScale = Vector3.LerpUnclamped(mFrom, mTo, f);
		else if (mMethod == "to")
			transform.position = Vector3.LerpUnclamped(mFrom, mTo, f);
		else
		{
			Vector3 moved = mTo * f;
			transform.Translate(moved - mMoved);
			mMoved = moved;
		}
	}

	// Fraction of the way from start to end at time fraction t, as iTween's curves give it; easeOutExpo when none is set.
	float Ease(float t)
	{
		const float s = 1.70158f;
		switch (mArgs["easetype"])
		{
			case EaseType.linear: return t;
			case EaseType.easeInOutCubic: t *= 2; if (t < 1) return 0.5f * t * t * t; t -= 2; return 0.5f * (t * t * t + 2);
			case EaseType.easeOutQuart: t -= 1; return 1 - t * t * t * t;
			case EaseType.easeInBack: return t * t * ((s + 1) * t - s);
			case EaseType.easeOutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
			case EaseType.easeOutElastic: return t == 0 ? 0 : Mathf.Pow(2, -10 * t) * Mathf.Sin((t - 0.075f) * (2 * Mathf.PI) / 0.3f) + 1;
			default: return 1 - Mathf.Pow(2, -10 * t);
		}
	}
}
