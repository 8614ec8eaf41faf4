/*
 * Turns this UI element about z so its top points at a world point while held, then, after a short
 * pause on release, swings it back upright at a fixed rate.
 */
using UnityEngine;

public class BatteryRotate : MonoBehaviour {
    private RectTransform mRectTrans;
    private bool mIsDown = false;
    private float mReturnDelay = 0.5f;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // Runs once, on the first Update: caches the RectTransform and clears any starting z tilt.
        if(mRectTrans == null) {
            mRectTrans = transform as RectTransform;
            Vector3 rotation = mRectTrans.localRotation.eulerAngles;
            rotation.z = 0;
            mRectTrans.localRotation = Quaternion.Euler(rotation);
        }
        if(H.IsPointerDown()) {
            mIsDown = true;
        }
        if(H.IsPointerUp()) {
            mIsDown = false;
            // Every release waits 0.3 s before swinging back; only the wait before the first press
            // uses the 0.5 s start value.
            mReturnDelay = 0.3f;
        }
        if(mIsDown) {
            Vector3 pos1 = mRectTrans.position;
            Vector3 pos2 = Camera.main.ScreenToWorldPoint(H.PointerPosition);
            // Raising the target to at least the element's height keeps the aim in the upper half,
            // so the unsigned Vector3.Angle minus 90 runs from -90 (target right) through 0
            // (straight up) to 90 (left).
            pos2.y = Mathf.Max(pos1.y, pos2.y);
            Vector3 aimDir = pos2 - pos1;
            aimDir.z = 0;
            float angle = Vector3.Angle(Vector3.right, aimDir) - 90.0F;
            Vector3 rotation = mRectTrans.localRotation.eulerAngles;
            rotation.z = angle;
            mRectTrans.localRotation = Quaternion.Euler(rotation);
        } else {
            if(mReturnDelay > 0) {
                mReturnDelay -= Time.deltaTime;
                return;
            }
            Vector3 rotation = mRectTrans.localRotation.eulerAngles;
            // eulerAngles yields 0 to 360; mapping values above 180 to negative makes the sign
            // choose the shorter way back, e.g. 330 becomes -30.
            if(rotation.z > 180) {
                rotation.z -= 360;
            }
            if(rotation.z > 0) {
                // Turns 1000 degrees per second, clamped so it never passes zero: at 30 degrees
                // with 0.016 s frames it goes to 14, then 0.
                rotation.z -= Time.deltaTime * 1000;
                if(rotation.z < 0) {
                    rotation.z = 0;
                }
            } else if(rotation.z < 0) {
                rotation.z += Time.deltaTime * 1000;
                if(rotation.z > 0) {
                    rotation.z = 0;
                }
            }
            mRectTrans.localRotation = Quaternion.Euler(rotation);
        }
	}
}
