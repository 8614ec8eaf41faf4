/*
 * Animates one fish. While idle it fires a random idle trigger every 6 to 15 seconds. On request
 * it either just waits a delay or steers along a curving path to a target, then calls a completion
 * action. mIsSwiming is set when a move starts and cleared just before that action runs; a move
 * cancels the idle timer, and StopSwim restarts it.
 */
using UnityEngine;
using System.Collections;
using System;

public class CenterFish : MonoBehaviour {
    public Animator m_Animatior;
    [HideInInspector]
    public int mIndex;

    private bool mIsSwiming = false;
    public bool IsSwiming {
        get { return mIsSwiming; }
    }

    void Start () {
        Invoke("SpecialIdle", 5.0F + UnityEngine.Random.Range(1.0F, 10.0F));
    }

    void Update () {
    }

    public void ToMapCenter(Transform destTrans, float delay, System.Action finishAction) {
        mIsSwiming = true;
        m_Animatior.Play("Move");
        StartCoroutine(_ToMapCenter(destTrans, delay, finishAction));
        CancelInvoke("SpecialIdle");
    }

    public void MoveTo(Transform destTrans, float delay, System.Action finishAction) {
        mIsSwiming = true;
        m_Animatior.Play("Move");
        StartCoroutine(_MoveTo(destTrans, delay, finishAction));
        CancelInvoke("SpecialIdle");
    }

    /// <summary>
    /// Leaves position unchanged: it only waits the delay, clears the swimming flag and invokes
    /// finishAction.
    /// </summary>
    IEnumerator _ToMapCenter(Transform destTrans, float delay, System.Action finishAction) {
        yield return new WaitForSeconds(delay);
        mIsSwiming = false;
        finishAction.Invoke();
    }

    IEnumerator _MoveTo(Transform destTrans, float delay, System.Action finishAction) {
        float moveSpeed = 2.0F;
        Vector3 initMoveDir = destTrans.position - transform.position;
        float initScale = transform.localScale.x;
        initMoveDir.z = 0;
        // Faces the target before the delay; the unsigned angle makes this turn clockwise.
        transform.Rotate(0.0F, 0.0F, -Vector3.Angle(Vector3.right, initMoveDir));
        Vector3 curFlyDir = initMoveDir;
        yield return new WaitForSeconds(delay);
        float curTime = 0;
        // Time cap is five times the straight-line travel time at the starting speed, e.g. 10 s
        // for 4 units.
        float maxFlyTime = 5.0F * initMoveDir.magnitude / moveSpeed;

        int stage = 0;
        while(curTime < maxFlyTime) {
            Vector3 curToDestDir = destTrans.position - transform.position;
            curToDestDir.z = 0;
            // Stage 0 flies 15 degrees counterclockwise off the first heading until the target
            // lies square to the side or behind (dot below 0.1); stage 1 then flies perpendicular
            // to the target line, turned inward by 3 degrees plus 2 per second up to 85, so the
            // path spirals in.
            if(stage == 0) {
                curFlyDir = Quaternion.Euler(0, 0, 15) * initMoveDir;
                float dot = Vector3.Dot(curToDestDir.normalized, initMoveDir.normalized);
                if(dot < 0.1F) {
                    stage = 1;
                }
            } else if(stage == 1) {
                curFlyDir = -Vector3.Cross(curToDestDir, Vector3.forward);
                curFlyDir = Quaternion.Euler(0, 0, Mathf.Max(-85, -3 - 2 * curTime)) * curFlyDir;
            }

            transform.rotation = Quaternion.identity;
            // Negating the unsigned angle when y is positive turns it into a signed one, so the
            // fish faces its flight direction.
            float angle = -Vector3.Angle(Vector3.right, curFlyDir);
            if(curFlyDir.y > 0) {
                angle = -angle;
            }
            transform.Rotate(0.0F, 0.0F, angle);

            Vector3 pos = transform.position;
            pos += (curFlyDir.normalized * moveSpeed * Time.deltaTime);
            transform.position = pos;
            // Scale follows the fraction of the starting distance covered; Lerp clamps, so the
            // fish keeps initScale while it is farther away than at the start.
            float curScale = Mathf.Lerp(initScale, destTrans.localScale.x, 1 - curToDestDir.magnitude / initMoveDir.magnitude);
            transform.localScale = new Vector3(curScale, curScale, curScale);
            if(curToDestDir.magnitude <= 0.5F) {
                break;
            }
            curTime += Time.deltaTime;
            // Speed rises by 5 per second from 2 and is capped at 5.
            moveSpeed = Mathf.Min(5.0F, moveSpeed + 5 * Time.deltaTime);
            yield return null;
        }
        mIsSwiming = false;
        finishAction.Invoke();
    }

    public void StopSwim() {
        m_Animatior.Play("Idle");
        Invoke("SpecialIdle", 5.0F + UnityEngine.Random.Range(1.0F, 10.0F));
    }

    private void SpecialIdle() {
        // Integer Range(0, 100) yields 0 to 99, so Idle2 fires on 49 of the 100 values and Idle3
        // on 51.
        if(UnityEngine.Random.Range(0, 100) > 50) {
            m_Animatior.SetTrigger("Idle2");
        } else {
            m_Animatior.SetTrigger("Idle3");
        }
        Invoke("SpecialIdle", 5.0F + UnityEngine.Random.Range(1.0F, 10.0F));
    }
}
