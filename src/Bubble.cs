/*
 * Moves a bubble sprite upward through the camera view. It starts at a random x across the view,
 * up to 10 units below the bottom edge. Once its y passes the view height it drops back to minus
 * that height at a new random x. Start picks size, speed and animation rate once; Update only
 * moves it.
 */
using UnityEngine;

public class bubble : MonoBehaviour {

    Vector3 mPos;
    float mSpeed;

	float mRandomLeft;
	float mWidth,mHeight;
	float mLeftBorder,mRightBorder;

    public float mSpeedRatio = 1.0f;



	void Start()
	{
		Vector3 TopRight = Camera.main.ViewportToWorldPoint (new Vector3 (1, 1, 0));
		Vector3 BottomLeft = Camera.main.ViewportToWorldPoint (new Vector3 (0, 0, 0));

        mWidth = TopRight.x - BottomLeft.x;
        mHeight = TopRight.y - BottomLeft.y;

		mLeftBorder = BottomLeft.x;
		mRightBorder = TopRight.x;
		mRandomLeft = Random.Range (mLeftBorder, mRightBorder);

        mPos = new Vector3(mRandomLeft, Random.Range(BottomLeft.y, BottomLeft.y - 10.0f), -0.01f);
        // mSpeedRatio is read only here, so changing it after Start has no effect. For example,
        // ratio 2 gives 0.1 to 0.4 units per second.
        mSpeed = (mSpeedRatio * Random.Range(0.05f, 0.2f));

        if (GetComponent<Animation>() != null)
        {
            GetComponent<Animation>()["Paopao"].speed = Random.Range(0.8f, 1.4f);

            Vector3 localScale = transform.localScale;
            float s = Random.Range(0.3f, 1.0f);
            localScale.x = s;
            localScale.y = s;
            transform.localScale = localScale;
        }

        if (tag == "Bigbubbles")
        {
            mPos = new Vector3(mRandomLeft, Random.Range(BottomLeft.y, BottomLeft.y - 10.0f), -4.1f);
        }
	}

	void Update () {

        mPos.y += mSpeed * Time.deltaTime;

		if (mPos.y > mHeight) {
			mPos.y = - mHeight;
			mPos.x = Random.Range(mLeftBorder,mRightBorder);
		}
		transform.position = mPos;
	}
}
