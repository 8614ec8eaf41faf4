/*
 * Scrolls a level-select map vertically by dragging, with touch on mobile and the left mouse
 * button elsewhere, and moves the background root in proportion to the icon root. Start works out
 * clamp ranges for both roots from edge markers and the camera's view, then clamps the icon root.
 * Update begins a drag on a press and moves the icon root relative to where it was at that press.
 * After release, the last drag speed carries on as decaying inertia. A drag past 10 pixels tells
 * Menu_Level to ignore the next icon click, and AutoScrollToLevel centres a chosen level icon on
 * screen.
 */
using UnityEngine;

public class LevelScroller : MonoBehaviour
{
    public GameObject m_LevelIconRoot;  //The root of all level icons.
    public Transform m_IconUpEdge;  //The up edge of the level scroll selective area
    public Transform m_IconDownEdge;    //The down edge of the level scroll selective area
    private float m_LevelIconRoot_MinY; //The min y position of m_LevelIconRoot
    private float m_LevelIconRoot_MaxY; //The max y position of m_LevelIconRoot

    public GameObject m_LevelBgRoot; //The root of level backgrounds
    public Transform m_BgUpEdge;    //The up edge of the level scroll selective area
    public Transform m_BgDownEdge;  //The down edge of the level scroll selective area
    private float m_LevelBgRoot_MinY;   //The min y position of m_LevelBgRoot
    private float m_LevelBgRoot_MaxY;   //The max y position of m_LevelBgRoot

    //The ratio of screen displacement and level icons displacement
    private float mScrollRatio = 0.01f;

    /// <summary>
    /// Screen position where the current drag began; OnMouseMove measures displacement from it, and
    /// release compares against it to decide whether the gesture was a drag.
    /// </summary>
    private Vector3 mMouseDownPos;
    private Vector3 mMouseOldPos;
    private bool mIsMouseDown = false;

    /// <summary>
    /// Twice the last per-call vertical drag delta in screen pixels; after release, UpdateInertia
    /// keeps moving the icon root by it until it decays to zero.
    /// </summary>
    private float mMoveSpeed = 0;

