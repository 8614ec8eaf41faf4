/*
 * Plays a sequence of sprite frames. Enabling the object restarts it at frame 0. Update counts
 * mTime down from mFrameTime and advances one frame each time it expires. When the index runs past
 * the end, mEndActionType chooses to hold a frame, loop, bounce, deactivate or destroy. For
 * PingPong, mIsPong switches Update between UpdatePing and UpdatePong.
 */
using UnityEngine;

/// <summary>
/// Sprite twin of FrameAnimForLine: draws the current frame on this object's SpriteRenderer.
/// </summary>
public class FrameAnim : MonoBehaviour {
    public enum EAnimEndAction {
        KeepLast,                    // 动画播完后保持最后一帧
        KeepFirst,                   // 动画播完后保持第一帧
        Loop,                        // 动画播完后重新循环
        PingPong,                    // 动画播完后往回播
        DeactiveObj,                 // 动画播完后设置Active为false
        DestroyObj,                  // 动画播完后删除物体
    }

    public float mFrameTime = 0.1f;
    public Sprite[] mFrames = new Sprite[0];
    public EAnimEndAction mEndActionType;

    private bool mPlaying;
    private int mCurFrameIdx;
    private float mTime;
    private bool mIsPong;
    private SpriteRenderer mSprRenderer;

    void OnEnable() {
        Play();
    }

    public void Play() {
        mCurFrameIdx = 0;
        // The first frame stays on screen for a full mFrameTime before the sequence advances.
        mTime = mFrameTime;
        mIsPong = false;
        mPlaying = true;
        UpdateFrameImage();
    }

    public void Stop(int frame) {
        mPlaying = false;
        mIsPong = false;
        // The frame index is not clamped; if it is out of range, UpdateFrameImage leaves the
        // previous sprite showing.
        mCurFrameIdx = frame;
        UpdateFrameImage();
    }

    void Update() {
        if(!mPlaying || mFrames.Length == 0) {
            return;
        }
        mTime -= Time.deltaTime;
        // Only one frame advances per Update, even when deltaTime spans several frame times.
        if(mTime <= 0) {
            mTime = mFrameTime;
            if(!mIsPong) {
                UpdatePing();
            } else {
                UpdatePong();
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
                    // The bounce starts from the second-to-last frame so the last frame is not
                    // shown twice. With 5 frames the order is 0,1,2,3,4,3,2,1,0,1,2 and so on.
                    // With a single frame, Max keeps the index at 0.
                    mCurFrameIdx = Mathf.Max(0, mFrames.Length - 2);
                    mIsPong = true;
                    break;
                case EAnimEndAction.DeactiveObj:
                    mPlaying = false;
                    // The index stays past the end, so UpdateFrameImage below changes nothing.
                    // Re-enabling the object restarts the sequence through OnEnable.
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
            // Min covers a one-frame sequence, where index 1 does not exist.
            mCurFrameIdx = Mathf.Min(1, mFrames.Length - 1);
            mIsPong = false;
        }
        UpdateFrameImage();
    }

    void UpdateFrameImage() {
        if(mSprRenderer == null) {
            // The renderer is fetched on first use and cached; if there is none, frames are
            // silently skipped.
            mSprRenderer = GetComponent<SpriteRenderer>();
        }
        if(mSprRenderer != null && mCurFrameIdx >= 0 && mCurFrameIdx < mFrames.Length) {
            mSprRenderer.sprite = mFrames[mCurFrameIdx];
        }
    }
}
