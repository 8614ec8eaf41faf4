/*
 * Stores the instance in a private static field during Awake.
 */
using UnityEngine;
using LitJson;

public class GlobalConfig : MonoBehaviour
{
    private void Awake()
    {
        mInstance = this;
    }

    private void Start()
    {
    }

    private static GlobalConfig mInstance = null;
}
