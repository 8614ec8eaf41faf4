/*
 * Plays the logo through LogoPlayer, loads the Award scene from its completion callback, and caps
 * the frame rate at 60.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartMgr : MonoBehaviour 
{
    // Use this for initialization
    void Start () 
    {
        LogoPlayer.Play(() => 
        {
            GotoNextScene();
        });

        Application.targetFrameRate = 60;
	}
	
    void GotoNextScene()
    {
        SceneManager.LoadScene("Award");
    }

}
