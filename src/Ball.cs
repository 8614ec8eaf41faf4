/*
 * Ball is a sprite component whose look is driven by a ball type and a color. SetBallType, reached
 * through Init, the IsIce setter or BallSignificantData.Restore, picks the main sprite and sets up
 * a second mask sprite and its FrameAnim, which Update then animates each frame. Sprites are
 * loaded from Resources/Balls on first use into static caches shared by every ball. When mSelected
 * is set, OnRenderObject outlines the sprite bounds with immediate-mode GL, and collisions with
 * the Wall layer are reported through EventMgr unless the ball is flagged as flying.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



public class Ball : MonoBehaviour 
{
    
    [HideInInspector]
    public  EBallType                   mBallType;

    [HideInInspector]
    public  EColorType                  mColorType;

    public  int                         mLayer;
    public  int                         mPhase;
    public  int                         mIndex;


    public SpriteRenderer               m_MaskLayer;
    public FrameAnim                    m_MaskLayerFramAnim;


    private GameObject                  mCollisionAlert;
    private SpriteRenderer              mSprRenderer;

    private Material                    mDrawBoxMat;

    /// <summary>
    /// Filled on the first GetBallColor call; null means the table has not been built yet.
    /// </summary>
    private static Color[]              mBallTypeColor = null;

    /// <summary>
    /// Static, so it affects every ball at once: when set, Update stops the ice mask fade at alpha
    /// 0.7 instead of 1.0.
    /// </summary>
    public static bool                  sInEditorMode = false;


    #region COLORS
    /// <summary>
    /// One sprite per color value, indexed by the EColorType cast to int.
    /// </summary>
    private static Sprite[] sBallColorSprites = new Sprite[(int)EColorType.Max];

    /// <summary>
    /// Loads all the sprites from Resources/Balls, named after the enum values, on first use. A
    /// missing texture throws there, and slot 0 stays null, so the next call retries the whole
    /// load.
    /// </summary>
    public static Sprite GetBallSprite(EColorType type)
    {
        // Slot 0 acts as the loaded flag for the whole array.
        if (sBallColorSprites[0] == null)
        {
            for (int i = 0; i < (int)EColorType.Max; i++)
            {
                // Concatenating the cast enum gives its member name, so the path is "Balls/"
                // followed by that name.
                Texture2D tex = Resources.Load("Balls/" + (EColorType)i) as Texture2D;

                // Whole-texture rect, centered pivot and 100 pixels per unit, so a 100-pixel-wide
                // texture becomes 1 world unit wide.
                Sprite sprite = Sprite.Create(
                        tex,
                        new Rect(0, 0, tex.width, tex.height),
                        new Vector2(0.5f, 0.5f),
                        100);

                sBallColorSprites[i] = sprite;
            }
        }

        return sBallColorSprites[(int)type];
    }  

    /// <summary>
    /// Builds the color table on first call and reuses it afterwards; colorType must be below
    /// EColorType.Max.
    /// </summary>
    public static Color GetBallColor(EColorType colorType)
    {
        if (mBallTypeColor == null)
        {
            mBallTypeColor = new Color[(int)EColorType.Max];

            mBallTypeColor[0] = Color.black;
            // Channels are written as 0–255 values divided by 255, so 216/255 gives about 0.847.
            mBallTypeColor[1] = new Color(34.0f / 255.0f,  216.0f / 255.0f, 20 / 255.0f);
            mBallTypeColor[2] = new Color(243.0f / 255.0f, 10.0f / 255.0f,  26 / 255.0f);
            mBallTypeColor[3] = new Color(119.0f / 255.0f, 10.0f / 255.0f,  169 / 255.0f);
            mBallTypeColor[4] = new Color(255.0f / 255.0f, 230.0f / 255.0f, 0 / 255.0f);
            mBallTypeColor[5] = new Color(0.0f / 255.0f, 66.0f / 255.0f, 233 / 255.0f);
            mBallTypeColor[6] = new Color(16.0f / 255.0f, 152.0f / 255.0f, 247 / 255.0f);
            mBallTypeColor[7] = new Color(151.0f / 255.0f, 85.0f / 255.0f, 43 / 255.0f);
            mBallTypeColor[8] = new Color(255.0f / 255.0f, 101.0f / 255.0f, 0 / 255.0f);
            mBallTypeColor[9] = new Color(245.0f / 255.0f, 74.0f / 255.0f, 208 / 255.0f);
            mBallTypeColor[10] = new Color(179.0f / 255.0f, 251.0f / 255.0f, 255 / 255.0f);
        }

        return mBallTypeColor[(int)colorType];
    }
    #endregion

    #region SPRITES
    /// <summary>
    /// Same lazy load-and-cache pattern as GetBallSprite, with the same pivot and 100 pixels per
    /// unit; the Ice, Bomb and IcyBomb properties below follow it too.
    /// </summary>
    public static Sprite StoneSprite
    {
        get
        {
            if (sStoneSprite == null)
            {
                Texture2D sprTex = Resources.Load("Balls/Stone") as Texture2D;

                sStoneSprite = Sprite.Create(
                    sprTex,
                    new Rect(0, 0, sprTex.width, sprTex.height),
                    new Vector2(0.5f, 0.5f),
                    100);
            }

            return sStoneSprite;
        }
    }
    private static Sprite sStoneSprite = null;

    public static Sprite IceSprite
    {
        get
        {
            if (sIceSprite == null)
            {
                Texture2D sprTex = Resources.Load("Balls/Ice") as Texture2D;

                sIceSprite = Sprite.Create(
                    sprTex,
                    new Rect(0, 0, sprTex.width, sprTex.height),
                    new Vector2(0.5f, 0.5f),
                    100);
            }

            return sIceSprite;
        }
    }
    private static Sprite sIceSprite = null;

    public static Sprite BombSprite
    {
        get
        {
            if (sBombSprite == null)
            {
                Texture2D sprTex = Resources.Load("Balls/Bomb") as Texture2D;

                sBombSprite = Sprite.Create(
                    sprTex,
                    new Rect(0, 0, sprTex.width, sprTex.height),
                    new Vector2(0.5f, 0.5f),
                    100);
            }

            return sBombSprite;
        }
    }
    private static Sprite sBombSprite = null;

    public static Sprite IcyBombSprite
    {
        get
        {
            if (sIcyBombSprite == null)
            {
                Texture2D sprTex = Resources.Load("Balls/IcyBomb") as Texture2D;

                sIcyBombSprite = Sprite.Create(
                    sprTex,
                    new Rect(0, 0, sprTex.width, sprTex.height),
                    new Vector2(0.5f, 0.5f),
                    100);
            }

            return sIcyBombSprite;
        }
    }
    private static Sprite sIcyBombSprite = null;
    #endregion
   


    // Use this for initialization
    void Start () 
    {
    
    }

    #region SELECT
    /// <summary>
    /// Set from outside the class; only OnRenderObject reads it.
    /// </summary>
    [HideInInspector]
    public bool mSelected = false;
    void Update()
    {
        // Growth stops once the value passes 10000 seconds.
        if (mLiveTime < 10000)
        {
            mLiveTime += Time.deltaTime;
        }

        if (mBallType == EBallType.Ice)
        {
            // Fades the ice mask in from the 0.1 alpha that SetBallType gives it, at 2 alpha per
            // second.
            if (m_MaskLayer.color.a < 1.0f)
            {
                Color color = m_MaskLayer.color;

                if (sInEditorMode)
                {
                    // From 0.1 this reaches 0.7 after 0.3 s; the outer check keeps passing because
                    // 0.7 is below 1, but Min holds it there.
                    color.a = Mathf.Min(0.7f, color.a + 2.0f * Time.deltaTime);
                }
                else
                {
                    // From 0.1 this reaches 1.0 after 0.45 s, after which the outer check skips
                    // the block.
                    color.a = Mathf.Min(1.0f, color.a + 2.0f * Time.deltaTime);
                }

                m_MaskLayer.color = color;
            }
        }
        else if (mBallType == EBallType.IcyBomb)
        {
            // Spins the mask 20 degrees per second, one turn every 18 s; SetBallType resets the
            // rotation.
            m_MaskLayer.transform.Rotate(0, 0, 20.0f*Time.deltaTime);
        }
    }

    /// <summary>
    /// Unity calls this after a camera renders, so the outline is redrawn once per camera per frame
    /// while the ball is selected.
    /// </summary>
    void OnRenderObject()
    {
        if (!mSelected)
        {
            return;
        }

        if (mSprRenderer == null)
        {
            return;
        }

        // Projects the world-space sprite bounds into viewport space, where the visible screen
        // spans 0 to 1 on x and y.
        Vector3 p1 = Camera.main.WorldToViewportPoint(mSprRenderer.bounds.min);
        Vector3 p2 = Camera.main.WorldToViewportPoint(mSprRenderer.bounds.max);

        p1.z = 0;
        p2.z = 0;

        // One material per ball, created on the first selected render and freed in OnDestroy.
        if (!mDrawBoxMat)
        {
            Shader s = Shader.Find("Hidden/Internal-Colored");
            mDrawBoxMat = new Material(s);
            mDrawBoxMat.hideFlags = HideFlags.HideAndDontSave;
            // The line color is weighted by one minus the color already on screen and the old
            // color is discarded, so a light line shows as the inverse of whatever lies behind it.
            mDrawBoxMat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusDstColor);
            mDrawBoxMat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
            mDrawBoxMat.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
            mDrawBoxMat.SetInt("_ZWrite", 0);
            // Depth test always passes and nothing is written to depth, so the box draws over
            // everything without hiding later geometry.
            mDrawBoxMat.SetInt("_ZTest", (int)UnityEngine.Rendering.CompareFunction.Always);
        }

        // Push and Pop keep the matrix change local; LoadOrtho sets a 0–1 projection that matches
        // the viewport coordinates from above.
        GL.PushMatrix();
        GL.LoadOrtho();

        mDrawBoxMat.SetPass(0);
        // Each vertex pair is one edge: left, top, right, then bottom.
        GL.Begin(GL.LINES);
        GL.Vertex3(p1.x, p1.y, 0);
        GL.Vertex3(p1.x, p2.y, 0);

        GL.Vertex3(p1.x, p2.y, 0);
        GL.Vertex3(p2.x, p2.y, 0);

        GL.Vertex3(p2.x, p2.y, 0);
        GL.Vertex3(p2.x, p1.y, 0);

        GL.Vertex3(p2.x, p1.y, 0);
        GL.Vertex3(p1.x, p1.y, 0);
        GL.End();

        GL.PopMatrix();
    }

    void OnDestroy()
    {
        // The box material is kept out of the scene, so nothing else frees it.
        if (mDrawBoxMat)
        {
            Destroy(mDrawBoxMat);
        }
    }
    #endregion






    /// <summary>
    /// Applies the type first so sprites and mask are set up, then stores the three indices that
    /// BallSignificantData copies.
    /// </summary>
    public void Init(EBallType ballType, EColorType colorType, int layer, int phase, int index)
    {
        SetBallType(ballType, colorType);

        this.mLayer = layer;
        this.mPhase = phase;
        this.mIndex = index;
    }

    /// <summary>
    /// Fully reconfigures the ball for a type, so it can be called repeatedly to switch types.
    /// </summary>
    public void SetBallType(EBallType ballType, EColorType colorType)
    {
        // Cached lazily so this works on a ball that has not run any Unity callbacks yet.
        if (mSprRenderer == null)
        {
            mSprRenderer = GetComponent<SpriteRenderer>();
        }

        mBallType  = ballType;
        mColorType = colorType;

        // Clears leftovers from a previous type; the animated cases below turn the animation back
        // on.
        m_MaskLayerFramAnim.enabled = false;
        mSprRenderer.color = Color.white;

        switch (mBallType)
        {
            case EBallType.Color:
                {
                    mSprRenderer.sprite = GetBallSprite(colorType);
                    m_MaskLayer.gameObject.SetActive(false);

                    break;
                }

            case EBallType.Ice:
                {
                    mSprRenderer.sprite = GetBallSprite(colorType);

                    m_MaskLayer.gameObject.SetActive(true);
                    m_MaskLayer.sprite = Ball.IceSprite;
                    Color color = m_MaskLayer.color;
                    // Starting low lets Update fade the ice in.
                    color.a = 0.1f;
                    m_MaskLayer.color = color;


                    break;
                }

            case EBallType.Stone:
                {
                    mSprRenderer.sprite = Ball.StoneSprite;
                    m_MaskLayer.gameObject.SetActive(false);
                    break;
                }

            case EBallType.Bomb:
                {
                    mSprRenderer.sprite = Ball.BombSprite;
                    m_MaskLayer.gameObject.SetActive(false);
                    break;
                }

            case EBallType.IcyBomb:
                {
                    // The color sprite stays visible underneath the animated, rotating mask.
                    mSprRenderer.sprite = GetBallSprite(colorType);
                    m_MaskLayer.gameObject.SetActive(true);
                    SetupIcyBombImageFrames();
                    break;
                }

            case EBallType.Spliting:
                {
                    // The main sprite is made fully transparent rather than replaced, so only the
                    // mask animation shows.
                    mSprRenderer.color = new Color(1, 1, 1, 0);
                    SetupSplitBallImageFrames();
                    break;
                }

            case EBallType.Changing:
                {
                    mSprRenderer.color = new Color(1, 1, 1, 0);
                    SetupChangingBallImageFrames();
                    break;
                }
        }    
        
        // Undoes any rotation the IcyBomb spin in Update left on the mask.
        m_MaskLayer.transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// Only swaps the main sprite and does not rebuild frame animations; mSprRenderer must already
    /// be cached by an earlier SetBallType call.
    /// </summary>
    public void SetBallColor(EColorType colorType)
    {
        mColorType = colorType;
        mSprRenderer.sprite = Ball.GetBallSprite(colorType);
    }

    public bool IsIce
    {
        get 
        {
            return (this.mBallType == EBallType.Ice);
        }

        // No change when the ball is already in the requested state; turning ice off returns it to
        // a plain Color ball of the same color.
        set
        {
            if (value)
            {
                if (this.mBallType != EBallType.Ice)
                {
                    SetBallType(EBallType.Ice, this.mColorType);

                    Color color = m_MaskLayer.color;
                    color.a = 0.1f;
                    m_MaskLayer.color = color;
                }
            }
            else
            {
                if (this.mBallType == EBallType.Ice)
                {
                    SetBallType(EBallType.Color, this.mColorType);
                }
            }
        }
    }

    public bool IsIcyBomb
    {
        get
        {
            return (this.mBallType == EBallType.IcyBomb);
        }
    }

    public bool IsSpliting
    {
        get
        {
            return (this.mBallType == EBallType.Spliting);
        }
    }

    public bool IsChanging
    {
        get
        {
            return (this.mBallType == EBallType.Changing);
        }
    }

    #region FRAMES

    /// <summary>
    /// Frame sprites shared by all balls, keyed by frame name; a failed load adds no entry, so the
    /// next setup tries it again.
    /// </summary>
    private static Dictionary<string, Sprite> sFrameSpritesDic = new Dictionary<string, Sprite>();

    /// <summary>
    /// Fills four ping-pong frames at 0.1 s each from textures named after the current color.
    /// </summary>
    private void SetupSplitBallImageFrames()
    {
        m_MaskLayerFramAnim.mFrameTime = 0.1f;
        m_MaskLayerFramAnim.mEndActionType = FrameAnim.EAnimEndAction.PingPong;
        m_MaskLayerFramAnim.mFrames = new Sprite[4];

        for (int i = 0; i < m_MaskLayerFramAnim.mFrames.Length; ++i)
        {
            // For frame 2 this gives "Split_" plus the color name plus "_2", loaded from
            // Resources/Balls.
            string frameName = "Split_" + mColorType.ToString() + "_" + i ;

            if (!sFrameSpritesDic.ContainsKey(frameName))
            {
                // A missing texture makes the cast yield null and the width access throw; the
                // exception is logged and that frame slot stays null.
                try
                {
                    Texture2D sprTex = Resources.Load("Balls/" + frameName) as Texture2D;

                    Sprite sprite = Sprite.Create(
                        sprTex,
                        new Rect(0, 0, sprTex.width, sprTex.height),
                        new Vector2(0.5f, 0.5f),
                        100);

                    sFrameSpritesDic.Add(frameName, sprite);
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.ToString());
                }
            }

            if (sFrameSpritesDic.ContainsKey(frameName))
            {
                Sprite frameSprite = sFrameSpritesDic[frameName];
                m_MaskLayerFramAnim.mFrames[i] = frameSprite;
            }
        }

        m_MaskLayer.gameObject.SetActive(true);
        m_MaskLayerFramAnim.enabled = true;
        m_MaskLayerFramAnim.Stop(0);
    }

    private void SetupChangingBallImageFrames()
    {
        // Same four-frame load as the split setup, but each frame lasts 0.3 s.
        m_MaskLayerFramAnim.mFrameTime = 0.3f;
        m_MaskLayerFramAnim.mEndActionType = FrameAnim.EAnimEndAction.PingPong;
        m_MaskLayerFramAnim.mFrames = new Sprite[4];

        for (int i = 0; i < m_MaskLayerFramAnim.mFrames.Length; ++i)
        {
            string frameName = "Changing_" + mColorType.ToString() + "_" + i;

            if (!sFrameSpritesDic.ContainsKey(frameName))
            {
                try
                {
                    Texture2D sprTex = Resources.Load("Balls/" + frameName) as Texture2D;

                    Sprite sprite = Sprite.Create(
                        sprTex,
                        new Rect(0, 0, sprTex.width, sprTex.height),
                        new Vector2(0.5f, 0.5f),
                        100);

                    sFrameSpritesDic.Add(frameName, sprite);
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.ToString());
                }
            }

            if (sFrameSpritesDic.ContainsKey(frameName))
            {
                Sprite frameSprite = sFrameSpritesDic[frameName];
                m_MaskLayerFramAnim.mFrames[i] = frameSprite;
            }
        }

        m_MaskLayer.gameObject.SetActive(true);
        m_MaskLayerFramAnim.enabled = true;
    }

    /// <summary>
    /// Frame names carry no color, so every icy bomb shares the same four looping frames.
    /// </summary>
    private void SetupIcyBombImageFrames()
    {
        m_MaskLayerFramAnim.mFrameTime = 0.1f;
        m_MaskLayerFramAnim.mEndActionType = FrameAnim.EAnimEndAction.Loop;
        m_MaskLayerFramAnim.mFrames = new Sprite[4];

        for (int i = 0; i < m_MaskLayerFramAnim.mFrames.Length; ++i)
        {
            string frameName = "IcyBomb_" + i;
            if (!sFrameSpritesDic.ContainsKey(frameName))
            {
                try
                {
                    Texture2D sprTex = Resources.Load("Balls/" + frameName) as Texture2D;

                    Sprite sprite = Sprite.Create(
                        sprTex,
                        new Rect(0, 0, sprTex.width, sprTex.height),
                        new Vector2(0.5f, 0.5f),
                        100);

                    sFrameSpritesDic.Add(frameName, sprite);
                }
                catch(Exception ex)
                {
                    Debug.LogError(ex.ToString());
                }
            }

            if (sFrameSpritesDic.ContainsKey(frameName))
            {
                Sprite frameSprite = sFrameSpritesDic[frameName];
                m_MaskLayerFramAnim.mFrames[i] = frameSprite;
            }
        }

        m_MaskLayer.gameObject.SetActive(true);
        m_MaskLayerFramAnim.enabled = true;
    }
    #endregion

    /// <summary>
    /// Creates the alert effect on first show and reuses it; hiding only deactivates it.
    /// </summary>
    public void ShowCollisionAlert(bool show)
    {
        if (show)
        {
            if (mCollisionAlert == null)
            {
                mCollisionAlert = EffectCreator.CreateEffect("BallCollisionAlert");
                // Scales the effect before parenting, so the scale captured below includes the
                // screen-ratio adjustment.
                EffectCreator.ScaleEffectAccordingToScreenRatio(mCollisionAlert);

                if (mCollisionAlert != null)
                {
                    // Parenting changes localScale to keep the world size, so the captured scale
                    // is restored afterwards to make it relative to the ball.
                    Vector3 scale = mCollisionAlert.transform.localScale;
                    mCollisionAlert.transform.parent = transform;
                    mCollisionAlert.transform.localScale = scale;
                    mCollisionAlert.transform.localPosition = new Vector3(0, 0, -0.01f);
                }
                else
                {
                    // Creation failed; nothing is shown and the next call tries again.
                    return;
                }
            }

            mCollisionAlert.SetActive(true);
        }
        else
        {
            if (mCollisionAlert != null)
            {
                mCollisionAlert.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Uses activeInHierarchy, so it also returns false while the ball itself is inactive.
    /// </summary>
    public bool IsCollisionAlert()
    {
        if (mCollisionAlert != null &&
            mCollisionAlert.activeInHierarchy)
        {
            return true;
        }

        return false;
    }

    #region COLLISION
    [HideInInspector]
    public bool mIsFlyBall = false;   

    /// <summary>
    /// Uses 3D physics callbacks, so the ball needs a 3D collider for this to run.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (mIsFlyBall)
        {
            return;
        }

        if (collision.gameObject.layer == LayerMask.NameToLayer("Wall"))
        {
            Debug.Log("BallHitWall");
            // Passes this ball as the event argument.
            EventMgr.FireEvent("BallHitWall", this);
        }        
    }
    #endregion

    #region TIME

    /// <summary>
    /// Seconds since the ball was created, advanced in Update.
    /// </summary>
    [HideInInspector]
    public float mLiveTime = 0;

    #endregion
}

/// <summary>
/// Plain snapshot of the five fields that define a ball's type, color and indices, holding no
/// reference to the ball it came from.
/// </summary>
public class BallSignificantData
{
    public EBallType                    mBallType;

    public EColorType                   mColorType;

    public int                          mLayer;
    public int                          mPhase;
    public int                          mIndex;

    public static BallSignificantData Create(Ball srcBall)
    {
        return new BallSignificantData()
        {
            mBallType = srcBall.mBallType,
            mColorType = srcBall.mColorType,
            mLayer = srcBall.mLayer,
            mPhase = srcBall.mPhase,
            mIndex = srcBall.mIndex,
        };
    }

    /// <summary>
    /// Goes through Init, so the destination ball's sprites and mask are rebuilt to match the
    /// stored type and color.
    /// </summary>
    public void Restore(Ball destBall)
    {
        destBall.Init(mBallType, mColorType, mLayer, mPhase, mIndex);
    }
}