    void Start()
    {
        if (Application.isMobilePlatform) {
            // Halves the drag response on mobile: a 200-pixel drag moves the icon root 1 unit
            // instead of 2.
            mScrollRatio *= 0.5f;
        }

        // Assigning Transform.parent keeps world position, so each edge marker stays where it is
        // but moves one level up, and its localPosition is then read in the space of its former
        // grandparent.
        m_BgUpEdge.transform.parent = m_BgUpEdge.transform.parent.parent;
        m_BgDownEdge.transform.parent = m_BgDownEdge.transform.parent.parent;
        m_IconUpEdge.transform.parent = m_IconUpEdge.transform.parent.parent;
        m_IconDownEdge.transform.parent = m_IconDownEdge.transform.parent.parent;

        GameObject screenUpEdgeObj = new GameObject("screenUpEdgeObj");
        // Screen top and bottom in world space, parented beside the moved edge markers so their
        // local y values can be compared directly.
        screenUpEdgeObj.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, 0));
        screenUpEdgeObj.transform.parent = m_BgDownEdge.parent;

        GameObject screenDownEdgeObj = new GameObject("screenDownEdgeObj");
        screenDownEdgeObj.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0));
        screenDownEdgeObj.transform.parent = m_BgDownEdge.parent;

        // MaxY is the root y at which the down edge lines up with the screen bottom, and MinY is
        // where the up edge lines up with the screen top. Example: root 0, screen bottom -5 and
        // down edge -3 give MaxY -2.
        m_LevelBgRoot_MaxY = m_LevelBgRoot.transform.localPosition.y + (screenDownEdgeObj.transform.localPosition.y - m_BgDownEdge.transform.localPosition.y);
        m_LevelBgRoot_MinY = m_LevelBgRoot.transform.localPosition.y + (screenUpEdgeObj.transform.localPosition.y - m_BgUpEdge.transform.localPosition.y);

        m_LevelIconRoot_MaxY = m_LevelIconRoot.transform.localPosition.y + (screenDownEdgeObj.transform.localPosition.y - m_IconDownEdge.transform.localPosition.y);
        m_LevelIconRoot_MinY = m_LevelIconRoot.transform.localPosition.y + (screenUpEdgeObj.transform.localPosition.y - m_IconUpEdge.transform.localPosition.y);

        Vector3 iconRootPos = m_LevelIconRoot.transform.localPosition;
        // Min then Max: if the range is inverted with MinY above MaxY, the Max call runs last and
        // MinY wins. Every clamp below uses the same order.
        iconRootPos.y = Mathf.Min(iconRootPos.y, m_LevelIconRoot_MaxY);
        iconRootPos.y = Mathf.Max(iconRootPos.y, m_LevelIconRoot_MinY);

        m_LevelIconRoot.transform.localPosition = iconRootPos;

        // Syncs the background to the clamped icon position before any input arrives.
        UpdateBgPos();
    }

    float Lerp(float min, float max, float t)
    {
        return min + (t) / (max - min);
    }

    void OnEnable()
    {
    }

    /// <summary>
    /// Root positions captured at the press; OnMouseMove adds the whole drag offset to the icon one
    /// each call, so the position does not drift from accumulated steps.
    /// </summary>
    Vector3 mLevelBgRoot_MouseDownPos;
    Vector3 mLevelIconRoot_MouseDownPos;
    void Update()
    {
        if (Application.isMobilePlatform) {
            if (Input.touchCount > 0) {
                if (Input.GetTouch(0).phase == TouchPhase.Began) {
                    if (!mIsMouseDown) {
                        // Only a touch for which H.IsPointerOverUIObject returns false starts a
                        // drag.
                        if (!H.IsPointerOverUIObject()) {
                            mIsMouseDown = true;
                            mMouseDownPos = Input.GetTouch(0).position;
                            mMouseOldPos = mMouseDownPos;
                            mLevelBgRoot_MouseDownPos = m_LevelBgRoot.transform.localPosition;
                            mLevelIconRoot_MouseDownPos = m_LevelIconRoot.transform.localPosition;
                        }
                    }
                }
            }

            if (mIsMouseDown) {
                if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled) {
                    mIsMouseDown = false;
                    // A release more than 10 pixels vertically from the press clears the ignore
                    // flag that OnMouseMove set once the same drag passed 10 pixels.
                    if (Mathf.Abs(Input.GetTouch(0).position.y - mMouseDownPos.y) > 10) {
                        Menu_Level.CancelIgnoreNextIconClick();
                    }
                }
            }

            if (mIsMouseDown) {
                if (Input.touchCount > 0) {
                    if (Input.GetTouch(0).phase == TouchPhase.Moved) {
                        OnMouseMove(Input.GetTouch(0).position);
                    }
                }
            }
        } else {
            // Mirrors the touch path: a press starts the drag, a release ends it, and every frame
            // in between with the button held calls OnMouseMove, even if the cursor has not moved.
            if (Input.GetMouseButtonDown(0) && !mIsMouseDown && !H.IsPointerOverUIObject()) {
                mIsMouseDown = true;
                mMouseDownPos = Input.mousePosition;
                mMouseOldPos = mMouseDownPos;
                mLevelBgRoot_MouseDownPos = m_LevelBgRoot.transform.localPosition;
                mLevelIconRoot_MouseDownPos = m_LevelIconRoot.transform.localPosition;
            } else if (mIsMouseDown && Input.GetMouseButtonUp(0)) {
                mIsMouseDown = false;
                if (Mathf.Abs(Input.mousePosition.y - mMouseDownPos.y) > 10) {
                    Menu_Level.CancelIgnoreNextIconClick();
                }
            } else if (mIsMouseDown) {
                OnMouseMove(Input.mousePosition);
            }
        }

        // Inertia runs only while nothing is held, so a new press freezes the scroll where it is.
        if (mMoveSpeed != 0 && !mIsMouseDown) {
            UpdateInertia();
        }
    }

    void OnMouseMove(Vector3 position)
    {
        // Only the vertical component is kept. Example: dragging 300 pixels down at ratio 0.01
        // gives move.y = -3.
        Vector3 move = (position - mMouseDownPos) * mScrollRatio;
        move.x = 0;
        move.z = 0;

        Vector3 iconRootPos = mLevelIconRoot_MouseDownPos + move;

        iconRootPos.y = Mathf.Min(iconRootPos.y, m_LevelIconRoot_MaxY);
        iconRootPos.y = Mathf.Max(iconRootPos.y, m_LevelIconRoot_MinY);

        m_LevelIconRoot.transform.localPosition = iconRootPos;

        UpdateBgPos();

        // The pixel delta since the previous call, doubled: a 5-pixel step gives a speed of 10.
        mMoveSpeed = (position.y - mMouseOldPos.y) * 2;
        mMouseOldPos = position;

        float mouseOffset = Mathf.Abs(position.y - mMouseDownPos.y);
        // Past 10 pixels from the press, the gesture counts as a drag, so Menu_Level drops the
        // next icon click.
        if (mouseOffset > 10) {
            Menu_Level.IgnoreNextIconClick();
        }
    }

    void UpdateBgPos()
    {
        // A zero icon range would divide by zero, so the background is left unchanged.
        float iconOffset = m_LevelIconRoot_MaxY - m_LevelIconRoot_MinY;
        if (iconOffset == 0) {
            return;
        }
        float bgOffset = m_LevelBgRoot_MaxY - m_LevelBgRoot_MinY;

        // Maps the icon root's place in its range onto the background range. Example: icon range
        // -10..0 with the icon at -5 gives factor 0.5, and a background range of -4..0 then gives
        // -2.
        float factor = (m_LevelIconRoot.transform.localPosition.y - m_LevelIconRoot_MinY) / iconOffset;
        float bgRootY = m_LevelBgRoot_MinY + bgOffset * factor;
        Vector3 bgRootPos = m_LevelBgRoot.transform.localPosition;
        bgRootPos.y = Mathf.Max(bgRootY, m_LevelBgRoot_MinY);
        bgRootPos.y = Mathf.Min(bgRootPos.y, m_LevelBgRoot_MaxY);
        m_LevelBgRoot.transform.localPosition = bgRootPos;
    }

    void UpdateInertia()
    {
        if (mMoveSpeed == 0) {
            return;
        }

        Vector3 iconRootPos = m_LevelIconRoot.transform.localPosition;

        if (Application.isMobilePlatform) {
            // Speed is applied as units per second, scaled by 0.3 on mobile; on desktop a speed of
            // 20 at 60 frames per second moves about 0.33 units in the first frame.
            iconRootPos.y += mMoveSpeed * Time.deltaTime * 0.3f;
        } else {
            iconRootPos.y += mMoveSpeed * Time.deltaTime;
        }
        iconRootPos.y = Mathf.Min(iconRootPos.y, m_LevelIconRoot_MaxY);
        iconRootPos.y = Mathf.Max(iconRootPos.y, m_LevelIconRoot_MinY);
        m_LevelIconRoot.transform.localPosition = iconRootPos;
        UpdateBgPos();

        // Decays by 10% per frame and snaps to zero below 0.1 in magnitude; starting from 20, it
        // stops after 51 frames.
        mMoveSpeed *= 0.9f;
        if (mMoveSpeed > -0.1f && mMoveSpeed < 0) {
            mMoveSpeed = 0;
        } else if (mMoveSpeed < 0.1f && mMoveSpeed > 0) {
            mMoveSpeed = 0;
        }
    }

    public void AutoScrollToCurLevel()
    {
        AutoScrollToLevel(GlobalData.sCurPassedLevel);
    }

    public void AutoScrollToLevel(int toLevel)
    {
        Debug.Log("Scroll to level:" + toLevel);

        if (toLevel > 0) {
            // Routes hold ten levels each. Example: toLevel 23 finds Route_3 then Level_4, and
            // toLevel 10 finds Route_2 then Level_1.
            int iRouteIndex = toLevel / 10 + 1;
            int iLevelIndex = toLevel % 10 + 1;
            Transform curRoute = m_LevelIconRoot.transform.Find("Route_" + iRouteIndex);
            if (curRoute == null) {
                return;
            }

            Transform curLevel = curRoute.Find("Level_" + iLevelIndex);
            if (curLevel == null) {
                return;
            }

            // Two temporary objects place the icon and the screen centre under the same parent, so
            // their local y values share one space and their difference is the shift the root
            // needs.
            GameObject levelIconObj = new GameObject("tmpLevelIcon");
            levelIconObj.transform.position = curLevel.position;
            levelIconObj.transform.parent = curRoute.parent.parent;

            // The screen centre is taken at depth 1, then moved to the icon's z, so only x and y
            // feed the difference.
            Vector3 screenCenter = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 1));
            screenCenter.z = curLevel.position.z;
            GameObject destPosObj = new GameObject("tmpDestObject");
            destPosObj.transform.position = screenCenter;
            destPosObj.transform.parent = curRoute.parent.parent;

            float offsetY = destPosObj.transform.localPosition.y - levelIconObj.transform.localPosition.y;

            // Destroy takes effect at the end of the frame, and offsetY has already been read.
            GameObject.Destroy(destPosObj);
            GameObject.Destroy(levelIconObj);

            Vector3 iconRootPos = m_LevelIconRoot.transform.localPosition;
            iconRootPos.y += offsetY;

            // The shift is clamped, so an icon near either end of the map ends up off centre
            // rather than past the edge limits.
            iconRootPos.y = Mathf.Min(iconRootPos.y, m_LevelIconRoot_MaxY);
            iconRootPos.y = Mathf.Max(iconRootPos.y, m_LevelIconRoot_MinY);

            m_LevelIconRoot.transform.localPosition = iconRootPos;

            UpdateBgPos();
        }
    }
}
