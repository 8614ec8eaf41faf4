using UnityEngine;
using UnityEngine.UI;

public class TransThisButton : MonoBehaviour {
	// Use this for initialization
	void Start () {
        // Pixels under 5% alpha ignore clicks; this needs a readable sprite texture.
        GetComponent<Image>().alphaHitTestMinimumThreshold = 0.05f;
	}
}
