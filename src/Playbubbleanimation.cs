using UnityEngine;

public class Playbubbleanimation : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		// Random playback speed keeps the bubbles out of step.
		GetComponent<Animation> ()["Paopao"].speed = Random.Range (0.5f, 1.4f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
