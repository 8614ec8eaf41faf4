/*
 * Swaps the main texture of a LineRenderer's first material through mFrames on a fixed timer, and
 * mEndActionType chooses what happens after the last frame. Once OnUseItemClicked is called, the
 * same frame index is drawn from mUseTtem instead. Enabling the object restarts playback,
 * optionally after a delay.
 */
using UnityEngine;

/// <summary>
/// 设置在带有LineRenderer的物体上，可从逐帧读取动画
/// </summary>
public class FrameAnimForLine : MonoBehaviour {
    public enum EAnimEndAction {
        KeepLast,                    // 动画播完后保持最后一帧
        KeepFirst,                   // 动画播完后保持第一帧
        Loop,                        // 动画播完后重新循环
        PingPong,                    // 动画播完后往回播
        DeactiveObj,                 // 动画播完后设置Active为false
        DestroyObj,                  // 动画播完后删除物体
    }

    /// <summary>
    /// Seconds each frame stays shown.
    /// </summary>
    public float mFrameTime = 0.1f;
    // 显示的图片列表
    public Texture[] mFrames;
    
    public Texture[] mUseTtem;
    // 启动帧动画延迟时间
    public float mPlayDelay;

    public bool mPlaying;
    public EAnimEndAction mEndActionType;

    private int mCurFrameIdx;
    private float mTime;
    private bool mIsPong;
    private LineRenderer mLineRenderer;
    private bool mShootingLineReflection;

    void OnEnable() {
        // With a delay, index -1 shows nothing until the delay ends, when the first tick moves to
        // frame 0.
        if(mPlayDelay > 0) {
            mTime = mPlayDelay;
            mCurFrameIdx = -1;
        } else {
            mTime = mFrameTime;
            mCurFrameIdx = 0;
        }
        mPlaying = true;
        UpdateFrameImage();
    }

    void Update() {
        if(!mPlaying) {
            return;
        }
        if(mFrames.Length == 0) {
            return;
        }
        
        // After each tick the timer is reset rather than carried over, so at most one frame
        // advances per Update however long the frame took.
        if(mTime > 0) {
            mTime -= Time.deltaTime;
            if(mTime <= 0) {
                mTime = mFrameTime;
                if(!mIsPong) {
                    UpdatePing();
                } else {
                    UpdatePong();
                }
            }
        }
    }

    private void UpdatePing() {
        mCurFrameIdx ++;
        if(mCurFrameIdx >= mFrames.Length) {
            switch(mEndActionType) {
                case EAnimEndAction.KeepLast:
                    mCurFrameIdx = Mathf.Max(0, mFrames.Length - 1);
                    mPlaying = false;
                    break;
                case EAnimEndAction.KeepFirst:
                    mCurFrameIdx = 0;
                    mPlaying = false;
                    break;
                case EAnimEndAction.Loop:
                    mCurFrameIdx = 0;
                    break;
                case EAnimEndAction.PingPong:
                    // PingPong with 4 frames plays 0 1 2 3 2 1 0 1 2 3 and so on; with one frame
                    // it stays on 0.
                    mCurFrameIdx = Mathf.Max(0, mFrames.Length - 2);
                    mIsPong = true;
                    break;
                case EAnimEndAction.DeactiveObj:
                    mPlaying = false;
                    // The index is left past the end, so UpdateFrameImage changes nothing before
                    // deactivation.
                    gameObject.SetActive(false);
                    break;
                case EAnimEndAction.DestroyObj:
                    mPlaying = false;
                    Destroy(gameObject);
                    break;
            }
        }
        UpdateFrameImage();
    }

    private void UpdatePong() {
        mCurFrameIdx --;
        if(mCurFrameIdx < 0) {
            mCurFrameIdx = Mathf.Min(1, mFrames.Length - 1);
            mIsPong = false;
        }
        UpdateFrameImage();
    }
    
    //当使用道具是使线条变透明
    public void OnUseItemClicked()
    {
        // The flag is never cleared, and the switch shows only at the next frame change.
        mShootingLineReflection = true;
    }

    void UpdateFrameImage() {
        if(mLineRenderer == null) {
            mLineRenderer = gameObject.GetComponent<LineRenderer>();
        }
        if(mLineRenderer != null && mCurFrameIdx >= 0 && mCurFrameIdx < mFrames.Length && !mShootingLineReflection) {
                // Renderer.materials gives this renderer its own material instances, so the
                // texture change does not reach other renderers sharing the material.
                mLineRenderer.materials[0].SetTexture("_MainTex", mFrames[mCurFrameIdx]);
        } else if(mLineRenderer != null && mUseTtem != null && mCurFrameIdx >= 0 && mCurFrameIdx < mUseTtem.Length) {
            mLineRenderer.materials[0].SetTexture("_MainTex", mUseTtem[mCurFrameIdx]);
        }
    }
}
