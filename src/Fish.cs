/*
 * Makes a sprite fish wander near its starting height with iTween moves and dart away when
 * something comes close. Swim runs as a looping coroutine. Rush stops it and plays a fixed 0.8
 * second dash. OnCompleteFinish then clears mRushing and starts a new Swim, so mRushing blocks a
 * second dash while one is running.
 */
using UnityEngine;
using System.Collections;

public  class Fish : MonoBehaviour{

    Vector3 mInitPos;
    Coroutine mSwimCoroutine;
    bool mRushing = false;

	void Start(){

        mInitPos = transform.position;

		mSwimCoroutine = StartCoroutine(Swim());
	}

	IEnumerator Swim(){

        Vector3 toPos = new Vector3();
        Vector3 toScale = new Vector3();

		while (true){

            toPos.x = Random.Range(-4.0f, 4.0f);
            toPos.y = mInitPos.y + Random.Range(-0.5f, 0.5f);
            toPos.z = mInitPos.z;

            Vector3 moveDelta = toPos - transform.position;
            // A target within 2 units is pushed 2 to 4 units further right, so each leg is a
            // visible move.
            if (moveDelta.magnitude <= 2.0f)
                toPos.x += Random.Range(2.0f, 4.0f);


            moveDelta = toPos - transform.position;
            // Duration is 1 to 3 seconds per unit of distance. For example, 3 units at factor 2
            // gives 6 s: the fish turns at 0.9 s, and the next leg starts 6.2 to 6.7 s after that.
            float time = moveDelta.magnitude * Random.Range(1.0f, 3.0f);
            iTween.MoveTo(gameObject, iTween.Hash("position", toPos, "time", time, "easetype", iTween.EaseType.easeInOutCubic));

            yield return new WaitForSeconds(0.15f * time);

            //change direction
            toScale = transform.localScale;
            // Moving right gives a positive x scale and moving left a negative one; Rush reads
            // this sign as the facing direction.
            if (moveDelta.x > 0)
                toScale.x = Mathf.Abs(toScale.x);
            else 
                toScale.x = -Mathf.Abs(toScale.x);
            transform.localScale = toScale;
            yield return new WaitForSeconds(time + Random.Range(0.2f, 0.7f));
		}
	}

    public void Rush(Vector3 dangerPos)
    {
        if (mRushing)
            return;

        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        Bounds bounds = sr.bounds;
        // Expand grows the size by 1, so the trigger area reaches half a unit past each edge of
        // the sprite.
        bounds.Expand(1.0f);

        Vector3 toPos = transform.position;
        bool flip = false;

        if (bounds.Contains(dangerPos))
        {
            mRushing = true;
            StopCoroutine(mSwimCoroutine);

            // The fish always dashes 2 units along x away from the danger, flipping only when it
            // was facing toward it.
            if (transform.localScale.x > 0)
            {
                if (dangerPos.x > transform.position.x)
                {
                    flip = true;
                    toPos.x -= 2.0f;
                }
                else
                {
                    toPos.x += 2.0f;
                }
            }
            else
            {
                if (dangerPos.x < transform.position.x)
                {
                    flip = true;
                    toPos.x += 2.0f;
                }
                else
                {
                    toPos.x -= 2.0f;
                }
            }

            if (flip)
            {
                Vector3 localScale = transform.localScale;
                localScale.x = -localScale.x;
                transform.localScale = localScale;
            }

            iTween.MoveTo(gameObject, iTween.Hash("position", toPos, "time", 0.8f, "easetype", iTween.EaseType.easeOutQuart));

            Invoke("OnCompleteFinish", 0.8f);
        }
    }

    void OnCompleteFinish()
    {
        mRushing = false;
        mSwimCoroutine = StartCoroutine(Swim());
    }
}
