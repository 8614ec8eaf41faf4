using UnityEngine;

/// <summary>
/// Component with no behavior of its own.
/// </summary>
public class BallCenter : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () 
    {
	
	}	
}
