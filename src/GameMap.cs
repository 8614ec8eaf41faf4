/*
 * Builds and runs a map of balls arranged in hexagonal rings around a BallCenter. LoadMap reads a
 * JSON file. InitEmptyMap makes the centre and ice background and measures the ball diameter and
 * the nearest wall distance. CreateANewBall parents each ball to the centre and registers it in
 * mBallDic under a "layer_phase_index" key; each ring has six phases, and layer L holds indices 0
 * to L+1 per phase, with index 0 as the corner. Neighbour lookup, connectivity, counting, turn
 * effects and snapshots all read and change mBallDic, and InitEmptyMap must run before balls are
 * created or the map is saved.
 */
using UnityEngine;
using System.Collections;

using System.IO;
using System.Collections.Generic;
using LitJson;
using UnityEngine.SceneManagement;

using StaticData;
using StaticData.Data;

public class GameMap : MonoBehaviour {
	/// <summary>
	/// Parent of every ball and of the ice background; null until InitEmptyMap runs and again after
	/// DestroyMap.
	/// </summary>
	BallCenter mCenter;
	GameObject iceBg;
	/// <summary>
	/// Every live ball keyed by BallID(layer, phase, index); all queries, counts and deletions go
	/// through this registry.
	/// </summary>
	public Dictionary<string, Ball> mBallDic = new Dictionary<string, Ball>();
	
	string mMapName = string.Empty;
	/// <summary>
	/// Set for each map in InitEmptyMap; it is the threshold for collision alerts and spin losses.
	/// </summary>
	float mMinCenterWallDistance = 10000;
	bool mIsInEditorMode = false;
	/// <summary>
	/// Static, so BallDiameter is shared by every map; it starts at 10 and each InitEmptyMap
	/// overwrites it with the measured world width of the Rand ball sprite.
	/// </summary>
	static float mBallDiameter = 10f;
	
	public static float BallDiameter
	{
		get
		{
			return GameMap.mBallDiameter;
		}
	}
	
	/// <summary>
	/// Colour pool used to resolve Rand colours and to recolour Changing and Spliting balls;
	/// LoadMap rebuilds it without duplicates, and map balls never add Rand to it.
	/// </summary>
	List<EColorType> mRandColorList = new List<EColorType>();
	// Use this for initialization
	void Awake () {
		// Editor scenes keep Rand colours as placed and read map files straight from the Assets
		// folder.
		if (SceneManager.GetActiveScene().name.Contains("Editor") == true)
		{
			mIsInEditorMode = true;
		}
    }

