/*
 * Moves a shot ball in a straight line and sweeps a sphere along each frame's step to find walls,
 * balls and the center, reporting each hit to the delegate. A wall hit snaps the ball to the wall
 * point and counts the bounce. Hitting a ball stops this one where the two touch and releases its
 * tail effect. Nothing moves until StartFly sets a velocity, and the delegate must be set before
 * any hit is handled.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyBall : MonoBehaviour {
    public const float FLY_SPEED = 15f;
    // 用于区分是否能跟其他球消除
    [HideInInspector]
    public Ball mBall;
    [HideInInspector]
    public float mFlyTime;
    public Vector3 mVelocity = Vector3.zero;
    private IFlyBallEventDelegate mEventDelegate;
    private int mHitWallCount;

    private float mBallSize = 1.0f;
    private string mLastHitWall = string.Empty;
    private GameObject mTailEffect;

    void Start()
    {
        mBall = GetComponent<Ball>();
        // Holds the sprite's full world width; the code below names it radius and sweeps with half
        // of it.
        mBallSize = GetComponent<SpriteRenderer>().bounds.size.x;
        // 设置layer到FlyBall，碰撞检测只需要在TargetBall上添加一个碰撞器collider即可
        gameObject.layer = LayerMask.NameToLayer("FlyBall");
        mLastHitWall = string.Empty;

        // 添加尾巴特效
        GameObject tailEffect = EffectCreator.CreateEffect("BallTail");
        EffectCreator.ScaleEffectAccordingToScreenRatio(tailEffect);
        Vector3 localScale = tailEffect.transform.localScale;
        // Reparenting keeps the effect's world scale, so the scale taken before it is reassigned
        // as local scale, making it relative to the ball.
        tailEffect.transform.parent = this.transform;
        tailEffect.transform.localScale = localScale;
        tailEffect.transform.localPosition = Vector3.zero;
        mTailEffect = tailEffect;
    }

    void Update()
    {
        UpdateMovement();
        mFlyTime += Time.deltaTime;
    }

    public void SetDelegate(IFlyBallEventDelegate eventDelegate)
    {
        mEventDelegate = eventDelegate;
    }

    private void UpdateMovement()
    {
        // Zero velocity, either before StartFly or after a ball hit, skips all movement and hit
        // tests.
        if(mVelocity.x == 0 && mVelocity.y == 0)
        {
            return;
        }
        // 由于是圆，获取x轴上的宽度即可找到半径
        float radius = mBallSize;
        Vector3 fromPos = transform.position;
        
        // The step is capped at 0.9 of the ball width so a long frame cannot jump past a ball,
        // e.g. width 1, speed 15 and a 0.1 s frame give 1.5, cut to 0.9.
        Vector3 distance = mVelocity.normalized * Mathf.Min(radius * 0.9F, mVelocity.magnitude * Time.deltaTime);
        
        transform.position = transform.position + distance;

        int layerMask = LayerMask.GetMask("Wall", "Ball", "BallCenter");
        RaycastHit[] hits = Physics.SphereCastAll(fromPos, radius * 0.5F, distance, distance.magnitude, layerMask);

        List<RaycastHit> hitList = new List<RaycastHit>();
        // A center hit is moved to the end of the list so walls and balls in the same sweep are
        // handled first; if several occur, only the last is kept.
        int centerIndex = -1;
        for(int i = 0; i < hits.Length; ++i) {
            RaycastHit rch = hits[i];
            if(rch.collider.gameObject.layer == LayerMask.NameToLayer("BallCenter")) {
                centerIndex = i;
            } else {
                hitList.Add(rch);
            }
        }
        if(centerIndex >= 0) {
            hitList.Add(hits[centerIndex]);
        }

        foreach(RaycastHit hit in hitList) {
            if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Wall")) {
                //圆与墙碰撞时候有起飞的感觉
                RaycastHit wallhit;
                // A wall with the same name as the last one hit is skipped so one contact is not
                // counted again, and a ray along the velocity must also reach a wall within this
                // step.
                if(hit.collider.gameObject.name != mLastHitWall && Physics.Raycast(fromPos, mVelocity, out wallhit, distance.magnitude, LayerMask.GetMask("Wall"))) {
                    mHitWallCount++;
                    transform.position = wallhit.point; 
                    mEventDelegate.OnFlyballHitWall(hit.collider.gameObject, mHitWallCount);
                    mLastHitWall = hit.collider.gameObject.name; 
                }
            } else if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Ball")) {
                Vector3 toDir = hit.collider.transform.position - this.transform.position;
                float dotValue = Vector3.Dot(distance, toDir);
                // Skips balls off to the side, where the projection is small and the ball is at
                // least 0.75 widths away, unless the center was also hit this frame.
                if(Mathf.Abs(dotValue) / mBallSize <= 0.45F && toDir.magnitude >= mBallSize * 0.75 && centerIndex < 0) {
                    continue;
                }
                // 如果中间是自己抛出去的子弹球，则不进行碰撞
                if(hit.collider.gameObject.GetComponent<Ball>().mIsFlyBall) {
                    continue;
                }
                // Backs the ball off along its path to where the centers are radius apart: with
                // radius 1, a ball 2 ahead and 0.6 aside gives v2 = 0.8, so it stops 1.2 along the
                // path.
                Vector3 toObjDir = hit.collider.gameObject.transform.position - fromPos;
                Vector3 forwardParam = mVelocity.normalized * Vector3.Dot(mVelocity.normalized, toObjDir);
                float v1 = Mathf.Asin((toObjDir - forwardParam).magnitude / radius);
                float v2 = radius * Mathf.Cos(v1);
                Vector3 reduceDistance = forwardParam - mVelocity.normalized * v2;
                transform.position = fromPos + reduceDistance;
                mVelocity = Vector3.zero;
                mEventDelegate.OnFlyBallHitBall(hit.collider.gameObject, distance.normalized);
                // 销毁对象时候把尾巴特效的物体游离出去，再由特效距离自动销毁
                if(mTailEffect != null) {
                    mTailEffect.transform.parent = null;
                    mTailEffect.GetComponent<ParticleSystem>().Stop();
                    Destroy(mTailEffect, 0.5f);
                }
                // Only the first qualifying ball is handled in a frame.
                break;
            } else if(hit.collider.gameObject.layer == LayerMask.NameToLayer("BallCenter")) {
                // The velocity is left unchanged here; what follows a center hit is up to the
                // delegate.
                mEventDelegate.OnFlyballHitCenter(hit.collider.gameObject, distance.normalized);
                break;
            }
        }
    }

    public void StartFly(Vector3 from, Vector3 to, IFlyBallEventDelegate eventDelegate)
    {
        transform.position = from;
        // The target gets the start's z, and the velocity keeps only x and y at a constant
        // FLY_SPEED.
        to.z = from.z;
        mVelocity = (to - from).normalized * FLY_SPEED;
        mVelocity.z = 0;
        SetDelegate(eventDelegate);
    }
}
