using UnityEngine;

public class Test : MonoBehaviour 
{
	public GameObject obj;
    public float scale = 1;
	// Use this for initialization
	void Start () 
	{
		// Scales obj once at start; later screen changes are not reapplied.
		EffectCreator.ScaleEffectAccordingToScreenRatio(obj);
	}
}