	void Start () {
		// Ball positions are computed in the centre's local frame, and InitEmptyMap sets the
		// centre's world position, so the map object itself stays at the origin.
		transform.position = Vector3.zero;
    }
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Replaces any existing centre, then sets the ball diameter and the wall clearance. pos is a
	/// world position. The top wall comes from the first object tagged Wall whose name contains
	/// "top", otherwise from the top screen edge above the centre; the side walls are always the
	/// left and right screen edges at the centre's height.
	/// </summary>
	public void InitEmptyMap(string mapName, Vector3 pos)
	{
		if(mCenter != null)
		{
			DestroyMap();
		}
		
		// A throwaway SpriteRenderer far from view gives the sprite's world width at 100 pixels
		// per unit; for example, a 50-pixel-wide texture yields a diameter of 0.5.
		Texture2D t = Resources.Load("Balls/"+EColorType.Rand) as Texture2D;
        Sprite sp = Sprite.Create(t, new Rect(0,0,t.width, t.height), new Vector2(.5f,.5f), 100);
		GameObject ball = new GameObject("tmpBallForSize");
		ball.transform.position = new Vector3(1000,10000,0);
		SpriteRenderer ren = ball.AddComponent<SpriteRenderer>();
		ren.sprite = sp;
		mBallDiameter = ren.bounds.max.x - ren.bounds.min.x;
		Destroy(ball);
		
		mMapName = mapName;
		
		GameObject t_CenterPrefab = Resources.Load("BallPrefabs/Center") as GameObject;
		GameObject centerObject = Instantiate(t_CenterPrefab);
		centerObject.name = "BallCenter";
		centerObject.transform.parent = gameObject.transform;
		centerObject.transform.position = pos;
		// The centre is scaled by UIAdapter.ScaleRatio while balls use centre-local units, so
		// later world distances multiply by the centre's localScale.x.
		centerObject.transform.localScale *= UIAdapter.ScaleRatio;
		mCenter = centerObject.GetComponent<BallCenter>();
		
		GameObject t_bgPrefab = Resources.Load("BallPrefabs/Ice Background") as GameObject;
		iceBg = Instantiate(t_bgPrefab);
		// As a child of the centre it moves with the centre and is destroyed with it in
		// DestroyMap; its z is forced to 1 rather than pos.z.
		iceBg.transform.parent = centerObject.transform;
		iceBg.transform.position = new Vector3(pos.x, pos.y, 1);
		iceBg.transform.localScale *= UIAdapter.ScaleRatio;
		
		
		GameObject[] walls = GameObject.FindGameObjectsWithTag("Wall");
		GameObject wall = null;
		foreach(GameObject wallobj in walls)
		{
			if(wallobj.name.ToLower().Contains("top"))
			{
				wall = wallobj;
				break;
			}
		}
		
		Vector3 centerPos = mCenter.transform.position;
		Vector3 centerScreenPos = Camera.main.WorldToScreenPoint( centerPos );
		
		// Fallback top-wall point: the top edge of the screen straight above the centre, at the
		// centre's depth.
		Vector3 wallPos = Camera.main.ScreenToWorldPoint(new Vector3( centerScreenPos.x, Screen.height, centerPos.z ));
		
		if(wall != null)
		{
			wallPos = wall.transform.position;	
		}
		// Every wall point is flattened to the centre's z so only the in-plane distance counts;
		// for example, top 4, left 3 and right 3 give a clearance of 3.
		wallPos.z = centerPos.z;
		Vector3 leftWallPos = Camera.main.ScreenToWorldPoint(new Vector3(0, centerScreenPos.y, centerPos.z));
		leftWallPos.z = centerPos.z;
		
		Vector3 rightWallPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, centerScreenPos.y, centerPos.z));
		rightWallPos.z = centerPos.z;
		
		// The smallest of this map's top, left and right distances is kept; a ball reaching this
		// radius would touch a wall.
		mMinCenterWallDistance = (wallPos - centerPos).magnitude;
		mMinCenterWallDistance = Mathf.Min(mMinCenterWallDistance, (leftWallPos - centerPos).magnitude);
		mMinCenterWallDistance = Mathf.Min(mMinCenterWallDistance, (rightWallPos - centerPos).magnitude);
	}
	
	/// <summary>
	/// Destroying the centre also destroys every ball and the ice background, since they are its
	/// children; clearing mBallDic drops the stale references. mRandColorList and mBallDiameter are
	/// left as they are.
	/// </summary>
	public void DestroyMap()
	{
		if(mCenter != null)
		{
			Destroy( mCenter.gameObject );	
		}
		
		mCenter = null;
		
		mBallDic.Clear();
	}
	
	/// <summary>
	/// mapName must parse as a ushort because it doubles as the level number. The file holds
	/// Center.Position as three numbers and BallList as objects with BallType, ColorType, Layer,
	/// Phase and Index. A missing or empty file ends the load right after the old map is destroyed.
	/// </summary>
	public void LoadMap(string mapName)
	{
		DestroyMap();
		mMapName = mapName;
		
		string content = string.Empty;
		
		if (mIsInEditorMode == true)
		{
			string path = "Assets/Resources/Map/" + mapName + ".bytes";
			if(File.Exists(path) == false)
			{
				Debug.LogError("File Not exist:Resources/Map/" + mapName);
				return;
			}
			
			FileStream fileStream = new FileStream("Assets/Resources/Map/" + mMapName + ".bytes", FileMode.Open);
			StreamReader sr = new StreamReader(fileStream);
			
			content = sr.ReadToEnd();
			
			sr.Close();
		}
		else
		{
			// Outside the editor the map text comes from H.GetResource; a null result leaves
			// content empty, which ends the load below.
			TextAsset t_resource = H.GetResource(mMapName,"Map") as TextAsset;
			if (t_resource != null)
			{
				content = t_resource.text;
			}
		}
		
		if(content ==  string.Empty)
		{
			Debug.LogError("Map file not found:Map\\" + mMapName);
			return;
		}
		
		JsonData data =JsonMapper.ToObject(content);
		JsonData centerData = data["Center"];
		Vector3 v3Pos = Vector3.zero;
		JsonData posData = centerData["Position"];
		// Each coordinate is unboxed as a double, which matches how SaveMap writes the position.
		posData.SetJsonType(JsonType.Array); 
		v3Pos.x = (float)(double)(posData[0]);
		v3Pos.y = (float)(double)(posData[1]);
		v3Pos.z = (float)(double)(posData[2]);
	
		// The centre has to exist before any ball is created, so it is built before the ball list
		// is read.
		InitEmptyMap(mapName, v3Pos);
		
		List<BallSignificantData> resultList = new List<BallSignificantData>();
		mRandColorList.Clear();
		JsonData ballListData = data["BallList"];
		for( int i = 0; i < ballListData.Count; i++ )
		{
			JsonData ballData = ballListData[i];
			BallSignificantData t_Data = new BallSignificantData();
			t_Data.mBallType = (EBallType)(int)ballData["BallType"];
			t_Data.mColorType = (EColorType)(int)ballData["ColorType"];
			t_Data.mLayer = (int)ballData["Layer"];
			t_Data.mPhase = (int)ballData["Phase"];
			t_Data.mIndex = (int)ballData["Index"];
			resultList.Add(t_Data);
			
			// Rand is a placeholder for a random colour, so it never enters the colour pool.
			if(t_Data.mColorType != EColorType.Rand)
			{
				if(mRandColorList.Contains(t_Data.mColorType) == false)
				{
					mRandColorList.Add(t_Data.mColorType);
				}
			}
		}
		
		
		///
		/// figure out color
		/// for editor map , has no Level data , the color list must be added to there by hand
		/// 
		ushort levelNum = ushort.Parse(mapName);
		
		
		// Without level data the pool gets Red and loading stops here, so such a map ends up with
		// a centre but no balls.
		if(StaticDataMgr.mInstance.mLevelDataMap.ContainsKey(levelNum)==false)
		{
			mRandColorList.Add(EColorType.Red);
			Debug.LogError("Can't find LevelData with map name:"+mapName);
			return;
		}
		
		LevelData levelData = StaticDataMgr.mInstance.mLevelDataMap[levelNum];
		
		// Pads the pool up to mBallColorCount with colour values from 1 upward that are not yet in
		// it. For example, a map using colours 3 and 5 with a count of 4 adds 1 and then 2, giving
		// 3, 5, 1, 2.
		if(mRandColorList.Count < levelData.mBallColorCount)
		{
			for(int i = 1; i < (int)EColorType.Max; i++)
			{
				EColorType colorType = (EColorType)i;
				if(mRandColorList.Contains(colorType) == false)
				{
					mRandColorList.Add(colorType);
				}
				if(mRandColorList.Count >= levelData.mBallColorCount)
				{
					break;
				}
			}
		}
		
		// Balls are created only after the colour pool is final, because Rand colours draw from
		// it.
		foreach(BallSignificantData ballData in resultList)
		{
			CreateANewBall(ballData.mBallType, ballData.mColorType, ballData.mLayer, ballData.mPhase, ballData.mIndex);
		}
		
		Debug.Log("Map Loaded:" + mapName);
	}
	
	/// <summary>
	/// Saves the map.
	/// </summary>
	public void SaveMap()
	{
		// Writes the format LoadMap reads to Assets/Resources/Map/<name>.bytes and overwrites any
		// existing file; this needs a centre from InitEmptyMap. Balls are written in mBallDic
		// enumeration order.
		JsonData rootData = new JsonData();
		
		//build center data
		JsonData centerData = new JsonData();
		rootData["Center"] = centerData;	
		
		JsonData centerPos = new JsonData();
		centerData["Position"] = centerPos;
		centerPos.SetJsonType(JsonType.Array);
		
		// Saves the ball centre's position, which LoadMap reads back.
		centerPos.Add((double)(mCenter.transform.position.x));
		centerPos.Add((double)(mCenter.transform.position.y));
		centerPos.Add((double)(mCenter.transform.position.z));
		
		//build balllist data
		JsonData ballListData = new JsonData();
		rootData["BallList"] = ballListData;
		
		ballListData.SetJsonType(JsonType.Array); 
		
		foreach(KeyValuePair<string, Ball>pair in mBallDic)
		{
			JsonData data = new JsonData();
			data["BallType"] = (int)pair.Value.mBallType;
			data["ColorType"] = (int)pair.Value.mColorType;
			data["Layer"] = pair.Value.mLayer;
			data["Phase"] = pair.Value.mPhase;
			data["Index"] = pair.Value.mIndex;
			ballListData.Add(data);
		}
		
		string jsonStr = rootData.ToJson();
		FileStream fileStream = new FileStream("Assets/Resources/Map/" + mMapName + ".bytes", FileMode.Create);
		StreamWriter sw = new StreamWriter(fileStream);
		sw.Write(jsonStr);
		sw.Close();
		
		Debug.Log("Map Saved");
	}
	
	/// <summary>
	/// Adds one new ring of balls outside the existing ones. First, in each phase, a ball goes into
	/// the lowest layer whose corner slot is free. Then a free slot (i, j, k) with k at least 1 is
	/// filled either at layer 0, or when both inner supports were already present before this call:
	/// (i-1, j, k-1), plus (i-1, j+1, 0) when k is i+1, otherwise (i-1, j, k). Layers 0 to 19 are
	/// scanned.
	/// </summary>
	public void CreateANewLayerBalls(EBallType ballType, EColorType colorType)
	{
		List<string> resultList = new List<string>();
		for(int i = 0; i < 6; i++)
		{
			int j = 0;
			// For example, with the phase-i corners at layers 0 and 1 taken, j ends at 2 and the
			// ball goes there.
			for(j = 0; mBallDic.ContainsKey(BallID(j, i, 0)) == true; j++){}
			CreateANewBall(ballType, colorType,  j, i, 0);
			resultList.Add(BallID(j, i, 0));
		}
		
		for(int i = 0; i < 20; i++)
		{
			for(int j = 0; j < 6; j++)
			{	
				for(int k = 1; k < i+2; k++)
				{
					string strID = BallID(i,j,k);
					if(mBallDic.ContainsKey(strID) == true)
					{
						continue;
					}
					// Layer 0 has no inner layer, so any free slot there is filled.
					if(i == 0)
					{
						if(mBallDic.ContainsKey(strID) == false)
						{
							CreateANewBall(ballType, colorType, i, j, k);
							resultList.Add(strID);
						}
					}
					else
					{
						string t_asNeibourKey = BallID(i - 1 , j , k - 1);
						if(mBallDic.ContainsKey(t_asNeibourKey) == false)
						{
							continue;
						}
						if(resultList.Contains(t_asNeibourKey) == true)
						{
							continue;
						}
						string t_asNeibourKey2 = BallID(i - 1, (k == i + 1)?(j == 5 ? 0:(j + 1)):j, (k == i + 1)?0 : k);
						if(mBallDic.ContainsKey(t_asNeibourKey2) == false)
						{
							continue;
						}
						if(resultList.Contains(t_asNeibourKey2) == true)
						{
							continue;
						}
					
						CreateANewBall(ballType, colorType, i, j, k);
						resultList.Add(strID);
					}			
				}
			}
		}
	}
	
	/// <summary>
	/// For example, (2, 5, 1) gives "2_5_1"; ParseBallID reverses this.
	/// </summary>
	public static string BallID(int layer, int phase, int index)
	{
		return (layer + "_" + phase + "_" + index);
	}
	
	/// <summary>
	/// Any failure, such as fewer than three parts or a non-numeric part, is logged and sets all
	/// three outputs to -1.
	/// </summary>
	public static void ParseBallID(string ballID, out int layer, out int phase, out int index)
	{
		try
		{
			string[] strs = ballID.Split("_".ToCharArray());
			layer = int.Parse(strs[0]);
			phase = int.Parse(strs[1]);
			index = int.Parse(strs[2]);
		}
		catch(System.Exception e)
		{
			Debug.LogError(e.ToString());
			layer = -1;
			phase = -1;
			index = -1;
		}
	}
	

	/// <summary>
	/// Returns null for an occupied slot. In play mode a Rand colour is replaced from
	/// mRandColorList, which must then hold at least one colour.
	/// </summary>
	public Ball CreateANewBall(EBallType ballType, EColorType colorType, int layer, int phase, int index)
	{
		
		string t_Key = BallID(layer,phase,index);
		if(mBallDic.ContainsKey(t_Key))
		{
			Debug.LogWarning("Ball already exists:" + t_Key);
			return null;
		}
		
		if((mIsInEditorMode == false)&&(colorType == EColorType.Rand))
		{
			//not in editor , color should be rand
			int randIndex = Random.Range(0, mRandColorList.Count);
			colorType = mRandColorList[randIndex];
		}
		
		// The ball is placed under mCenter at unit local scale, so it scales and rotates with the
		// centre; mCenter must already exist.
		Object t_BallPrefab = Resources.Load("BallPrefabs/Ball");
		GameObject t_BallObject = (GameObject)Instantiate(t_BallPrefab);
		t_BallObject.transform.parent = mCenter.transform;
		t_BallObject.name = "Ball_" + t_Key;
		t_BallObject.transform.localScale = Vector3.one;
		t_BallObject.transform.localPosition = GetBallLocalPosition(layer, phase, index) ;
		
		Ball t_Ball = t_BallObject.GetComponent<Ball>();
		t_Ball.Init(ballType, colorType , layer , phase, index);

		mBallDic.Add( t_Key, t_Ball);

		// The world distance plus the scaled radius marks the ball's outer edge; reaching the
		// clearance flags the ball and fires BallWillCollide. For example, a diameter of 0.5 and a
		// centre scale of 2 give a radius of 0.5, so a ball 2.6 away with a clearance of 3 gives
		// 3.1, which raises the alert.
		float distance = (t_BallObject.transform.position - mCenter.transform.position).magnitude;
		float radius = GameMap.mBallDiameter * mCenter.transform.localScale.x * 0.5f;
		if ((distance + radius) >= mMinCenterWallDistance)
		{
			t_Ball.ShowCollisionAlert(true);
			EventMgr.FireEvent("BallWillCollide", t_Ball);
		}
		else
		{
			t_Ball.ShowCollisionAlert(false);
		}
		
		return t_Ball;
	}
	
	/// <summary>
	/// Index 0 is a corner at a radius of layer+2 diameters, starting straight up and turned 60°
	/// clockwise per phase. Other indices lie on the straight edge toward the next phase's corner,
	/// index/(layer+2) of the way along. For example, with layer 0 and diameter 1, the phase 0
	/// corner is (0, 2) and the phase 1 corner is (1.732, 1), so index 1 sits at about (0.866,
	/// 1.5).
	/// </summary>
	public Vector3 GetBallLocalPosition(int layer, int phase, int index)
	{
		Vector3 result = Vector3.zero;
		if(index == 0)
		{
			result.y = (layer+2)*GameMap.mBallDiameter;
			result = Quaternion.Euler(0, 0, phase * -60.0f) * result;
		}
		else
		{
			Vector3 neibourPosition = GetBallLocalPosition(layer, phase, 0);
			Vector3 neibourPosition2 = GetBallLocalPosition(layer, (phase == 5 ? 0 : phase + 1), 0);
			Vector3 offset = (neibourPosition2 - neibourPosition)*(index/(float)(layer+2));
			result = neibourPosition + offset;
		}
		
		return result;
	}
	
	/// <summary>
	/// Undoes the centre's z rotation, then returns the first slot, in layer, phase and index order
	/// over layers 0 to 19, whose square of half-width delta contains the point. Points closer than
	/// 1.5·cos30° diameters (about 1.3) times the centre scale return empty, and so do points that
	/// match no slot.
	/// </summary>
	public string GetBallIDByPosition(Vector3 position)
	{
		position.z = mCenter.transform.position.z;
		Vector3 center2Position = (position - mCenter.transform.position);
		
		Quaternion centerRotation2Global = Quaternion.Euler(0, 0, -mCenter.transform.localRotation.eulerAngles.z);
		position = (centerRotation2Global*center2Position + mCenter.transform.position); 
			
		float distance = (position - mCenter.transform.position).magnitude;
		float t_MaxR  = GameMap.mBallDiameter*Mathf.Cos(30 * Mathf.Deg2Rad) * 1.5f;  //the position out of sight
		if(distance < t_MaxR * mCenter.transform.localScale.x)
		{
			return string.Empty;
		}

		float delta = mBallDiameter *0.5f * mCenter.transform.localScale.x;
		for(int i = 0; i < 20; i++)
		{
			for(int j = 0; j < 6; j++)
			{
				for(int k = 0; k < (i+2); k++)
				{
					Vector3 ballPosition = GetBallLocalPosition(i,j,k);
					ballPosition = mCenter.transform.position + ballPosition*mCenter.transform.localScale.x;
					ballPosition.z = mCenter.transform.position.z;
					if(position.x > ballPosition.x - delta && position.x <= ballPosition.x + delta 
						&& position.y >= ballPosition.y - delta && position.y < ballPosition.y + delta)
					{
						return BallID(i, j, k);
					}
				}
			}
		}
		
		return string.Empty;
	}
	
	public Ball GetBall(string ballID)
	{
		if(mBallDic.ContainsKey(ballID))
		{
			return mBallDic[ballID];
		}
		
		return null;
	}
	
	public Ball GetBall(int layer, int phase, int index)
	{
		return GetBall(BallID(layer,phase,index));
	}
	
	public int GetBallCount()
	{
		return mBallDic.Count;
	}
	
	
	
	public int GetComboableBallCount()
	{
		int result = 0;
		foreach(KeyValuePair<string, Ball> kvp in mBallDic)
		{
			Ball ball = kvp.Value;
			if(ball.mBallType == EBallType.Bomb)
				continue;
			if(ball.mBallType == EBallType.Stone)
				continue;
			
			++result;
		}
		return result;
	}
	
	/// <summary>
	/// The colour argument is checked only for the Color type; for any other type it is ignored.
	/// </summary>
	public int GetTypedBallCount(EBallType type, EColorType color)
	{
		int result = 0;
		foreach(KeyValuePair<string, Ball> kvp in mBallDic)
		{
			if(kvp.Value.mBallType == type)
			{
				if(type == EBallType.Color)
				{
					if(kvp.Value.mColorType == color)
					{
						result++;
					}
				}
				else
				{
					result++;
				}
			}
		}
		return result;
	}

	public bool HasCollisionAlert()
	{
		foreach(KeyValuePair<string, Ball> kvp in mBallDic)
		{
			if(kvp.Value.IsCollisionAlert())
			{
				return true;
			}
		}
		
		return false;
	}
	
	public int GetBallsColorCount()
	{
		return GetBallsColorList().Count;
	}
	
	/// <summary>
	/// Distinct colours in first-seen order, skipping Stone balls and balls still marked Rand.
	/// </summary>
	public List<EColorType> GetBallsColorList()
	{
		List<EColorType> resultList = new List<EColorType>();
		foreach(KeyValuePair<string, Ball> kvp in mBallDic)
		{
			if(kvp.Value.mBallType == EBallType.Stone)
			{
				continue;
			}
			if(kvp.Value.mColorType == EColorType.Rand)
			{
				continue;
			}
			if(resultList.Contains(kvp.Value.mColorType) == false)
			{
				resultList.Add(kvp.Value.mColorType);
			}
		}
		
		return resultList;
	}
	
	public void DeleteBall(Ball ball, bool useAnim = false)
	{
		DeleteBall( BallID(ball.mLayer, ball.mPhase, ball.mIndex),useAnim );
	}
	
	public void DeleteBall(int layer, int phase, int index, bool useAnim = false)
	{
		DeleteBall( BallID(layer, phase, index),useAnim );
	}
	
	/// <summary>
	/// An unknown ID does nothing. The key is removed first, so queries stop seeing the ball at
	/// once, even while an animated ball is still falling. With useAnim the object lives another
	/// 0.3 to 0.7 s, falling under gravity after a push of 100 in a random in-plane direction, with
	/// z and rotation frozen; this needs a Rigidbody on the ball.
	/// </summary>
	public void DeleteBall(string ballID, bool useAnim = false)
	{
		if(mBallDic.ContainsKey(ballID) == false)
		{
			return;
		}
		
		Ball ball = mBallDic[ballID];
		mBallDic.Remove(ballID);
		
		if(useAnim)
		{
			ball.mIsFlyBall = true;
			Destroy(ball.gameObject,Random.Range(0.3f, 0.7f));
			
			Rigidbody rigidbody = ball.gameObject.GetComponent<Rigidbody>();
			rigidbody.useGravity = true;
			rigidbody.isKinematic = false;
		    rigidbody.constraints = RigidbodyConstraints.FreezePositionZ|RigidbodyConstraints.FreezeRotation;
			Vector3 dir = new Vector3(Random.Range(-1f,1f), Random.Range(-1f,1f), 0);
			dir.Normalize();
			rigidbody.AddForce(dir*100);
		}
		else
		{
			Destroy(ball.gameObject);
		}
	}
	
	public void DeleteAllBalls(bool useAnim = false)
	{
		// The keys are copied first because DeleteBall removes entries, which would break a direct
		// enumeration of mBallDic.
		string[] t_Keys = new string[mBallDic.Count];
		mBallDic.Keys.CopyTo(t_Keys, 0);
		foreach(string key in t_Keys)
		{
			DeleteBall(key,useAnim);
		}
	}
	
	public List<string> GetNeibourBalls(string ballID, bool findSlot = false)
	{
		int layer, phase, index;
		ParseBallID(ballID, out layer, out phase, out index);
		if(layer >= 0 && layer >= 0 && index >= 0 )
		{
			return GetNeibourBalls(layer, phase, index, findSlot);
		}
		return new List<string>();
	}
	
	/// <summary>
	/// Returns up to six adjacent slot IDs: two on the same ring, and two on the next ring out plus
	/// two on the ring in, except that a corner has three outer neighbours and one inner. Inner
	/// slots are skipped at layer 0. With findSlot false only occupied slots are returned; with
	/// true every slot is returned, which OnNewTurn uses to find empty space.
	/// </summary>
	public List<string> GetNeibourBalls(int layer, int phase, int index , bool findSlot = false)
	{
		List<string> resultList = new List<string>();
		int a_InnerLayer = layer - 1; //inner left - down
		int a_OuterLayer = layer + 1; //outer left - up
		int a_LeftPhase = phase == 0 ? 5 : phase - 1;
		int a_RightPhase = phase == 5 ? 0 : phase + 1;
		
		int a_LeftIndex = index == 0 ? layer + 1 : index - 1;
		int a_RightIndex = index == (layer + 1) ? 0 : index + 1;
		
		if(index == 0)
		{
			string t_KeyTmp = BallID(layer, a_LeftPhase, layer+1);
			if((mBallDic.ContainsKey(t_KeyTmp) == true)||(findSlot == true))
			{
				resultList.Add(t_KeyTmp);	
			}
			t_KeyTmp = BallID(layer, phase, 1);
			if((mBallDic.ContainsKey(t_KeyTmp) == true)||(findSlot == true))
			{
				resultList.Add(t_KeyTmp);
			}
			t_KeyTmp = BallID(a_OuterLayer, a_LeftPhase, a_OuterLayer+1);
			if((mBallDic.ContainsKey(t_KeyTmp) == true)||(findSlot == true))
			{
				resultList.Add(t_KeyTmp);
			}
			t_KeyTmp = BallID(a_OuterLayer, phase, 1);
			if((mBallDic.ContainsKey(t_KeyTmp) == true)||(findSlot == true))
			{
				resultList.Add(t_KeyTmp);
			}
			t_KeyTmp = BallID(a_OuterLayer, phase, 0);
			if((mBallDic.ContainsKey(t_KeyTmp) == true)||(findSlot == true))
			{
				resultList.Add(t_KeyTmp);
			}
			
			if(layer > 0)
			{
				t_KeyTmp = BallID(a_InnerLayer, phase, 0);
				if((mBallDic.ContainsKey(t_KeyTmp) == true)||(findSlot == true))
				{
					resultList.Add(t_KeyTmp);
				}
			}
		}
		else
		{
			string t_KeyTmp = BallID(layer, phase, a_LeftIndex);
			if((mBallDic.ContainsKey(t_KeyTmp) == true)||(findSlot == true))
			{
				resultList.Add(t_KeyTmp);
			}
		
			// The last index on an edge is followed by the next phase's corner rather than by
			// index+1.
			if(index == (layer + 1))
			{
				t_KeyTmp = BallID(layer, a_RightPhase, 0);
			}
			else
			{
				t_KeyTmp = BallID(layer, phase, a_RightIndex);
			}
			if((mBallDic.ContainsKey(t_KeyTmp) == true)||(findSlot == true))
			{
				resultList.Add(t_KeyTmp);
			}
			
			t_KeyTmp = BallID(a_OuterLayer, phase, index);
			if((mBallDic.ContainsKey(t_KeyTmp) == true)||(findSlot == true))
			{
				resultList.Add(t_KeyTmp);
			}
			t_KeyTmp = BallID(a_OuterLayer, phase, index+1);
			if((mBallDic.ContainsKey(t_KeyTmp) == true)||(findSlot == true))
			{
				resultList.Add(t_KeyTmp);	
			}
			
			if(layer > 0)
			{
				t_KeyTmp = BallID(a_InnerLayer, phase, a_LeftIndex);
				if((mBallDic.ContainsKey(t_KeyTmp) == true)||(findSlot == true))
				{
					resultList.Add(t_KeyTmp);
				}
				
				if(index == (layer + 1))
				{
					t_KeyTmp = BallID(a_InnerLayer, a_RightPhase, 0);
				}
				else
				{
					t_KeyTmp = BallID(a_InnerLayer, phase, index);
				}
				if((mBallDic.ContainsKey(t_KeyTmp) == true)||(findSlot == true))
				{
					resultList.Add(t_KeyTmp);
				}
			}
			
		}
		return resultList;
	}
	
	public GameObject GetIcebg()
	{
		return iceBg;
	}
	
	public BallCenter GetCenter()
	{
		return mCenter;
	}
	
	/// <summary>
	/// Balls that cannot be reached from layer 0: whatever is in mBallDic but not in
	/// GetLinkedBalls.
	/// </summary>
	public List<Ball> GetUnlinkedBalls()
	{
		List<Ball> result = new List<Ball>();
		
		List<Ball> linkedList= GetLinkedBalls();
		
		foreach(KeyValuePair<string, Ball> kvp in mBallDic)
		{
			if(linkedList.Contains(kvp.Value) == false)
			{
				result.Add(kvp.Value);
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Gets the balls connected to the innermost layer through their neighbours.
	/// </summary>
	/// <returns>The linked balls.</returns>
	public List<Ball> GetLinkedBalls()
	{
		// The twelve layer-0 slots are the roots, and each root that is present starts a
		// depth-first walk through occupied neighbours.
		List<Ball> resultList = new List<Ball>();
		
		List<string> switchList = new List<string>();
		switchList.Add(BallID(0,0,0));
		switchList.Add(BallID(0,0,1));
		switchList.Add(BallID(0,1,0));
		switchList.Add(BallID(0,1,1));
		switchList.Add(BallID(0,2,0));
		switchList.Add(BallID(0,2,1));
		switchList.Add(BallID(0,3,0));
		switchList.Add(BallID(0,3,1));
		switchList.Add(BallID(0,4,0));
		switchList.Add(BallID(0,4,1));
		switchList.Add(BallID(0,5,0));
		switchList.Add(BallID(0,5,1));
		foreach(string key in switchList)
		{
			// A root already reached from an earlier one is not added again.
			if(mBallDic.ContainsKey(key) == false || resultList.Contains(mBallDic[key]))
			{
				continue;
			}
			
			Ball ball = mBallDic[key];
			resultList.Add(ball);
			
			FindLinkedNeibours(ball, resultList);
		}
		
		return resultList;
	}
	
	/// <summary>
	/// Recursive depth-first walk in which resultList also serves as the visited set, so each ball
	/// is added once; the recursion goes as deep as the longest chain.
	/// </summary>
	void FindLinkedNeibours(Ball ball, List<Ball> resultList)
	{
		List<string> neibourList = GetNeibourBalls(ball.mLayer, ball.mPhase, ball.mIndex);
		foreach(string key in neibourList)
		{
			if(mBallDic.ContainsKey(key) == false)
			{
				continue;
			}
			
			Ball neibourBall = mBallDic[key];
			
			if(resultList.Contains(neibourBall))
			{
				continue;
			}
			
			resultList.Add(neibourBall);
			FindLinkedNeibours(neibourBall, resultList);
			
		}
	}
	
	/// <summary>
	/// Returns balls in layers 1 to 19 whose world distance from the centre exceeds 70% of the wall
	/// clearance; for example, a clearance of 3 flags balls more than 2.1 away. Layer 0 balls are
	/// never returned.
	/// </summary>
	public List<Ball> FindSpinLosingBalls()
	{
		
		List<Ball> result = new List<Ball>();
		for(int i = 1; i < 20; i++)
		{
			for(int j = 0; j < 6; j++)
			{
				for(int k = 0; k < (i+2); k++)
				{
					string key = BallID(i,j,k);
					if(mBallDic.ContainsKey(key) == false)
					{
						continue;
					}
					
					Ball ball = mBallDic[key];
					
					float distance = (ball.gameObject.transform.position - mCenter.transform.position).magnitude;
					
					if(distance > mMinCenterWallDistance*0.7f)
					{
						result.Add(ball);
					}
				}
			}
		}
		
		return result;
	}

	/// <summary>
	/// Works on a copy of the balls because Spliting balls add entries to mBallDic. A Changing ball
	/// takes a pool colour, retrying up to ten times to get one that differs from its current
	/// colour. A Spliting ball fills its first empty neighbour slot with a new Color ball in a pool
	/// colour picked the same way. Both need a non-empty mRandColorList, and every ball needs a
	/// Mask child with a FrameAnim.
	/// </summary>
	public void OnNewTurn()
	{
		List<Ball> allBalls = new List<Ball>();
		foreach(KeyValuePair<string, Ball> kvp in mBallDic)
		{
			allBalls.Add(kvp.Value);
		}
		
		bool spliting = false;
		
		foreach(Ball ball in allBalls)
		{
			FrameAnim maskAnim = ball.transform.Find("Mask").GetComponent<FrameAnim>();
			if(ball.mBallType == EBallType.Changing)
			{
				int randIndex = Random.Range(0, mRandColorList.Count);
				EColorType colorType = mRandColorList[randIndex];
				int count = 0;
				while ((colorType == ball.mColorType) && (count++ < 10))
				{
					randIndex = Random.Range(0, mRandColorList.Count);
					colorType = mRandColorList[randIndex];
				}
				
				ball.SetBallType(ball.mBallType,colorType);
				
				//play anim
				GameObject anim = EffectCreator.CreateEffect("ChangeColor");
				EffectCreator.ScaleEffectAccordingToScreenRatio(anim);
                // The effect sits slightly in front of the ball in z. Its scale before parenting
                // is reapplied as its local scale, so it then scales with the ball.
                anim.transform.position = ball.transform.position + new Vector3(0,0,-0.05f);
                Vector3 scale = anim.transform.localScale;
                anim.transform.parent = ball.transform;
                anim.transform.localScale = scale;
				Destroy(anim, 0.6f);
			}
			else if(ball.mBallType == EBallType.Spliting)
			{
				List<string> neighbours = GetNeibourBalls(ball.mLayer, ball.mPhase, ball.mIndex,true);
				string splitSlot = string.Empty;
				foreach(string id in neighbours){
					Ball neighbourBall = GetBall(id);
					if(neighbourBall == null)
					{
						splitSlot = id;
						break;
					}
				}
				
				
				
				if(splitSlot != string.Empty)
				{
					spliting = true;
					int layer, phase, index;
					ParseBallID(splitSlot,out layer,out phase,out index);
					
					int randIndex = Random.Range(0, mRandColorList.Count);
					EColorType colorType = mRandColorList[randIndex];
					int count = 0;
					while ((colorType == ball.mColorType) && (count++ < 10))
					{
						randIndex = Random.Range(0, mRandColorList.Count);
						colorType = mRandColorList[randIndex];
					}
					
					Ball newBall = CreateANewBall(EBallType.Color, colorType, layer, phase, index);
					
					//play anim
					maskAnim.Play();
					maskAnim.mEndActionType = FrameAnim.EAnimEndAction.KeepFirst;
					
					StartCoroutine(ProcessSplitBallAnim(ball,newBall));
				}
			}
			
		}
		
		if(spliting == true)
		{
			SoundMgr.PlaySoundEffect("SplitBall",0.8f);
		}
	}
	
	/// <summary>
	/// Shows the split effect on the old ball for 0.5 s. The new ball starts at zero scale and,
	/// after a 0.15 s pause, grows back to its original scale over 0.25 s.
	/// </summary>
	IEnumerator ProcessSplitBallAnim(Ball oldBall, Ball newBall)
	{
		GameObject anim = EffectCreator.CreateEffect("SplitBall");
		EffectCreator.ScaleEffectAccordingToScreenRatio(anim);
		anim.transform.position = oldBall.transform.position + new Vector3(0,0,-0.01f);
		Vector3 scale = anim.transform.localScale;
		anim.transform.parent = oldBall.transform;
		anim.transform.localScale = scale;
		Destroy(anim, 0.5f);
		Vector3 oldScale = newBall.transform.localScale;
		newBall.transform.localScale = Vector3.zero;
		yield return new WaitForSeconds(0.15f);
		iTween.ScaleTo(newBall.gameObject, iTween.Hash("scale",oldScale,"time", .25f,"easetype",iTween.EaseType.easeOutBack));
		yield return null;
	}
	
	/// <summary>
	/// Records each ball's data and the centre position; the centre's rotation and the colour pool
	/// are not part of a snapshot.
	/// </summary>
	public MapSnapshot CreateSnapshot()
	{
		MapSnapshot result = new MapSnapshot();
		foreach(KeyValuePair<string, Ball> kvp in mBallDic)
		{
			result.AddBall(kvp.Value);
		}
		result.mBallCenterPos = mCenter.transform.position;
		return result;
	}
	
	/// <summary>
	/// Updates balls found in both the map and the snapshot in place with Restore, recreates
	/// snapshot balls that are now missing, then deletes current balls that are absent from the
	/// snapshot, without animation. Outside editor mode, a recreated ball with a Rand colour gets a
	/// random pool colour.
	/// </summary>
	public void RestoreFromSnapshot(MapSnapshot snapshot)
	{

		mCenter.transform.position = snapshot.mBallCenterPos;
		foreach(KeyValuePair<string, BallSignificantData>kvp in snapshot.mBalls)
		{
			BallSignificantData data = kvp.Value;
			if(mBallDic.ContainsKey(kvp.Key))
			{
				data.Restore(mBallDic[kvp.Key]);
			}
			else
			{
				CreateANewBall(data.mBallType, data.mColorType, data.mLayer, data.mPhase, data.mIndex);
			}
		}
		
		// Deletions are gathered first because DeleteBall changes mBallDic.
		List<Ball> removeList = new List<Ball>();
		foreach(KeyValuePair<string, Ball> kvp in mBallDic)
		{
			if(snapshot.mBalls.ContainsKey(kvp.Key) == false)
			{
				removeList.Add(kvp.Value);
			}
		}
		
		foreach(Ball ball in removeList)
		{
			DeleteBall(ball,false);
		}
	}
	
}
