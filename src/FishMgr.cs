/*
 * Keeps one to three fish arranged around the map center, all parented to a point that spins
 * clockwise at 50 degrees per second. A static instance, set while enabled, backs the static entry
 * points, which do nothing when no instance exists. OnMapLoaded stores the center and defers Init,
 * which detaches the named slot transforms from the center into three layouts and replaces any
 * fish with a single one. SetFishCount then trims fish from the end or adds fish that start at
 * score bar star positions. Each added fish snaps every fish into the layout for the current count
 * once its delay ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class FishMgr : MonoBehaviour {
    public GameObject m_StarPrefab;
    public GameObject m_SharRotationPoint;
    public Transform m_ScoreBarTrans;

    /// <summary>
    /// Set by OnMapLoaded; Init and SetFishCount read it, so they depend on a map having been
    /// loaded.
    /// </summary>
    private BallCenter mMapCenter = null;

    // 0: 鱼数量1时中心点
    private Transform[] m_CenterFishTrans_1 = new Transform[1];
    // 0：鱼数量2时左边第一位
    // 1：鱼数量2时右边第一位
    private Transform[] m_CenterFishTrans_2 = new Transform[2];
    // 0：鱼数量3的第一位
    // 1：鱼数量3的第二位
    // 2：鱼数量3的第三位
    private Transform[] m_CenterFishTrans_3 = new Transform[3];

    private List<CenterFish> mFishList = new List<CenterFish>();
    void Start () {
    }

    void OnEnable() {
        mInstance = this;
        EventMgr.AddEventHandler("UpdateCenterFishes", UpdateCenterFishes);
    }

    void OnDisable() {
        mInstance = null;
        EventMgr.RemoveEventHandler("UpdateCenterFishes", UpdateCenterFishes);
    }

    void Update () {
        Vector3 angles = m_SharRotationPoint.transform.rotation.eulerAngles;
        // Minus 50 degrees per second about z turns the shared parent clockwise, carrying every
        // fish with it.
        angles.z += -50 * Time.deltaTime;
        m_SharRotationPoint.transform.rotation = Quaternion.Euler(angles);
	}

    public static void OnMapLoaded(BallCenter center) {
        if(mInstance == null) {
            return;
        }
        mInstance.mMapCenter = center;
        // Init runs 0.01 s later through Invoke, not within this call.
        mInstance.Invoke("Init", 0.01f);
    }

    private void Init() {
        // Slots detached by an earlier load are not used again.
        foreach(Transform[] slots in new Transform[][] { m_CenterFishTrans_1, m_CenterFishTrans_2, m_CenterFishTrans_3 }) {
            foreach(Transform slot in slots) {
                if(slot != null) {
                    Destroy(slot.gameObject);
                }
            }
        }
        // 先获取坐标
        Transform tempTrans;
        tempTrans = mMapCenter.transform.Find("FishPos_1");
        // Detaching keeps each slot at its current world pose while leaving it independent of the
        // map center's hierarchy.
        tempTrans.parent = null;
        m_CenterFishTrans_1[0] = tempTrans;
        tempTrans = mMapCenter.transform.Find("FishPos_2_1");
        tempTrans.parent = null;
        m_CenterFishTrans_2[0] = tempTrans;
        tempTrans = mMapCenter.transform.Find("FishPos_2_2");
        tempTrans.parent = null;
        m_CenterFishTrans_2[1] = tempTrans;
        tempTrans = mMapCenter.transform.Find("FishPos_3_1");
        tempTrans.parent = null;
        m_CenterFishTrans_3[0] = tempTrans;
        tempTrans = mMapCenter.transform.Find("FishPos_3_2");
        tempTrans.parent = null;
        m_CenterFishTrans_3[1] = tempTrans;
        tempTrans = mMapCenter.transform.Find("FishPos_3_3");
        tempTrans.parent = null;
        m_CenterFishTrans_3[2] = tempTrans;

        // Fish from an earlier load are destroyed, so each load starts with exactly one fish in
        // the single-fish slot.
        if(mFishList.Count > 0) {
            foreach(CenterFish cf in mFishList) {
                Destroy(cf.gameObject);
            }
            mFishList.Clear();
        }
        CreateFirstCenterFish();
    }

    private void CreateFirstCenterFish() {
        GameObject fish = GameObject.Instantiate(mInstance.m_StarPrefab);
        fish.name = "Fish" + (mFishList.Count + 1);
        CenterFish centerFish = fish.GetComponent<CenterFish>();
        centerFish.mIndex = mFishList.Count;
        mFishList.Add(centerFish);
        fish.transform.SetParent(m_SharRotationPoint.transform);
        // Copies world position and rotation but assigns the slot's localScale directly, so the
        // result is relative to the rotation point's scale.
        SetFishTransform(fish, m_CenterFishTrans_1[0]);
    }

    private void SetFishTransform(GameObject fishObj, Transform toTrans) {
        fishObj.transform.position = toTrans.position;
        fishObj.transform.rotation = toTrans.rotation;
        fishObj.transform.localScale = toTrans.localScale;
    }

    /// <summary>
    /// param is ignored; fish i goes to slot i of the layout matching the count, and counts outside
    /// 1 to 3 leave the fish where they are.
    /// </summary>
    public void UpdateCenterFishes(object param) {
        Transform[] transList = null;
        if(mFishList.Count == 1) {
            transList = m_CenterFishTrans_1;
        } else if(mFishList.Count == 2) {
            transList = m_CenterFishTrans_2;
        } else if(mFishList.Count == 3) {
            transList = m_CenterFishTrans_3;
        }
        if(transList != null) {
            for(int i = 0; i < mFishList.Count; ++i) {
                SetFishTransform(mFishList[i].gameObject, transList[i]);
            }
        }
    }

    /// <summary>
    /// New fish aim at the three-fish layout by current count; with three or more fish this returns
    /// null.
    /// </summary>
    private Transform GetNextFishCenterTransform() {
        if(mFishList.Count == 0) {
            return m_CenterFishTrans_3[0];
        } else if(mFishList.Count == 1) {
            return m_CenterFishTrans_3[1];
        } else if(mFishList.Count == 2) {
            return m_CenterFishTrans_3[2];
        }
        return null;
    }

    public static void SetFishCount(int fishCount) {
        if(mInstance == null) {
            return;
        }
        // Removal works from the end of the list. A target of zero keeps one fish: with 3 fish and
        // fishCount 0, fishNum goes 3 to 2 and only indices 2 and 1 are removed.
        if(fishCount < mInstance.mFishList.Count) {
            int fishNum = mInstance.mFishList.Count - fishCount;
            if(fishNum == mInstance.mFishList.Count) {
                fishNum --;
            }
            for(; fishNum > 0; --fishNum) {
                int curNum = mInstance.mFishList.Count - 1;
                // Index 0 is never removed, even for a negative fishCount.
                if(curNum <= 0) {
                    break;
                }
                CenterFish fish = mInstance.mFishList[curNum];
                Destroy(fish.gameObject);
                mInstance.mFishList.RemoveAt(curNum);
            }
            mInstance.UpdateCenterFishes(null);
        } else if(fishCount > mInstance.mFishList.Count) {
            // Each added fish gets a delay 0.3 s longer than the one before, e.g. going from 1 to
            // 3 fish gives delays 0 and 0.3.
            int fishNum = fishCount - mInstance.mFishList.Count;
            int index = 0;
            while(fishNum > 0) {
                GameObject fish = GameObject.Instantiate(mInstance.m_StarPrefab);
                fish.name = "Fish" + (mInstance.mFishList.Count + 1);
                CenterFish newFish = fish.GetComponent<CenterFish>();
                newFish.mIndex = mInstance.mFishList.Count;
                Transform destTrans = mInstance.GetNextFishCenterTransform();
                // m_ScoreBarTrans is reused as a marker, moved to the star for this fish's index,
                // with z shifted by the map center's z minus 0.5.
                Vector3 scorePos = ScoreBar.GetStarWorldPos(mInstance.mFishList.Count) + new Vector3(0, 0, mInstance.mMapCenter.transform.position.z - 0.5f);
                mInstance.m_ScoreBarTrans.position = scorePos;
                fish.transform.SetParent(mInstance.m_SharRotationPoint.transform);
                mInstance.SetFishTransform(fish, mInstance.m_ScoreBarTrans);
                newFish.mIndex = mInstance.mFishList.Count;
                mInstance.mFishList.Add(newFish);
                // Every fish from this call is already in mFishList before any delay ends, so each
                // callback lays out the final count.
                newFish.ToMapCenter(destTrans, index * 0.3f, ()=> {
                    mInstance.OnFishMovedToCenter(newFish);
                });
                fishNum --;
                index ++;
            }
        }
    }

    private void OnFishMovedToCenter(CenterFish fish) {
        fish.StopSwim();
        UpdateCenterFishes(null);
        GameObject e = EffectCreator.CreateEffect("StarGlow");
        // The glow sits 0.01 in front of the center and is destroyed after 2 s.
        e.transform.position = mMapCenter.transform.position + new Vector3(0, 0, -0.01f);
        Destroy(e, 2.0f);
        SoundMgr.PlaySoundEffect("FishInCenter", 1);
    }

    public static bool HasSwimingFish() {
        if(mInstance == null) {
            return false;
        }
        foreach(CenterFish cf in mInstance.mFishList) {
            if(cf.IsSwiming) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Out-of-range indices are ignored; the fish stays in the list after moving.
    /// </summary>
    public static void CenterFishMoveToStar(int fishIndex, Transform destTrans, float delay, System.Action finishAction) {
        if(mInstance == null) {
            return;
        }
        if(fishIndex < 0 || mInstance.mFishList.Count <= fishIndex) {
            return;
        }
        CenterFish cf = mInstance.mFishList[fishIndex];
        cf.MoveTo(destTrans, delay, finishAction);
    }

    public static CenterFish GetFish(int fishIndex) {
        if(mInstance == null) {
            return null;
        }
        if(fishIndex < 0 || mInstance.mFishList.Count <= fishIndex) {
            return null;
        }
        return mInstance.mFishList[fishIndex];
    }

    public static void DeleteFish(CenterFish fish) {
        if(mInstance == null) {
            return;
        }
        // Later fish shift down one place in the list, so indices passed to GetFish now refer to
        // the new positions; their mIndex fields are not changed here.
        mInstance.mFishList.Remove(fish);
        Destroy(fish.gameObject);
    }

    private static FishMgr mInstance = null;
}
