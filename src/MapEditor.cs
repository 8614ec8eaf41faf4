/*
 * Drives an in-game level editor for ball maps. Each frame, Update routes input: with no map open
 * only Open works; while a new ball is held it follows the cursor until placed or cancelled;
 * otherwise mouse drags select balls and named input buttons run commands. Every map edit first
 * stores a GameMap snapshot in a capped undo list, sets the dirty flag shown by m_DirtySign, and
 * refreshes the colour count against the level data. Creating or opening asks through EditorInput
 * for a numeric level id that names a .bytes file under Assets/Resources/Map.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MapEditor : MonoBehaviour
{

    /// <summary>
    /// Null until a map is created or opened; the editing commands return early while it is null.
    /// </summary>
    GameMap mMap = null;
    /// <summary>
    /// Set by map edits, undo and creating a map; cleared by saving and at the end of a load.
    /// </summary>
    bool mDirty = false;

    public GameObject m_DirtySign;
    public Text m_CurMapName;
    public Text m_CurColorCount;
    public Dropdown m_BallTypeDropdown;
    public Dropdown m_ColorTypeDropdown;

    /// <summary>
    /// Drag state for selection: mMouseDown stays true from a left press outside the UI until that
    /// button's release.
    /// </summary>
    bool mMouseDown = false;
    Vector3 mMouseDownPos = Vector3.zero;
    /// <summary>
    /// Balls already changed during the current drag, so each is set at most once per drag even
    /// while the pointer stays over it; cleared on each new press.
    /// </summary>
    List<Ball> mMouseTouchedBalls = new List<Ball>();
    /// <summary>
    /// Prefab instance that follows the cursor until placed or cancelled; while it exists Update
    /// skips selection and shortcuts.
    /// </summary>
    GameObject mHoldingNewBall = null;

    ushort mCurLevelID;
    /// <summary>
    /// Level data for the open map, which UpdateColorCount compares against; it must be set before
    /// CreateEmptyMap runs.
    /// </summary>
    StaticData.Data.LevelData mCurLevelData;

    #region 快照列表，记录每次创建删除等编辑操作前的快照，用以还原编辑操作
    /// <summary>
    /// The newest snapshot is last; SaveSnapshot keeps at most 20, and RestoreSnapshot takes from
    /// the end.
    /// </summary>
    List<MapSnapshot> mSnapshotList = new List<MapSnapshot>();
    #endregion


    #region
    void Start()
    {
        // Static data is loaded first because the map dialogs and UpdateColorCount read the level
        // table from it.
        StaticData.StaticDataMgr.mInstance.LoadData();

        m_CurMapName.text = "未打开关卡"; 
        m_CurColorCount.text = string.Empty;

        m_BallTypeDropdown.ClearOptions();
        // The handlers cast the dropdown index straight to EBallType, so this option order must
        // follow the enum's value order.
        List<Dropdown.OptionData> list_balltype = new List<Dropdown.OptionData>();
        list_balltype.Add(new Dropdown.OptionData("彩球"));
        list_balltype.Add(new Dropdown.OptionData("冰球"));
        list_balltype.Add(new Dropdown.OptionData("石头"));
        list_balltype.Add(new Dropdown.OptionData("炸弹"));
        list_balltype.Add(new Dropdown.OptionData("冰炸弹"));
        list_balltype.Add(new Dropdown.OptionData("分裂"));
        list_balltype.Add(new Dropdown.OptionData("变色"));
        m_BallTypeDropdown.AddOptions(list_balltype);

        m_ColorTypeDropdown.ClearOptions();
        List<Dropdown.OptionData> list_colortype = new List<Dropdown.OptionData>();
        // One colour option per EColorType value below Max, the index cast directly to EColorType.
        for (int i = 0; i < (int)EColorType.Max; ++i)
        {
            string colorname = ((EColorType)i).ToString();
            Sprite colorsprite = Ball.GetBallSprite((EColorType)i);
            list_colortype.Add(new Dropdown.OptionData(colorname, colorsprite));
        }
       
        m_ColorTypeDropdown.AddOptions(list_colortype);

        Ball.sInEditorMode = true;
    }
    #endregion

    #region 更新输入
    void Update()
    {
        // Calls SetActive only when the sign differs from the flag, instead of on every frame.
        if (m_DirtySign.activeInHierarchy != mDirty)
            m_DirtySign.SetActive(mDirty);

        if (mMap != null)
        {
            if (mHoldingNewBall != null)
            {
                UpdateInputForSingleCreation();
            }
            else
            {
                UpdateInputForSelection();
                UpdateForShortcutKey();
            }          
        }
        else
        {
            // Input button names such as Open must be defined in the project's input settings, or
            // Unity throws when they are queried.
            if(Input.GetButtonUp("Open"))
            {
                OnLoadMapBtn();
            }
        }
    }

    #region 输入框选球，框中的球被选中，再次框选的球会取消选择，按住shift只能取消选择
    void UpdateInputForSelection()
    {
        // A press over UI is ignored, so clicks on buttons and dropdowns do not start a selection
        // drag.
        if (Input.GetMouseButtonDown(0) && !H.IsPointerOverUIObject())//鼠标不在ui上
        {
            mMouseDown = true;
            mMouseDownPos = Input.mousePosition;
            mMouseTouchedBalls.Clear();
        }
        else if (Input.GetMouseButtonUp(0) && mMouseDown)
        {
            mMouseDown = false;
        }
        else if (mMouseDown)
        {
            // The press frame and the release frame take the earlier branches, so hits are only
            // tested on the frames in between; the ray reaches 100 units.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo, 100))
            {
                Ball ball = hitInfo.collider.gameObject.GetComponent<Ball>();
                if (ball == null) return;

                if (!mMouseTouchedBalls.Contains(ball))
                {
                    // Without Shift a touched ball is always selected, and with Shift it is always
                    // deselected; its earlier state does not matter.
                    if (Input.GetButton("Shift"))
                    {
                        ball.mSelected = false;
                    }else
                    {
                        ball.mSelected = true;
                    }                    
                    mMouseTouchedBalls.Add(ball);
                }
            }
        }
    }
    #endregion

    #region 创建单个
    void UpdateInputForSingleCreation()
    {
        // The held ball tracks the cursor at z -0.1 on every frame until a click ends the
        // placement.
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        pos.z = -0.1f;
        mHoldingNewBall.transform.position = pos;
        if (Input.GetMouseButtonDown(0))
        { 
            Vector3 worldpos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            string ballid= mMap.GetBallIDByPosition(worldpos);
            // An empty id means the click missed every map slot, and an existing ball blocks the
            // slot; in both cases nothing is created and no snapshot is taken.
            if (ballid != string.Empty && mMap.GetBall(ballid) == null)
            {
                SaveSnapshot();//保存快照，用以撤消创建球操作
                // Ball ids have the form "layer_phase_index", e.g. "3_5_0" gives layer 3, phase 5,
                // index 0.
                string[] sp= ballid.Split("_".ToCharArray());
                int layer = int.Parse(sp[0]);
                int phase = int.Parse(sp[1]);
                int index = int.Parse(sp[2]);
                // The new ball takes its type and colour from the held ball, which were set from
                // the dropdowns when it was picked up.
                EBallType balltype = mHoldingNewBall.GetComponent<Ball>().mBallType;
                EColorType colortype = mHoldingNewBall.GetComponent<Ball>().mColorType;
                mMap.CreateANewBall(balltype, colortype, layer, phase , index);
            }
            // The held ball is discarded after any left click, placed or not, and the map is
            // marked dirty either way.
            GameObject.Destroy(mHoldingNewBall);
            mHoldingNewBall = null;
            mDirty = true;
        }
        // Releasing the right button cancels the placement without marking the map dirty.
        if (Input.GetMouseButtonUp(1))
        {
            GameObject.Destroy(mHoldingNewBall);
            mHoldingNewBall = null;
        }
    }
    #endregion

    #region 按钮命令
    void UpdateForShortcutKey()
    {
        if (mHoldingNewBall != null)
        {
            return;
        }

        // Shortcuts are ignored while the EditorInput dialog is visible, so typing into it does
        // not trigger commands.
        if(EditorInput.IsVisible())
        {
            return;
        }

        // The chain is else-if, so at most one command runs per frame, taken in the order listed.
        if (Input.GetButtonUp("Add"))
        {
            OnCreateOneBtn();
        }
        else if (Input.GetButtonUp("Delete"))
        {
            OnDeleteBalls();
        }
        else if (Input.GetButtonUp("Undo"))
        {
            RestoreSnapshot();
        }
        else if (Input.GetButtonUp("ChangeColor"))
        {
            OnChangeColorBtn();
        }
        else if (Input.GetButtonUp("AddLayer"))
        {
            OnCreateBallLayerBtn();
        }
        else if (Input.GetButtonUp("Save"))
        {
            OnSaveMapBtn();
        }
        else if (Input.GetButtonUp("Open"))
        {
            OnLoadMapBtn();
        }
        else if (Input.GetButtonUp("InputCmd"))
        {
            InputCmd();
        }
        else if(Input.GetKeyUp(KeyCode.Escape))
        {
            OnSelectNoneBtn();
        }
    }
    #endregion

    #endregion


    #region 创建地图
    void CreateEmptyMap(string mapName)
    {
        // GameObject.Find only sees active objects named GameMap. Destroy takes effect at the end
        // of the frame, so the old object still exists while the new one is built.
        GameObject mapgo = GameObject.Find("GameMap");
        if (mapgo != null)
            GameObject.Destroy(mapgo);

        GameObject newMapGo = new GameObject("GameMap");
        newMapGo.transform.position = Vector3.zero;
        mMap = newMapGo.AddComponent<GameMap>();
        mMap.InitEmptyMap(mapName, Vector3.zero);

        // This reads mCurLevelData, which both dialogs set before calling here.
        UpdateColorCount();

        mDirty = true;
        // Old snapshots belong to the previous map, so the undo history is cleared.
        mSnapshotList.Clear();
    }

    public void OnCreateMapBtn()
    {
        // The name is both the level id and the file name. It must parse as a ushort ("12" passes,
        // while "L12" or "70000" fails), must have an entry in the level data, and must not
        // already have a file.
        EditorInput.Show("输入关卡名称：", (string mapName) =>
        {
            if (mapName == string.Empty)
            {
                Debug.LogError("Name can't be null");
                return;
            }

            if (!ushort.TryParse(mapName, out mCurLevelID))
            {
                Debug.LogError("Map name must be equal with map id. Number only");
                return;
            }

            if (!StaticData.StaticDataMgr.mInstance.mLevelDataMap.ContainsKey(mCurLevelID))
            {
                Debug.LogError("No map id of " + mapName + " in Level.Xml. Add to Level.Xml first");
                return;
            }
            mCurLevelData = StaticData.StaticDataMgr.mInstance.mLevelDataMap[mCurLevelID];

            string path = "Assets/Resources/Map/" + mapName + ".bytes";
            if (System.IO.File.Exists(path))
            {
                Debug.LogError("Name already exists");
                return;
            }
            CreateEmptyMap(mapName);
            m_CurMapName.text = "当前地图:" + mapName;

            UpdateColorCount();
        }, null);
    }

    public void OnSaveMapBtn()
    {
        if (mMap == null)
            return;
        // The flag is cleared before SaveMap runs, and no snapshot is taken because saving does
        // not change the map.
        mDirty = false;
        mMap.SaveMap();
    }

    /// <summary>
    /// Uses the same checks as creating, except the file must already exist. The current map is
    /// torn down, a fresh empty one is made, and the file is loaded into it.
    /// </summary>
    public void OnLoadMapBtn()
    {
        EditorInput.Show("输入关卡名称：", (string mapName) =>
        {
            if (mapName == string.Empty)
            {
                Debug.LogError("Name can't be null");
                return;
            }

            if (!ushort.TryParse(mapName, out mCurLevelID))
            {
                Debug.LogError("Map name must be equal with map id. Number only");
                return;
            }

            if (!StaticData.StaticDataMgr.mInstance.mLevelDataMap.ContainsKey(mCurLevelID))
            {
                Debug.LogError("No map id of " + mapName + " in Level.Xml. Add to Level.Xml first");
                return;
            }

            string path = "Assets/Resources/Map/" + mapName + ".bytes";
            if (!System.IO.File.Exists(path))
            {
                Debug.LogError("File Not exist:Resources/Map/" + mapName + ".bytes");
                return;
            }

            mCurLevelData = StaticData.StaticDataMgr.mInstance.mLevelDataMap[mCurLevelID];

            if (mMap != null)
            {
                // DestroyMap runs on the map before its GameObject is destroyed and the field is
                // nulled.
                mMap.DestroyMap();
                GameObject.Destroy(mMap.gameObject);
                mMap = null;
            }


            CreateEmptyMap(mapName);

            mMap.LoadMap(mapName);

            m_CurMapName.text = "当前地图:" + mapName;
            UpdateColorCount();
            // Cleared last because CreateEmptyMap sets the flag; a freshly loaded map has no
            // unsaved changes.
            mDirty = false;
        }, null);

        
    }
    #endregion


    #region 按钮回调
    public void OnCreateBallLayerBtn()
    {
        if (mMap == null)
        {
            return;
        }

        // Each edit stores the map state before changing it, so Undo returns to exactly this
        // point.
        SaveSnapshot();

        mDirty = true;
        EBallType balltype = (EBallType)m_BallTypeDropdown.value;
        EColorType colortype = (EColorType)m_ColorTypeDropdown.value;
        mMap.CreateANewLayerBalls(balltype, colortype);
        UpdateColorCount();
    }
    public void OnDeleteBalls()
    {
        if (mMap == null)
        {
            return;
        }

        SaveSnapshot();
        mDirty = true;
        // Selected balls are gathered first and deleted afterwards, so DeleteBall runs only after
        // enumeration of mBallDic has ended. A snapshot is saved even when nothing is selected.
        List<Ball> toremoveballs = new List<Ball>();
        foreach (var kv in mMap.mBallDic)
        {
            if (kv.Value.mSelected)
            {
                toremoveballs.Add(kv.Value);
            }
        }
        foreach (var ball in toremoveballs)
        {
            mMap.DeleteBall(ball, false);
        }
        UpdateColorCount();
    }

    public void OnChangeColorBtn()
    {
        if (mMap == null)
        {
            return;
        }

        SaveSnapshot();
        mDirty = true;
        // Both the ball type and the colour from the dropdowns are applied to every selected ball.
        EBallType balltype = (EBallType)m_BallTypeDropdown.value;
        EColorType colortype = (EColorType)m_ColorTypeDropdown.value;
        foreach (var kv in mMap.mBallDic)
        {
            if (kv.Value.mSelected)
            {
                kv.Value.SetBallType(balltype, colortype);
            }
        }
        UpdateColorCount();
    }

    /// <summary>
    /// Selection changes are not edits: they save no snapshot and leave the dirty flag alone.
    /// </summary>
    public void OnSelectAllBtn()
    {
        if (mMap == null)
        {
            return;
        }

        foreach (var kv in mMap.mBallDic)
        {
            kv.Value.mSelected = true;
        }
    }
    public void OnSelectNoneBtn()
    {
        if (mMap == null)
        {
            return;
        }

        foreach (var kv in mMap.mBallDic)
        {
            kv.Value.mSelected = false;
        }
    }



    public void OnCreateOneBtn()
    {
        // A ball can only be placed on an open map.
        if (mHoldingNewBall != null || mMap == null)
        {
            return;
        }

        // The held ball is a new instance of the Ball prefab from Resources, typed from the
        // current dropdowns.
        Object ball_res = Resources.Load("BallPrefabs/Ball");
        mHoldingNewBall = (GameObject)Instantiate(ball_res);
        mHoldingNewBall.name = "HoldingBall";
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        pos.z = -0.1f;
        mHoldingNewBall.transform.position = pos;
        EBallType balltype = (EBallType)m_BallTypeDropdown.value;
        EColorType colortype = (EColorType)m_ColorTypeDropdown.value;
        Ball ball = mHoldingNewBall.GetComponent<Ball>();
        ball.SetBallType(balltype, colortype);
        UpdateColorCount();
    }
    #endregion

    #region
    void UpdateColorCount()
    {
        // The count is shown in red when the map uses more colours than the level data allows; for
        // example, 6 against a table value of 5 is red, while 5 against 5 stays plain. Needs both
        // mMap and mCurLevelData.
        int count= mMap.GetBallsColorCount();
        int leveldata_count = mCurLevelData.mBallColorCount;
        if(count > leveldata_count)
        {
            m_CurColorCount.text = "当前颜色数量:<color=red> " + count.ToString() + "</color>  数据表填写颜色数量：" + leveldata_count.ToString();
        }else
        {
            m_CurColorCount.text = "当前颜色数量: " + count.ToString() + "  数据表填写颜色数量：" + leveldata_count.ToString();
        }
    }
    #endregion
    #region 快照
    void SaveSnapshot()
    {
        if (mMap != null)
        {
            mSnapshotList.Add(mMap.CreateSnapshot());
            // Once a 21st snapshot is added the oldest is dropped, so Undo reaches back at most 20
            // edits.
            while (mSnapshotList.Count > 20)
            {
                mSnapshotList.RemoveAt(0);
            }
        }
    }
    void RestoreSnapshot()
    {
        if (mMap != null && mSnapshotList.Count > 0)
        {
            // Undo restores the newest snapshot and removes it, so repeated Undo steps back one
            // edit at a time; the restore itself saves no snapshot, so there is no redo.
            MapSnapshot snapshot = mSnapshotList[mSnapshotList.Count - 1];
            mMap.RestoreFromSnapshot(snapshot);
            mSnapshotList.Remove(snapshot);
            mDirty = true;
            UpdateColorCount();
        }
    }
    #endregion

    #region
    void InputCmd()
    {
        // Commands are lowercased and matched against the full word or its first letters, top to
        // bottom, with the first match winning; for example, "Purp" becomes "purp" and selects a
        // purple colour ball. Stone, bomb and ice change only the ball type and keep the current
        // colour.
        EditorInput.Show("输入快捷命令：\n stone|bomb|ice \n rand|red|green|yellow|purple|blue|deepblue|brown|orange|pink|white|change|split|ib", (string cmd) =>
        {
            cmd = cmd.ToLower();
            if (cmd == "stone" || cmd.StartsWith("st"))
            {
                m_BallTypeDropdown.value = (int)EBallType.Stone;
            }
            else if (cmd == "bomb" || cmd.StartsWith("bo"))
            {
                m_BallTypeDropdown.value = (int)EBallType.Bomb;
            }
            else if (cmd == "ice" || cmd.StartsWith("ic"))
            {
                m_BallTypeDropdown.value = (int)EBallType.Ice;
            }
            else if (cmd == "rand" || cmd.StartsWith("ra"))
            {
                m_BallTypeDropdown.value = (int)EBallType.Color;
                m_ColorTypeDropdown.value = (int)EColorType.Rand;
            }
            else if (cmd == "red" || cmd.StartsWith("re"))
            {
                m_BallTypeDropdown.value = (int)EBallType.Color;
                m_ColorTypeDropdown.value = (int)EColorType.Red;
            }
            else if (cmd == "green" || cmd.StartsWith("gr"))
            {
                m_BallTypeDropdown.value = (int)EBallType.Color;
                m_ColorTypeDropdown.value = (int)EColorType.Green;
            }
            else if (cmd == "yellow" || cmd.StartsWith("ye"))
            {
                m_BallTypeDropdown.value = (int)EBallType.Color;
                m_ColorTypeDropdown.value = (int)EColorType.Yellow;
            }
            else if (cmd == "purple" || cmd.StartsWith("pu"))
            {
                m_BallTypeDropdown.value = (int)EBallType.Color;
                m_ColorTypeDropdown.value = (int)EColorType.Purple;
            }
            else if (cmd == "blue" || cmd.StartsWith("bl"))
            {
                m_BallTypeDropdown.value = (int)EBallType.Color;
                m_ColorTypeDropdown.value = (int)EColorType.Blue;
            }
            else if (cmd == "deepblue" || cmd.StartsWith("de") || cmd == "db")
            {
                // Besides the word and its prefix, "db" on its own also selects deep blue.
                m_BallTypeDropdown.value = (int)EBallType.Color;
                m_ColorTypeDropdown.value = (int)EColorType.DeepBlue;
            }
            else if (cmd == "brown" || cmd.StartsWith("br"))
            {
                m_BallTypeDropdown.value = (int)EBallType.Color;
                m_ColorTypeDropdown.value = (int)EColorType.Brown;
            }
            else if (cmd == "orange" || cmd.StartsWith("or"))
            {
                m_BallTypeDropdown.value = (int)EBallType.Color;
                m_ColorTypeDropdown.value = (int)EColorType.Orange;
            }
            else if (cmd == "pink" || cmd.StartsWith("pi"))
            {
                m_BallTypeDropdown.value = (int)EBallType.Color;
                m_ColorTypeDropdown.value = (int)EColorType.Pink;
            }
            else if (cmd == "white" || cmd.StartsWith("wh"))
            {
                m_BallTypeDropdown.value = (int)EBallType.Color;
                m_ColorTypeDropdown.value = (int)EColorType.White;
            }
            else if (cmd == "change" || cmd.StartsWith("ch"))
            {
                m_BallTypeDropdown.value = (int)EBallType.Changing;
                m_ColorTypeDropdown.value = (int)EColorType.Rand;
            }
            else if (cmd == "split" || cmd.StartsWith("sp"))
            {
                m_BallTypeDropdown.value = (int)EBallType.Spliting;
                m_ColorTypeDropdown.value = (int)EColorType.Rand;
            }
            else if (cmd == "ib" || cmd.StartsWith("icyb"))
            {
                m_BallTypeDropdown.value = (int)EBallType.IcyBomb;
                m_ColorTypeDropdown.value = (int)EColorType.Rand;
            }
            else
            {
                // Unmatched text, including an empty command, leaves both dropdowns unchanged.
                Debug.Log("Undefined command");
            }
        }, null);
    }
    #endregion
}
