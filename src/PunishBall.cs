/*
 * Flies a ball in a straight line at 10 units per second after StartFly and sweeps a sphere along
 * each frame's step for balls and the center. A ball hit places it where the two touch and stops
 * it. A center hit stops it where it is. Either way the callback gets the object hit; after 50
 * units from the start with no hit, it gets null instead.
 */
using UnityEngine;
using System;

public class PunishBall : MonoBehaviour {
    // 用于区分是否能跟其他球消除
    [HideInInspector]
    public Ball mBall = null;
    private Vector3 mVelocity = Vector3.zero;
    private System.Action<PunishBall, GameObject> mCollisionAction = null;

    private float mBallSize = 1.0f;
    private Vector3 mFromPos = Vector3.zero;
    void Start()
    {
        mBallSize = GetComponent<SpriteRenderer>().bounds.size.x;
    }

    void Update()
    {
        // mBall is null until StartFly, so the ball sits still until then.
        if(mBall == null) {
            return;
        }
        if(mVelocity.x == 0 && mVelocity.y == 0)
        {
            return;
        }
        Vector3 fromPos = transform.position;
        Vector3 distance = mVelocity * Time.deltaTime;
        transform.position = transform.position + distance;

        // 为了使小球之间不会太重叠
        float radius = GameMap.BallDiameter * UIAdapter.ScaleRatio;
        int layerMask = LayerMask.GetMask("Ball", "BallCenter");
        RaycastHit[] hits = Physics.SphereCastAll(fromPos, radius * 0.5F, distance, distance.magnitude, layerMask);
        foreach(RaycastHit hit in hits) {
            if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Ball")) {
                Vector3 toDir = hit.collider.transform.position - this.transform.position;
                float dotValue = Vector3.Dot(distance, toDir);
                // Skips side hits: the dot product is taken with this frame's raw step, so the
                // 0.25 threshold scales with speed and frame time.
                if(Mathf.Abs(dotValue) <= 0.25F && toDir.magnitude >= mBallSize * 0.88) {
                    continue;
                }
                // Without a callback the ball is neither stopped nor placed, though the loop still
                // ends at this hit.
                if(mCollisionAction != null) {
                    // Backs off along the path until the centers are radius apart, by the same
                    // triangle as a shot ball: the offset sideways and radius fix how far short of
                    // the projection it stops.
                    Vector3 toObjDir = hit.collider.gameObject.transform.position - fromPos;
                    Vector3 forwardParam = mVelocity.normalized * Vector3.Dot(mVelocity.normalized, toObjDir);
                    float v1 = Mathf.Asin((toObjDir - forwardParam).magnitude / radius);
                    float v2 = radius * Mathf.Cos(v1);
                    Vector3 reduceDistance = forwardParam - mVelocity.normalized * v2;
                    transform.position = fromPos + reduceDistance;
                    mVelocity = Vector3.zero;
                    // A hit stops the ball, so the 50-unit miss below does not run as well.
                    mCollisionAction(this, hit.collider.gameObject);
                }
                break;
            } else if(hit.collider.gameObject.layer == LayerMask.NameToLayer("BallCenter")) {
                if(mCollisionAction != null) {
                    mVelocity = Vector3.zero;
                    mCollisionAction(this, hit.collider.gameObject);
                }
                break;
            }
        }
        // 50距离视为未碰撞上中间的太阳
        if((mVelocity.x != 0 || mVelocity.y != 0) && (transform.position - mFromPos).magnitude >= 50) {
            mVelocity = Vector3.zero;
            if(mCollisionAction != null) {
                mCollisionAction(this, null);
            }
        }
    }

    public void StartFly(Vector3 fromPos, Vector3 flyDir, Ball ball, System.Action<PunishBall, GameObject> collisionAction)
    {
        transform.position = fromPos;
        mBall = ball;
        mFromPos = fromPos;
        // flyDir is normalized, so only its direction matters and the speed is always 10.
        mVelocity = flyDir.normalized * 10f;
        mCollisionAction = collisionAction;
    }
}
