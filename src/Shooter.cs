/*
 * Manages the player's launcher as a static facade over one scene instance: the color queue mQueue
 * is mirrored by the sprite slots m_ShootingQueue, with slot 0 at the battery and the rest at
 * m_BallPosition. Colors are drawn at random from the map's current ball colors, with Blue as the
 * fallback when there are none. FillQueueProcess, PushQueueProcess and _UpdateQueueColors each
 * wait for mAnimating and then hold it, so their slot animations never overlap, and ShootABall
 * refuses to fire while it is held. UpdateShootingLine draws the aim line with optional wall
 * reflections.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Shooter : MonoBehaviour
{
    // Components
    public GameObject m_BatteryPosition;
    public GameObject[] m_BallPosition;
    public GameObject[] m_ShootingQueue;
    public GameObject m_TempBall;
    public GameObject m_LaserOnEffect;
    public GameObject m_LightningOnEffect;
    public LineRenderer m_ShootingLine;

    [HideInInspector]
    public bool mShootingLineReflection;

    // Logics
    private static Shooter mInstance = null;

    private List<EColorType> mQueue = new List<EColorType>();
    /// <summary>
    /// This is only a default; Start replaces it with the level's shoot-ball count. It can exceed
    /// the slot count, in which case the extra colors are queued but not shown.
    /// </summary>
    private int mQueueMaxLength = 5;
    /// <summary>
    /// Rest position and scale of each slot, captured in Start after the slots are placed; the
    /// animations return slots to these values.
    /// </summary>
    private Vector3[] mShootingBallsInitPos;
    private Vector3[] mShootingBallsInitScale;

    private bool mAnimating = false;

    private GameMap mMap;
    public Animator m_OctopusAnimator;


    /// <summary>
    /// Lets the octopus trigger and lightning effect in SetShootingLineReflection fire only on the
    /// first enabling.
    /// </summary>
    private bool IsOpen = true;

    void Awake()
    {
        mInstance = this;
    }

    void OnDestroy()
    {
        mInstance = null;

        ShowShootingLine(false);
        IsOpen = true;
    }

    void Start()
    {
        m_ShootingQueue[0].transform.position = m_BatteryPosition.transform.position; // first one pop to m_BatteryPosition.
        for (int i = 1; i < m_ShootingQueue.Length; ++i)
        {
            m_ShootingQueue[i].transform.position = m_BallPosition[i - 1].transform.position;
        }

        m_TempBall.SetActive(false);
        m_LaserOnEffect.SetActive(false);
        m_LightningOnEffect.SetActive(false);

        // Comes from whichever level GameLogic last loaded.
        mQueueMaxLength = GameLogic.sLevelData.mShootBallCount;
        mShootingBallsInitPos = new Vector3[m_ShootingQueue.Length];
        mShootingBallsInitScale = new Vector3[m_ShootingQueue.Length];
        for (int i = 0; i < m_ShootingQueue.Length; ++i)
        {
            // Captured only after the placement loop above, so the rest spots are the battery and
            // ball anchors.
            mShootingBallsInitPos[i] = m_ShootingQueue[i].transform.position;
            mShootingBallsInitScale[i] = m_ShootingQueue[i].transform.localScale;
            m_ShootingQueue[i].SetActive(false);
        }

        SetShootingLineReflection(false);

        // The refill coroutine waits until SetGameMap supplies a map.
        FillQueue();
    }

    public static void SetGameMap(GameMap map)
    {
        if (mInstance == null) return;
        mInstance.mMap = map;
    }


    public static int QueueCount { get { return mInstance.mQueue.Count; } }
    public static void FillQueue()
    {
        if (mInstance == null) return;

        mInstance.StartCoroutine(mInstance.FillQueueProcess());
    }

    private IEnumerator FillQueueProcess()
    {
        // Polls every frame. Coroutines run on the main thread, so nothing can take mAnimating
        // between the end of the second wait and the flag being set.
        while (mMap == null)
            yield return null;
        while (mAnimating)
            yield return null;

        mAnimating = true;

        List<EColorType> colorList = mMap.GetBallsColorList();
        // Tops the queue up to mQueueMaxLength, picking each color from a snapshot taken before
        // the loop.
        while (mQueue.Count < mQueueMaxLength)
        {
            if (colorList.Count > 0)
            {
                var color = colorList[Random.Range(0, colorList.Count)];
                mQueue.Add(color);
            }
            else
            {
                mQueue.Add(EColorType.Blue);
            }
        }

        Vector3 tmpOffset = new Vector3(2.0f, 2.0f);
        for (int i = 0; i < m_ShootingQueue.Length; ++i)
        {
            if (i < mQueue.Count)
            {
                m_ShootingQueue[i].GetComponent<SpriteRenderer>().sprite = Ball.GetBallSprite(mQueue[i]);

                // Slots that are already visible keep their place and only change sprite; newly
                // shown slots slide in from 2 units up and right over 0.3 s, 0.05 s apart.
                if (!m_ShootingQueue[i].activeInHierarchy)
                {
                    m_ShootingQueue[i].SetActive(true);
                    m_ShootingQueue[i].transform.position = mShootingBallsInitPos[i] + tmpOffset;
                    iTween.MoveTo(m_ShootingQueue[i], mShootingBallsInitPos[i], 0.3f);

                    yield return new WaitForSeconds(0.05f);
                }
            }
            else
            {
                m_ShootingQueue[i].SetActive(false);
            }
        }

        // Enable laser.
        if (m_ShootingQueue.Length > 0 && mShootingLineReflection)
        {
            m_LaserOnEffect.SetActive(true);
        }

        // Delay some time for player checking the state of shooter.
        yield return new WaitForSeconds(0.3f);
        mAnimating = false;
    }

    /// <summary>
    /// Fires the head color toward toPos and returns the new FlyBall. It returns null when there is
    /// no instance, the queue is empty, an animation is running, or toPos is not above slot 0. Slot
    /// 0 is then hidden until a slot refresh shows it again.
    /// </summary>
    public static FlyBall ShootABall(Vector3 toPos, IFlyBallEventDelegate eventDelegate)
    {
        if (mInstance == null) return null;

        if (mInstance.mQueue.Count == 0)
        {
            return null;
        }

        if (mInstance.mAnimating)
            return null;

        if (toPos.y <= mInstance.m_ShootingQueue[0].transform.position.y)
        {
            return null;
        }

        EColorType shootColor = mInstance.mQueue[0];
        var ball = GS_Game.CreateABallObj(EBallType.Color, shootColor, mInstance.m_ShootingQueue[0].transform.position, "FlyBall");
        ball.mIsFlyBall = true;
        var flyBall = ball.gameObject.AddComponent<FlyBall>();
        flyBall.StartFly(mInstance.m_ShootingQueue[0].transform.position, toPos, eventDelegate);

        mInstance.mQueue.RemoveAt(0);
        mInstance.m_ShootingQueue[0].SetActive(false);

        // Disable laser.
        if (mInstance.mShootingLineReflection)
        {
            mInstance.m_LaserOnEffect.SetActive(false);
        }

        // sound
        if (mInstance.mShootingLineReflection)
        {
            SoundMgr.PlaySoundEffect("ShootLaser", 0.6f);
        }
        else
        {
            SoundMgr.PlaySoundEffect("ShootNormal", 0.5f);
        }

        PluginUtil.TouchFeedBack();

        return flyBall;
    }

    public static void PushQueue(int addBallCnt)
    {
        if (mInstance == null) return;

        mInstance.StartCoroutine(mInstance.PushQueueProcess(addBallCnt));
    }

    private IEnumerator PushQueueProcess(int addBallCnt)
    {
        while (mAnimating)
            yield return null;

        mAnimating = true;

        // Slides each visible slot one place forward in position and scale; the first hidden slot
        // ends the pass, since nothing behind it is shown.
        for (int i = 1; i < m_ShootingQueue.Length; ++i)
        {
            if (!m_ShootingQueue[i].activeInHierarchy)
                break;

            iTween.MoveTo(m_ShootingQueue[i], mShootingBallsInitPos[i - 1], 0.2f);
            iTween.ScaleTo(m_ShootingQueue[i], mShootingBallsInitScale[i - 1], 0.2f);
        }

        // Waitting for the end of moving.
        yield return new WaitForSeconds(0.23f);

        // Snaps every slot back to its rest place and redraws it from mQueue. When ShootABall has
        // removed the head, slot i now shows what slot i+1 just showed, so the swap cannot be
        // seen.
        for (int i = 0; i < m_ShootingQueue.Length; ++i)
        {
            m_ShootingQueue[i].transform.position = mShootingBallsInitPos[i];
            m_ShootingQueue[i].transform.localScale = mShootingBallsInitScale[i];

            if (i < mQueue.Count)
            {
                m_ShootingQueue[i].SetActive(true);
                m_ShootingQueue[i].GetComponent<SpriteRenderer>().sprite = Ball.GetBallSprite(mQueue[i]);
            }
            else
            {
                m_ShootingQueue[i].SetActive(false);
            }
        }

        // Enable laser.
        if (m_ShootingQueue.Length > 0 && mShootingLineReflection)
        {
            m_LaserOnEffect.SetActive(true);
        }

        // Generate a ball.
        List<EColorType> colorList = mMap.GetBallsColorList();
        Vector3 tmpDown = new Vector3(0, -2.0f);
        // Adds at most addBallCnt colors, capped by both mQueueMaxLength and the slot count: with
        // 3 queued, a cap of 5 and addBallCnt 3, only 2 are added. Each new ball rises into its
        // slot from 2 units below.
        for (int i = 0; i < addBallCnt; ++i)
        {
            if (mQueue.Count >= mQueueMaxLength)
                break;
            if (mQueue.Count >= m_ShootingQueue.Length)
                break;

            if (colorList.Count > 0)
            {
                var color = colorList[Random.Range(0, colorList.Count)];
                mQueue.Add(color);
            }
            else
            {
                mQueue.Add(EColorType.Blue);
            }

            int index = mQueue.Count - 1;
            m_ShootingQueue[index].SetActive(true);
            m_ShootingQueue[index].transform.position = mShootingBallsInitPos[index] + tmpDown;
            iTween.MoveTo(m_ShootingQueue[index], mShootingBallsInitPos[index], 0.3f);
            m_ShootingQueue[index].GetComponent<SpriteRenderer>().sprite = Ball.GetBallSprite(mQueue[index]);

            yield return new WaitForSeconds(0.05f);
        }

        // Fix queue about lacking of ball type.
        if (colorList.Count > 0)
        {
            // Any entry whose color no longer appears on the map is redrawn from the colors still
            // there. A shown slot dips 2 units, swaps its sprite mid-dip and returns. If no colors
            // are left, stale entries are kept.
            for (int i = 0; i < mQueue.Count; ++i)
            {
                if (!colorList.Contains(mQueue[i]))
                {
                    mQueue[i] = colorList[Random.Range(0, colorList.Count)];
                    // Entries beyond the display slots are not shown.
                    if (i >= m_ShootingQueue.Length) continue;
                    iTween.MoveTo(m_ShootingQueue[i], mShootingBallsInitPos[i] + tmpDown, 0.1f);
                    yield return new WaitForSeconds(0.15f);
                    m_ShootingQueue[i].GetComponent<SpriteRenderer>().sprite = Ball.GetBallSprite(mQueue[i]);
                    iTween.MoveTo(m_ShootingQueue[i], mShootingBallsInitPos[i], 0.2f);
                }
            }
        }

        // Delay some time for player checking the state of ShootingQueue.
        yield return new WaitForSeconds(0.35f);
        mAnimating = false;
    }

    public static void UpdateQueueColors()
    {
        if (mInstance == null) return;

        mInstance.StartCoroutine(mInstance._UpdateQueueColors());
    }

    /// <summary>
    /// Runs the same recoloring pass as the end of PushQueueProcess, but waits for mAnimating in
    /// 0.1 s steps rather than every frame.
    /// </summary>
    private IEnumerator _UpdateQueueColors()
    {
        while (mAnimating)
        {
            yield return new WaitForSeconds(0.1f);
        }

        mAnimating = true;

        Vector3 tmpDown = new Vector3(0, -2.0f);
        List<EColorType> colorList = mMap.GetBallsColorList();
        if (colorList.Count > 0)
        {
            for (int i = 0; i < mQueue.Count; ++i)
            {
                if (!colorList.Contains(mQueue[i]))
                {
                    mQueue[i] = colorList[Random.Range(0, colorList.Count)];
                    // Entries beyond the display slots are not shown.
                    if (i >= m_ShootingQueue.Length) continue;
                    iTween.MoveTo(m_ShootingQueue[i], mShootingBallsInitPos[i] + tmpDown, 0.1f);
                    yield return new WaitForSeconds(0.15f);
                    m_ShootingQueue[i].GetComponent<SpriteRenderer>().sprite = Ball.GetBallSprite(mQueue[i]);
                    iTween.MoveTo(m_ShootingQueue[i], mShootingBallsInitPos[i], 0.2f);
                }
            }
        }

        // Delay some time for player checking the state of ShootingQueue.
        yield return new WaitForSeconds(0.3f);

        mAnimating = false;
    }

    /// <summary>
    /// Builds the aim line from slot 0 toward the pointer. The aim is clamped so it never points
    /// below the battery, and aim and battery share one z, so the direction has no z component and
    /// every raycast stays in that plane.
    /// </summary>
    public static void UpdateShootingLine(Vector3 mousePos)
    {
        if (mInstance == null) return;

        Vector3 aimPos = Camera.main.ScreenToWorldPoint(mousePos);
        Vector3 battery = mInstance.m_ShootingQueue[0].transform.position;
        aimPos.y = Mathf.Max(aimPos.y, battery.y);
        battery.z += 0.01f;
        aimPos.z = battery.z;

        List<Vector3> lineList = new List<Vector3>();
        lineList.Add(battery);
        Vector3 from = battery;
        Vector3 dir = (aimPos - battery).normalized;
        int layerMask = LayerMask.GetMask("Wall", "BallCenter", "Ball"); // Wall or BallCenter or Ball
        // Counts points, not bounces: 2 points give one straight segment, and 4 give up to two
        // reflections while the laser is on.
        int maxLineCount = mInstance.mShootingLineReflection ? 4 : 2;
        while (lineList.Count < maxLineCount)
        {
            RaycastHit hit;
            if (Physics.Raycast(from, dir, out hit, 1000.0f, layerMask))
            {
                from = hit.point;
                lineList.Add(from);
                // A ball, a ball center, or a collider whose name contains bottom ends the line at
                // the hit. Names containing top flip the vertical direction, and left or right
                // flip the horizontal one, checked in that order. Any other hit keeps the point
                // and continues in the same direction.
                if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Ball")) // Ball
                {
                    // Do nothing.
                    break;
                }
                else if (hit.collider.gameObject.layer == LayerMask.NameToLayer("BallCenter")) // BallCenter
                {
                    // Do nothing.
                    break;
                }
                else if (hit.collider.gameObject.name.ToLower().Contains("bottom")) // Bottom
                {
                    // Do nothing.
                    break;
                }
                else if (hit.collider.gameObject.name.ToLower().Contains("top")) // Top
                {
                    dir.y = -dir.y;
                }
                else if (hit.collider.gameObject.name.ToLower().Contains("left")) // Left
                {
                    dir.x = -dir.x;
                }
                else if (hit.collider.gameObject.name.ToLower().Contains("right")) // Right
                {
                    dir.x = -dir.x;
                }
            }
            else
            {
                // Nothing was hit within 1000 units, so a miss on the first cast leaves a line of
                // a single point.
                break;
            }
        }

        float length = 0.0f;
        for (int i = 0; i < lineList.Count; ++i)
        {
            if (i + 1 < lineList.Count)
            {
                float dis = (lineList[i] - lineList[i + 1]).magnitude;
                length += dis;
            }
        }
        // The total path length over 18 sets how much of the texture shows, anchored at its right
        // edge: a 9-unit path gives t 0.5, offset 0.5 and scale 0.5.
        float t = length / 18.0f;
        mInstance.m_ShootingLine.material.SetTextureOffset("_MainTex", new Vector2(1.0f - t, 0.0f));
        mInstance.m_ShootingLine.material.SetTextureScale("_MainTex", new Vector2(t, 1.0f));

        mInstance.m_ShootingLine.positionCount = lineList.Count;
        mInstance.m_ShootingLine.SetPositions(lineList.ToArray());
    }

    /// <summary>
    /// Tints the line with the head ball's color; with an empty queue the previous color stays.
    /// </summary>
    public static void ShowShootingLine(bool show)
    {
        if (mInstance == null) return;
        mInstance.m_ShootingLine.gameObject.SetActive(show);
        if (mInstance.mQueue.Count > 0)
        {
            EColorType shootColor = mInstance.mQueue[0];
            Color curColor = Ball.GetBallColor(shootColor);
            mInstance.m_ShootingLine.startColor = curColor;
            mInstance.m_ShootingLine.endColor = curColor;
        }
    }

    public static void SetShootingLineReflection(bool reflection)
    {
        if (mInstance == null) return;
        mInstance.mShootingLineReflection = reflection;
        mInstance.m_LaserOnEffect.SetActive(reflection);
        // The octopus trigger and lightning fire only on the first enabling for each instance,
        // while the laser effect and the item sound follow every call that enables.
        if (mInstance.IsOpen && reflection == true)
        {
            mInstance.m_OctopusAnimator.SetTrigger("shexian");
            mInstance.m_LightningOnEffect.SetActive(true);
            mInstance.IsOpen = false;
        }
        if (reflection)
        {
            SoundMgr.PlaySoundEffect("UseLaserItem", 1.0f);
        }
    }
}
