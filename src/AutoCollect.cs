/*
 * Forces a .NET garbage collection once per second from a coroutine, begun in Start, that loops
 * forever.
 */
using UnityEngine;
using System;
using System.Collections;

public class AutoCollect : MonoBehaviour
{
    private float interval = 1.0f;
	
    void Start()
    {
        StartCoroutine(Collect());
    }

    public IEnumerator Collect()
    {
        while (true) {
            yield return new WaitForSeconds(interval);
            GC.Collect();
        }
    }
}
