/*
 * Loads the Start scene whenever no object named GlobalObjs exists when this scene starts.
 */
using UnityEngine;

public class AutoReturnStartScene : MonoBehaviour {
    // Use this for initialization
    void Start()
    {
        GameObject globalObjs = GameObject.Find("GlobalObjs");
        if (globalObjs == null) {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Start");
        }
    }    
}
