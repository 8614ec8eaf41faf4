/*
 * Runs one level of a ball-shooting game, where balls are fired at a cluster that rotates around a
 * center body. Touch or mouse input aims and launches one fly ball. Each hit places the ball in a
 * free slot and searches recursively for a same-colour group. A group of three or more runs the
 * combo coroutine; anything else sends punish balls or advances the shooter queue, and every path
 * then calls OnNewTurn. mFlyBall, mAnimating and mPunishBalls together block input, so only one
 * shot is in play at a time. Win and lose each set the shared game result once and switch to the
 * result state after a delay, and UseSpinToContinue reverses a loss.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GS_Game : LogicStateBase, IFlyBallEventDelegate
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy. The static CreateABallObj reads the map through it,
	/// so this instance must be alive whenever a ball is created.
	/// </summary>
	public static GS_Game mInstance = null;
	/// <summary>
	/// Receives the fly ball's position every frame from Update.
	/// </summary>
	public SceneBg m_SceneBg;
	public GameObject m_UpPanelUI;
	public GameObject m_DownPanelUI;
	public UseItemTip m_UseSpinTip;
	public UseItemTip m_UseLaserTip;

	/// <summary>
	/// Created by LoadMap. While it is null, UpdateShootingInput returns at once, so nothing can be
	/// shot.
	/// </summary>
	private GameMap mMap;
	/// <summary>
	/// The single ball in flight, or null. The hit, wall, center and off-screen paths all destroy
	/// it and reset this to null, which lets shooting input run again.
	/// </summary>
	private FlyBall mFlyBall;
	public Walls m_Walls;
	/// <summary>
	/// Set by ComboBalls and SpinWheel for their whole run. It blocks shooting, and OnBallHitWall
	/// ignores late wall contacts while it is set.
	/// </summary>
	private bool mAnimating;			/// 连击动画中
	/// <summary>
	/// Raised before the sound name is built, so names run BallHit1 to BallHit7 and then wrap. A
	/// combo resets it so the next sequence starts again at BallHit1.
	/// </summary>
	private int mHitBallSfxIndex;
	/// <summary>
	/// Punish balls still flying. While the list is non-empty, input is blocked and
	/// AddPunishBallsAndFillShooter refuses to start another batch.
	/// </summary>
	private List<PunishBall> mPunishBalls = new List<PunishBall> ();
	/// <summary>
	/// Handed to the result state. OnGameLose sets it and UseSpinToContinue clears it.
	/// </summary>
	private string mGameLoseReason = string.Empty;
	/// <summary>
	/// Driven by the triggers set on press, launch, win, lose and spin.
	/// </summary>
	public Animator m_OctopusAnimator;
	
	private void Awake()
	{
		mInstance = this;
	}
	
	private void OnDestroy()
	{
		mInstance = null;
	}
	
	// Update is called once per frame
	private void Update ()
	{
		// Input is read before the off-screen check, so a ball launched this frame is already held
		// in mFlyBall below.
		UpdateShootingInput ();
		if (mFlyBall != null)
		{
			m_SceneBg.SetFlyBallPos(mFlyBall.transform.position);
			// Once the ball has flown for more than 5 units of flight time, being more than 5
			// units beyond any wall counts as a miss. The ball is destroyed and handled like a
			// shot with no combo.
			if (mFlyBall.mFlyTime > 5)
			{
				Vector3 ballPos = mFlyBall.transform.position;
				if (ballPos.y > m_Walls.m_TopWall.transform.position.y+5
				    || ballPos.y < m_Walls.m_BottomWall.transform.position.y - 5
				    || ballPos.x > m_Walls.m_RightWall.transform.position.x+5
				    || ballPos.x < m_Walls.m_LeftWall.transform.position.x - 5)
				{
					GameObject.Destroy(mFlyBall.gameObject);
					mFlyBall = null;
					// This is the miss rule shared by every non-combo outcome. An empty shooter
					// queue triggers punish balls and a refill; otherwise PushQueue(0) is called.
					if(Shooter.QueueCount ==0)
					{
					AddPunishBallsAndFillShooter();

					}else
					{
					   Shooter.PushQueue(0);		
					}
					OnNewTurn();
				}
			}
		}
	}
	
	/// <summary>
	/// The parameter "UseSpinToContinue" resumes the current board after a loss. Any other value
	/// builds a fresh map for GameLogic.sLevelID.
	/// </summary>
	public override void OnStateEnter(string param)
	{
		if (param == "UseSpinToContinue")
		{
			UseSpinToContinue();
		}else	/// 主游戏
		{
			LoadMap ();
			if (GameLogic.sLevelID == 1) // 第一关发射球提示
												{
				GuideMgr.ShowGuide("引导-发射球提示");
			}
		}
	}

	private void OnEnable()
	{
		// OnDisable removes these three handlers under the same event names, so each
		// enable/disable cycle leaves no extra handlers behind.
		EventMgr.AddEventHandler ("BallHitWall", OnBallHitWall);
		EventMgr.AddEventHandler ("AddStar", OnAddStar);
		EventMgr.AddEventHandler ("BallWillCollide", OnBallWillCollideEvent);

		m_UpPanelUI.SetActive (true);
		m_DownPanelUI.SetActive (true);
		
		AdManager.ShowBanner ();
	}
	
	public override void OnStateExit(string param)
	{	
		
	}
	
	private void OnDisable()
	{
		EventMgr.RemoveEventHandler ("BallHitWall", OnBallHitWall);
		EventMgr.RemoveEventHandler ("AddStar", OnAddStar);
		EventMgr.RemoveEventHandler ("BallWillCollide", OnBallWillCollideEvent);
		
		// The null checks cover panels that are already gone when the object is torn down.
		if (m_UpPanelUI != null)
		{
			m_UpPanelUI.SetActive (false);
		}
		if (m_DownPanelUI != null)
		{
			m_DownPanelUI.SetActive (false);
		}
		
		AdManager.CloseBanner ();
	}
	
	private void LoadMap()
	{
		// The level number, as a string, is the key passed to GameMap.LoadMap.
		string levelInfo = GameLogic.sLevelID.ToString ();
		
		GameObject goMap = new GameObject ("GameMap");
		goMap.transform.position = Vector3.zero;
		mMap = goMap.AddComponent<GameMap>();
		mMap.LoadMap (levelInfo);
		// The initial comboable count becomes the maximum for both GameLogic and the score bar.
		// ComboBalls later reports the remaining count against it.
		GameLogic.SetMapBallCount (mMap.GetComboableBallCount ());
		ScoreBar.SetMaxBallCount (mMap.GetComboableBallCount ());
		Shooter.SetGameMap (mMap);
		
		// 放出角色
		FishMgr.OnMapLoaded(mMap.GetCenter());

		// 开局水晶球旋转
		mMap.GetCenter().GetComponent<Rigidbody> ().AddForceAtPosition (new Vector3 (UnityEngine.Random.Range (3.0F, 5.0F), 0, 0), Vector3.up);

		// 激光炮提示
		if (ItemMgr.mInstance.GetItemCnt(ItemMgr.LaserItemID) > 0 && GameLogic.sLevelID > 2)
		{
			// Invoke calls the method by name after one second, so renaming ShowUseLaserTip also
			// requires changing this string.
			Invoke ("ShowUseLaserTip", 1.0F);
		}

		if (GameLogic.sLevelID == 2)	// 第二关消除所有球提示
		{
			GuideMgr.ShowGuide("引导-消除所有球提示");
		}
	}
	
	private void ShowUseLaserTip()
	{
		m_UseLaserTip.Show();
	}
	/// <summary>
	/// Each early return keeps aiming for an idle board. Aiming needs a loaded map, no ball or
	/// punish ball in flight, no combo or spin animation, and the pointer not over UI.
	/// </summary>
	private void UpdateShootingInput()
	{
		if (mMap == null)
		{
			return;
		}
		if (mFlyBall != null)
		{
			return;
		}
		if (mPunishBalls.Count > 0)
		{
			return;
		}
		if (mAnimating)
		{
			return;
		}
		
		if (H.IsPointerOverUIObject())
		{
			return;
		}
		// Touch and mouse follow the same press–aim–release cycle, with mIsMouseDown marking an
		// aim in progress. A press shows the aim line, a move updates it, and a release hides it
		// and fires.
		if(Application.isMobilePlatform)
		{//android and ios
			
			if(Input.touchCount >0)
			{
				// Only the first touch is read. The three checks below test its phase separately
				// within the same frame.
				if((Input.GetTouch(0).phase == TouchPhase.Began)&&(mIsMouseDown==false))//如果判断屏幕是否被触控
				{//判断触控阶段
					if (!H.IsPointerOverUIObject())
					{
						mIsMouseDown = true;
						Shooter.ShowShootingLine(true);
						Shooter.UpdateShootingLine(Input.GetTouch(0).position);
						m_OctopusAnimator.SetTrigger("New Trigger");
						PluginUtil.TouchFeedBack();
					}
				}
			}
			
			if(Input.touchCount >0)
			{
				if((Input.GetTouch(0).phase == TouchPhase.Ended)&&(mIsMouseDown==true))//如果判断屏幕是否被触控
				{
					mIsMouseDown = false;
					Shooter.ShowShootingLine (false);
					m_OctopusAnimator.SetTrigger("launch");
					
					if (!H.IsPointerOverUIObject())
					{
						// The aim point is Input.mousePosition mapped to world space, with z
						// flattened to 0, and is passed to the shooter as the target.
						Vector3 fireDir = Camera.main.ScreenToWorldPoint(Input.mousePosition);
						fireDir.z = 0;
						// Keeps a second ball from being launched while one is already held.
						if (mFlyBall == null)
						{
							mFlyBall = Shooter.ShootABall(fireDir, this);
						}
					}
					
				}
			}
			if(Input.touchCount >0)
			{
				if((Input.GetTouch(0).phase == TouchPhase.Moved)&&(mIsMouseDown==true))//如果判断屏幕是否被触控
				{
					// Dragging onto UI cancels the aim without firing.
					if (H.IsPointerOverUIObject())
					{
						mIsMouseDown = false;
						Shooter.ShowShootingLine(false);
					}
					else
					{
						Shooter.UpdateShootingLine(Input.GetTouch(0).position);
					}
				}
			}
		}
		else
		{
			// Mirrors the touch branch. Button-down starts aiming, button-up fires, and while the
			// button is held the line follows the pointer every frame.
			if (Input.GetMouseButtonDown(0) && !mIsMouseDown && !H.IsPointerOverUIObject())
			{
				mIsMouseDown = true;
				Shooter.ShowShootingLine(true);
				Shooter.UpdateShootingLine(Input.mousePosition);
				m_OctopusAnimator.SetTrigger("New Trigger");
				PluginUtil.TouchFeedBack();
			}
			
			if (Input.GetMouseButtonUp(0) && mIsMouseDown)
			{
				mIsMouseDown = false;
				Shooter.ShowShootingLine(false);
				m_OctopusAnimator.SetTrigger("launch");
				
				if (!H.IsPointerOverUIObject())
				{
					Vector3 fireDir = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					fireDir.z = 0;
					if (mFlyBall == null)
					{
						mFlyBall = Shooter.ShootABall(fireDir, this);
					}
				}
			}
			// Holding the button over UI cancels the aim, just as dragging onto UI does for touch.
			if (mIsMouseDown)
			{
				if (H.IsPointerOverUIObject())
				{
					mIsMouseDown = false;
					Shooter.ShowShootingLine(false);
				}
				else
				{
					Shooter.UpdateShootingLine(Input.mousePosition);
				}
			}
		}
	}

	/// <summary>
	/// True from a press that starts aiming until its release or cancel.
	/// </summary>
	private bool mIsMouseDown;
	
	// 创建一个球对象
	public static Ball CreateABallObj (EBallType ballType, EColorType colortype, Vector3 pos, string ballname = "newball")
	{
		// Loads the prefab on every call. The new ball copies the center's current scale so it
		// matches the cluster's size on screen.
		UnityEngine.Object ori = Resources.Load ("BallPrefabs/Ball");
		GameObject go = (GameObject)Instantiate (ori);
		go.name = ballname;
		go.transform.position = pos;
		go.transform.localScale = mInstance.mMap.GetCenter().transform.localScale;
		if (colortype == EColorType.Rand)
		{
			// Rand means pick a random colour from Red up to, but not including, Max.
			colortype = (EColorType)UnityEngine.Random.Range((int)EColorType.Red, (int)EColorType.Max);
		}
		Ball ball = go.GetComponent<Ball>();
		ball.SetBallType(ballType, colortype);
		
		return ball;		
	}
	
	/// <summary>
	/// Resolves a fly ball touching a cluster ball. A bomb ends the game. Otherwise the ball is
	/// placed in the free slot at its position, the center is pushed, icy bombs and ice are
	/// handled, a combo is checked, and the fly ball is destroyed.
	/// </summary>
	public void OnFlyBallHitBall(GameObject hitBall, Vector3 hitDir)
	{
		// A later contact in the same flight, after the ball has been used up, is ignored.
		if (mFlyBall == null)
		{
			return;
		}
		
		Ball destBall = hitBall.GetComponent<Ball>();
		if (destBall.mBallType == EBallType.Bomb)
		{
			/// 碰撞炸弹游戏失败
			GameObject eff = EffectCreator.CreateEffect("HitBomb");
			EffectCreator.ScaleEffectAccordingToScreenRatio(eff);
			eff.transform.position = hitBall.transform.position + new Vector3(0, 0, -0.01F);
			GameObject.Destroy(eff, 1);
			OnGameLose("HitBomb");
			return;
		}
		
		// A new ball is placed only when the slot ID is non-empty and that slot is empty. IDs take
		// the form layer_phase_index, so "2_5_3" parses to layer 2, phase 5, index 3 for
		// CreateANewBall.
		string ballID = mMap.GetBallIDByPosition (mFlyBall.transform.position);
		Ball ball = null;
		if (ballID != string.Empty && mMap.GetBall(ballID) == null)
		{
			// 从 ID 中取出来 layer phase index
			string[] arr = ballID.Split("_".ToCharArray());
			int layer = int.Parse (arr[0]);
			int phase = int.Parse (arr[1]);
			int index = int.Parse (arr[2]);
			EColorType colorType = mFlyBall.mBall.mColorType;
			ball = mMap.CreateANewBall(EBallType.Color, colorType, layer, phase, index);
		}
		else
		{
			Debug.Log ("Hit ball:" + hitBall.name);
		}
		if (ball != null)
		{
			// Parenting to the center puts both positions in the center's local space. Their
			// difference is the direction ShakeBall bounces along.
			mFlyBall.transform.parent = mMap.GetCenter().transform;
			Vector3 from = mFlyBall.transform.localPosition;
			Vector3 to = ball.transform.localPosition;
			Vector3 shakeAmount = to - from;
			StartCoroutine (ShakeBall(ball, shakeAmount));
		}
		// 给中心施加力，场上球越少，力越大
		int ballCount = mMap.GetBallCount ();
		Vector3 centerForce = hitDir.normalized * 0.5F;
		// The push is 0.5 along the hit direction, multiplied by max(1, 0.5 / fraction of balls
		// left). For example, with an initial 40 balls: 40 left gives 0.5/1 → 1, so magnitude 0.5;
		// 10 left gives 0.5/0.25 = 2, so magnitude 1.0. The boost starts once fewer than half
		// remain.
		centerForce *= System.Math.Max (1.0F, 0.5F / ((float)ballCount / GameLogic.mInstance.mInitialBallCount));
		
		// While the map reports a collision alert, the push drops to 70%.
		if (mMap.HasCollisionAlert())
		{
			centerForce *= 0.7F;
		}
		
		// Mass follows the fraction of balls left, with a floor of 0.1, so a thinning cluster
		// turns more easily. For example, 10 of 40 gives 0.25 and 2 of 40 gives 0.1. The force is
		// scaled by the level's rotate ratio and applied at the hit ball, which produces torque.
		mMap.GetCenter().GetComponent<Rigidbody>().mass = Mathf.Max(0.1F, (float)ballCount/GameLogic.mInstance.mInitialBallCount);
		mMap.GetCenter().GetComponent<Rigidbody>().AddForceAtPosition(centerForce*GameLogic.sLevelData.mRotateSpeedRatio, hitBall.transform.position);
		// 设置碰撞声音
		mHitBallSfxIndex++;
		string sfxName = "BallHit" + mHitBallSfxIndex;
		if (mHitBallSfxIndex == 7)
		{
			mHitBallSfxIndex = 0;
		}
		SoundMgr.PlaySoundEffect (sfxName, 0.1F);
		
		// Hitting an icy bomb freezes its Color-type neighbours and turns the bomb into a plain
		// colour ball of the same colour.
		if (destBall.IsIcyBomb)
		{
			List<string> neiBalls = mMap.GetNeibourBalls(destBall.mLayer, destBall.mPhase, destBall.mIndex);
			foreach (string neibourID in neiBalls)
			{
				Ball neiBall = mMap.GetBall(neibourID);
				if (neiBall != null && neiBall.mBallType == EBallType.Color)
				{
					neiBall.IsIce = true;
				}
			}
			GameObject eff2 = EffectCreator.CreateEffect("IcyBombExplode");
			EffectCreator.ScaleEffectAccordingToScreenRatio(eff2);
			eff2.transform.position = destBall.gameObject.transform.position + new Vector3(0, 0, -0.01F);
			GameObject.Destroy(eff2, 1);
			/// 冰弹爆炸变冰球
			destBall.SetBallType(EBallType.Color, destBall.mColorType);
			SoundMgr.PlaySoundEffect ("IcyBomb", 1.0F);
		}
		List<Ball> comboBalls = new List<Ball> ();
		List<Ball> icyBalls = new List<Ball> ();
		// The search starts from the newly placed ball. If none was placed, the empty ID finds no
		// ball and both lists stay empty.
		CalculateComboBalls (ball != null ? ballID : string.Empty, comboBalls, icyBalls);
		if (comboBalls.Count >= 3) // ComboMin=3
		{
			// PushQueue(1) runs at once, while OnNewTurn waits until the coroutine has removed the
			// balls.
			StartCoroutine(ComboBalls(comboBalls, icyBalls, delegate {
				OnNewTurn();
			} ));
			Shooter.PushQueue(1);
			mHitBallSfxIndex = 0;
		}
		else
		{
			if(Shooter.QueueCount ==0)
			{
				AddPunishBallsAndFillShooter();
				
			}else
			{
				Shooter.PushQueue(0);
				
			}
			// just add a display effect
			GameObject eff = EffectCreator.CreateEffect("HitBallNoCombo");
			EffectCreator.ScaleEffectAccordingToScreenRatio(eff);
			eff.transform.position = mFlyBall.transform.position;
			
			Shooter.ShowShootingLine(false);
			GameObject.Destroy(eff, 1);
			OnNewTurn();
		}
		
		// A directly hit ice ball thaws whether or not a combo happened.
		if(destBall.IsIce)
		{
			destBall.IsIce = false;
			GameObject eff = EffectCreator.CreateEffect("IceBreak");
			EffectCreator.ScaleEffectAccordingToScreenRatio(eff);
			eff.transform.position = hitBall.transform.position + new Vector3(0, 0, -0.01F);
			GameObject.Destroy(eff, 2);
			SoundMgr.PlaySoundEffect ("IceBreak", 1.0F);
		}
		
		// Comes after every use of mFlyBall above. Clearing it lets input resume once no animation
		// is running.
		GameObject.Destroy(mFlyBall.gameObject);
		mFlyBall = null;
	}
	
	// 撞到外墙壁
	public void OnFlyballHitWall(GameObject hitWall, int count)
	{
		// Wall type is matched by a lower-case substring of the wall's name. The bottom wall, or a
		// count of 10 or more, ends the shot as a miss. The top wall flips vertical velocity and
		// the side walls flip horizontal velocity.
		if (hitWall.name.ToLower().Contains("bottom") || count >= 10)
		{
			GameObject.Destroy(mFlyBall.gameObject);
			mFlyBall = null;
			if(Shooter.QueueCount ==0)
			{
				AddPunishBallsAndFillShooter();
				
			}else
			{
				Shooter.PushQueue(0);
				
			}
			OnNewTurn ();
		}
		else if (hitWall.name.ToLower().Contains("top"))
		{
			mFlyBall.mVelocity.y = -mFlyBall.mVelocity.y;
		}
		else if (hitWall.name.ToLower().Contains("left") || hitWall.name.ToLower().Contains("right"))
		{
			mFlyBall.mVelocity.x = -mFlyBall.mVelocity.x;
		}
	}

	// 撞击中心水晶球
	public void OnFlyballHitCenter(GameObject center, Vector3 flyDir)
	{
		// With at least one star, hitting the center ends the shot. Below three stars the tip may
		// show first, and its callback only advances or refills the shooter queue so play goes on.
		// Otherwise the level is won.
		if (GameLogic.mInstance.mCurStar > 0)
		{
			GameObject.Destroy(mFlyBall.gameObject);
			mFlyBall = null;
			
			////撞击水晶球，如果不够三星，提示三星机制，否则通关
			if(GameLogic.mInstance.mCurStar <3 && TipOf3Stars.ShouldShow())
			{
				TipOf3Stars.Show(new Action(()=>{
					if(Shooter.QueueCount ==0)
					{
						AddPunishBallsAndFillShooter();
						
					}else
					{
						Shooter.PushQueue(0);
						
					}
				}));
			}
			else
			{
				SoundMgr.PlaySoundEffect("CenterBreak", 0.5F);
				OnGameWin();
			}
		}
		else
		{
			//撞击水晶球，但没有星时，还是insert一个球
			string ballID = mMap.GetBallIDByPosition (mFlyBall.transform.position);
			Ball ball = null;
			// With no stars, the ball is placed as in OnFlyBallHitBall but without the shake,
			// center push or combo check, and then treated as a miss.
			if (ballID != string.Empty && mMap.GetBall(ballID) == null)
			{
				// 从 ID 中取出来 layer phase index
				string[] arr = ballID.Split("_".ToCharArray());
				int layer = int.Parse (arr[0]);
				int phase = int.Parse (arr[1]);
				int index = int.Parse (arr[2]);
				EColorType colorType = mFlyBall.mBall.mColorType;
				ball = mMap.CreateANewBall(EBallType.Color, colorType, layer, phase, index);
			}

			GameObject.Destroy(mFlyBall.gameObject);
			mFlyBall = null;

			if(Shooter.QueueCount ==0)
			{
				AddPunishBallsAndFillShooter();
				
			}else
			{
				Shooter.PushQueue(0);
				
			}
			OnNewTurn();
		}
	}

	/// <summary>
	/// Depth-first fill from centerBallID across neighbours. Stone, Bomb and IcyBomb balls are
	/// skipped, Ice-type neighbours go to icyBalls, and same-colour balls are added to comboBalls
	/// once and searched from in turn. The Contains check stops balls from being revisited, so
	/// loops in the neighbour graph end. An empty or unknown ID returns with the lists untouched.
	/// </summary>
	private void CalculateComboBalls(string centerBallID, List<Ball> comboBalls, List<Ball> icyBalls)
	{
		if (mMap == null)
		{
			return;
		}
		Ball ballNew = mMap.GetBall (centerBallID);
		if (ballNew == null)
		{
			return;
		}
		
		List<string> neiBalls = mMap.GetNeibourBalls(centerBallID);
		foreach (string neibourID in neiBalls)
		{
			Ball ball = mMap.GetBall(neibourID);
			if (ball == null)
			{
				continue;
			}
			if (ball.mBallType == EBallType.Stone)
			{
				continue;
			}
			if (ball.mBallType == EBallType.Bomb)
			{
				continue;
			}
			if (ball.mBallType == EBallType.IcyBomb)
			{
				continue;
			}
			if (ball.mBallType == EBallType.Ice)
			{
				icyBalls.Add(ball);
				continue;
			}

			if (ball.mColorType != ballNew.mColorType)
			{
				continue;
			}
			if (!comboBalls.Contains(ball))
			{
				comboBalls.Add(ball);
				CalculateComboBalls(GameMap.BallID(ball.mLayer, ball.mPhase, ball.mIndex), comboBalls, icyBalls);	/// recursive here
			}
		}
	}

	/// <summary>
	/// Deletes combo balls 0.03 s apart after a 0.1 s pause, then thaws the collected ice. It then
	/// removes balls no longer linked to the center and refreshes stars, score bar, fish and queue
	/// colours from the remaining comboable count. mAnimating stays set for the whole run.
	/// </summary>
	IEnumerator ComboBalls(List<Ball> comboBalls, List<Ball> icyBalls, Action actionWhenFinish)
	{
		mAnimating = true;
		yield return new WaitForSeconds(0.1F);
		SoundMgr.PlaySoundEffect ("Combo", 0.1F);
		foreach(Ball ball in comboBalls)
		{
			GameObject eff = EffectCreator.CreateEffect("Combo");
			EffectCreator.ScaleEffectAccordingToScreenRatio(eff);
			eff.transform.position = ball.transform.position + new Vector3(0, 0, -0.01F);
			GameObject.Destroy(eff, 1);
			mMap.DeleteBall (ball, true);
			yield return new WaitForSeconds(0.03F);
		}
		
		foreach (Ball ball in icyBalls)
		{
			ball.IsIce = false;
			GameObject eff = EffectCreator.CreateEffect("IceBreak");
			EffectCreator.ScaleEffectAccordingToScreenRatio(eff);
			eff.transform.position = ball.transform.position + new Vector3(0, 0, -0.01F);
			GameObject.Destroy(eff, 1.8F);
		}
		if (icyBalls.Count > 0)
		{
			SoundMgr.PlaySoundEffect("IceBreak", 1.0F);
		}
		
		// Must come after the combo deletions, because only then are the cut-off balls detached
		// from the cluster.
		List<Ball> orphanBalls = mMap.GetUnlinkedBalls ();
		foreach (Ball ball in orphanBalls)
		{
			mMap.DeleteBall (ball, true);
		}
		
		GameLogic.mInstance.UpdateStars (mMap.GetComboableBallCount ());
		ScoreBar.SetBallCount (mMap.GetComboableBallCount ());
		FishMgr.SetFishCount(GameLogic.mInstance.mCurStar);
		Shooter.UpdateQueueColors ();
		
		// The compliment tier depends on total balls removed: 7–11 gives tier 1, 12–19 gives tier
		// 2, 20 or more gives tier 3, and 6 or fewer gives none. For example, 5 combo plus 4
		// orphans = 9, which is tier 1. The per-tier counts feed the level score on a win.
		int totalBalls = orphanBalls.Count + comboBalls.Count;
		string effectName = string.Empty;
		string sfxName = string.Empty;
		if (totalBalls > 6 && totalBalls < 12)
		{
			effectName = "Compliment_1";
			GameLogic.mInstance.mComplimentCount[0]++;
			sfxName = "Compliment1";
		}
		else if (totalBalls >= 12 && totalBalls < 20)
		{
			effectName = "Compliment_2";
			GameLogic.mInstance.mComplimentCount[1]++;
			sfxName = "Compliment2";
		}
		else if (totalBalls >= 20)
		{
			effectName = "Compliment_3";
			GameLogic.mInstance.mComplimentCount[2]++;
			sfxName = "Compliment3";
		}
		if (effectName != string.Empty)
		{
			SoundMgr.PlaySoundEffect(sfxName, 1.0F);
			GameObject eff = EffectCreator.CreateEffect(effectName);
			// The effect pops from 0.2 scale up to its prefab scale and pauses 0.5 s. It then dips
			// and rises 1 unit, and after 0.3 s more it drifts up 4.5 units. It is destroyed 2 s
			// after it was created.
			eff.transform.position = mMap.GetCenter().transform.position + new Vector3(0, 1, -1);
			Vector3 oldScale = eff.transform.localScale;
			eff.transform.localScale = 0.2F * Vector3.one;
			iTween.ScaleTo(eff, iTween.Hash("scale", oldScale, "time", 0.3F, "easetype", iTween.EaseType.easeOutElastic));
			GameObject.Destroy(eff, 2);
			
			yield return new WaitForSeconds(0.5F);
			
			iTween.MoveBy(eff, iTween.Hash("amount", new Vector3(0,1,0), "time", 0.4F, "easetype", iTween.EaseType.easeInBack));
			
			yield return new WaitForSeconds(0.3F);
			
			iTween.MoveBy(eff, iTween.Hash("amount", new Vector3(0,4.5F,0), "time", 0.8F, "easetype", iTween.EaseType.linear));
		}
		// The finish action runs before mAnimating clears. A compliment therefore delays the next
		// turn and input by a further 0.8 s.
		actionWhenFinish ();
		mAnimating = false;
		yield return null;
	}
	
	private void AddPunishBallsAndFillShooter()
	{
		// Returns while an earlier batch is still flying, so repeated misses cannot stack batches.
		// In that case the queue is not filled either.
		if (mPunishBalls.Count > 0)
		{
			// 正在添加球的过程中，禁止再添加
			return;
		}
		
		// 随机添加几个惩罚球
		int ballCount = GameLogic.sLevelData.mAddBallCount;
		List<EColorType> colorList = mMap.GetBallsColorList();
		// Colours are drawn from those still on the map. If none are left, no punish balls are
		// made but the queue is still filled.
		if (colorList.Count > 0)
		{
			int tryCount = 0;
			// Each try casts a ray from the center at a random angle against the Wall layer. A hit
			// at distance 10 places the ball 9 units out, moving back toward the center. Misses
			// retry, capped at 100 tries in total.
			while (mPunishBalls.Count < ballCount && tryCount++ < 100)
			{
				EColorType color = colorList[UnityEngine.Random.Range(0, colorList.Count)];
				Vector3 shootDir = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360))*Vector3.up;
				Ray ray = new Ray(mMap.GetCenter().transform.position, shootDir);
				RaycastHit hit;
				if (Physics.Raycast (ray, out hit, 1000, LayerMask.GetMask("Wall")))
				{
					Vector3 pos = ray.origin + ray.direction.normalized * hit.distance * 0.9F;
					Vector3 dir = -ray.direction.normalized;
					// 创建球动画，并设置到游戏的渲染层，修改层属性，冒充FlyBall
					Ball ball = CreateABallObj(EBallType.Color, color, pos, "PunishBall");
					ball.gameObject.layer = LayerMask.NameToLayer("FlyBall");
					ball.mIsFlyBall = true;
					// The callback routes the landing back to OnPunishBallHitBall, which places
					// the ball and removes it from mPunishBalls.
					PunishBall pb = ball.gameObject.AddComponent<PunishBall>();
					pb.StartFly(pos, dir, ball, delegate(PunishBall pb2, GameObject hitBall)
					            {
						OnPunishBallHitBall(pb2, hitBall);
					});
					mPunishBalls.Add(pb);
				}
			}
		}
		
		// 添加完球，检查球桶是否有空缺，添加球到球桶
		Shooter.FillQueue ();
	}
	
	/// <summary>
	/// Places a ball of the punish ball's colour in the empty slot at its position and shakes it,
	/// with no combo check. A null hitBall only removes the punish ball. Removing the last one from
	/// the list is what lets shooting input run again.
	/// </summary>
	private void OnPunishBallHitBall(PunishBall punishBall, GameObject hitBall)
	{
		if (hitBall != null)
		{
			string ballID = mMap.GetBallIDByPosition (punishBall.transform.position);
			if (ballID != string.Empty && mMap.GetBall(ballID) == null)
			{
				// 从 ID 中取出来 layer phase index
				string[] arr = ballID.Split("_".ToCharArray());
				int layer = int.Parse (arr[0]);
				int phase = int.Parse (arr[1]);
				int index = int.Parse (arr[2]);
				EColorType colorType = punishBall.mBall.mColorType;
				Ball ball = mMap.CreateANewBall(EBallType.Color, colorType, layer, phase, index);
				if (ball != null)
				{
					punishBall.transform.parent = mMap.GetCenter().transform;
					Vector3 from = punishBall.transform.localPosition;
					Vector3 to = ball.transform.localPosition;
					Vector3 shakeAmount = to - from;
					StartCoroutine (ShakeBall(ball, shakeAmount));
				}
			}
		}
		
		mPunishBalls.Remove (punishBall);
		GameObject.Destroy (punishBall.gameObject);
	}
	
	#region Linking
	private void OnNewTurn()
	{
		mMap.OnNewTurn ();
		if (GameLogic.sLevelID == 1 && mMap.GetBallCount() == 0)	// 第一关消除多颗球提示
		{
			GuideMgr.ShowGuide("引导-射击核心提示");
		}
	}
	#endregion Linking
	
	/// <summary>
	/// Raised as a collision approaches. The spin tip shows only when at least one spin item is
	/// owned.
	/// </summary>
	private void OnBallWillCollideEvent(object param)
	{
		if (ItemMgr.mInstance.GetItemCnt(ItemMgr.SpinItemID) > 0)
		{
			m_UseSpinTip.Show ();
		}
	}

	/// <summary>
	/// Bounces the ball along the impact direction around its slot, in the center's local space, at
	/// 4 units per second. Each reversal trims the amplitude to 60%, and after six reversals the
	/// ball snaps back to its slot. The amplitude starts at half the impact offset, at least 0.05:
	/// an offset of 0.4 gives 0.2, then 0.12, then 0.072.
	/// </summary>
	IEnumerator ShakeBall(Ball ball, Vector3 shakeDirInLocalSpace)
	{
		GameObject centerObj = mMap.GetCenter().gameObject;
		Vector3 ballDestLocalPos = ball.gameObject.transform.localPosition;
		Vector3 ballCurPos = ballDestLocalPos;
		Vector3 moveDir = shakeDirInLocalSpace.normalized;
		float maxMoveDistance = shakeDirInLocalSpace.magnitude * 0.5F;	/// 可以分块球全反射
		maxMoveDistance = Mathf.Max (0.05F, maxMoveDistance);
		float moveSpeed = 4.0F;
		int moveCount = 0;
		while (moveCount < 6)
		{
			ballCurPos += moveDir*moveSpeed*Time.deltaTime;
			if ((ballCurPos - ballDestLocalPos).magnitude >= maxMoveDistance)
			{
				ballCurPos = ballDestLocalPos + moveDir*maxMoveDistance;
				moveDir = -moveDir;
				maxMoveDistance *= 0.6F;
				++moveCount;
			}
			
			ball.gameObject.transform.localPosition = ballCurPos;
			
			yield return null;
		}
		ball.gameObject.transform.localPosition = ballDestLocalPos;
	}
	
	private void OnGameWin()
	{
		m_OctopusAnimator.SetTrigger("Win");
		// The trigger fires on every call, but only the first result is recorded. A win after a
		// loss, or a second win, stops here.
		if (GameLogic.mInstance.mGameResult != EGameResult.NotYet)
		{
			return;
		}
		GameLogic.mInstance.mGameResult = EGameResult.Win;
		// Save the succeeded level info
		if (!DebugMode.IsDebugMode)
		{
			// Keeps the better of the stored and the new star count, so replaying cannot lower it.
			int oldStar = GlobalData.GetLevelStars (GameLogic.sLevelID);
			GlobalData.SetLevelStars (GameLogic.sLevelID, Mathf.Max (oldStar, GameLogic.mInstance.mCurStar));
			
			// 通关事件上报, 上报的是通关而不是这次关卡的完成数字, 因此只有第一次通关的关卡才需要上报
			if (GlobalData.sCurLevel > GlobalData.sCurPassedLevel)
			{
				TaskMgr.OnEvent ("LevelFinish", GlobalData.sCurLevel.ToString ());
			}
			
			// The passed-level marker only ever moves forward.
			GlobalData.sCurPassedLevel = Mathf.Max(GlobalData.sCurLevel, GlobalData.sCurPassedLevel);
			
			GameLogic.mInstance.mAwardItemID = 0;
			// The award goes only on the win that first reaches three stars, on levels above 5.
			// Random.Range with int bounds excludes the upper bound, so the item ID is 1 or 2.
			if (oldStar < 3 && GameLogic.mInstance.mCurStar == 3 && GameLogic.sLevelID > 5)	// 第5关后首次三星通关奖励道具
			{
				// 随机奖励道具，10关以内发放2个，之后发放1个
				ushort awardItemId = (ushort)UnityEngine.Random.Range(1, 3);
				GameLogic.mInstance.mAwardItemID = awardItemId;
				if (GameLogic.sLevelID <= 10)
				{
					GameLogic.mInstance.mAwardItemCount = 2;
				}
				else
				{
					GameLogic.mInstance.mAwardItemCount = 1;
				}
				ItemMgr.mInstance.AddItem(awardItemId, GameLogic.mInstance.mAwardItemCount);
				UmengMgr.Bonus( ItemMgr.GetItemNameForAnalyze(awardItemId), GameLogic.mInstance.mAwardItemCount, 0, 1);
			}
			
			// 计算分数
			GameLogic.mInstance.mCurLevelScore = GlobalData.CalculateLevelScore(GameLogic.mInstance.mCurStar, GameLogic.mInstance.mComplimentCount[2],
			                                                                    GameLogic.mInstance.mComplimentCount[1], GameLogic.mInstance.mComplimentCount[0]);
			// The score comes from stars plus the three compliment tier counts. When it beats the
			// stored best, the new total score is reported.
			bool newHighScore = GlobalData.UpdateLevelScore(GameLogic.sLevelID, GameLogic.mInstance.mCurStar, GameLogic.mInstance.mComplimentCount[2],
			                                                GameLogic.mInstance.mComplimentCount[1], GameLogic.mInstance.mComplimentCount[0]);
			if (newHighScore)
			{
				GameCenterMgr.ReportScore(GlobalData.TotalScore, "com.elbelor.bubbleshooter.maxscore");
			}
			Debug.Log ("LevelScore:" + GlobalData.GetLevelScore (GameLogic.sLevelID) + " | newHighScore=" + newHighScore);
			// Progress is saved only outside debug mode. The visual win sequence below runs in
			// both modes.
			GlobalData.Save();
		}
		
		// Freezing rotation keeps the center still while the break effect plays.
		BallCenter center = mMap.GetCenter ();
		if (center)
		{
			center.GetComponent<Rigidbody>().freezeRotation = true;
		}
		mMap.DeleteAllBalls (true);
		center.GetComponent<SpriteRenderer>().enabled = false;	// hide the center
		GameObject iceBg = mMap.GetIcebg();
		iceBg.GetComponent<SpriteRenderer>().enabled = false;
		
		GameObject eff = EffectCreator.CreateEffect("CenterBreak");
		EffectCreator.ScaleEffectAccordingToScreenRatio(eff);
		eff.transform.position = center.transform.position;
		GameObject.Destroy(eff, 2);
		
		SoundMgr.PlaySoundEffect("Win", 1.0F);
		SoundMgr.StopMusic(true);
		// Switches to the result state by method name after 0.8 s, giving the break effect time to
		// play.
		Invoke ("ChangeToResultState", 0.8F);
	}
	
	private void ChangeToResultState()
	{
		GameLogic.mInstance.ChangeState("Result", mGameLoseReason);
	}
	
	/// <summary>
	/// Records the loss and its reason once, freezes the center and switches to the result state
	/// after 0.5 s. UseSpinToContinue can later undo the result, the reason and the freeze.
	/// </summary>
	private void OnGameLose(string reason)
	{
		m_OctopusAnimator.SetTrigger("failed");
		if (GameLogic.mInstance.mGameResult != EGameResult.NotYet)
		{
			return;
		}
		GameLogic.mInstance.mGameResult = EGameResult.Lose;
		mGameLoseReason = reason;
		BallCenter center = mMap.GetCenter();
		if (center)
		{
			center.GetComponent<Rigidbody>().freezeRotation = true;
		}
		SoundMgr.PlaySoundEffect("Lose", 1.0F);
		SoundMgr.StopMusic(true);
		Invoke ("ChangeToResultState", 0.5F);
	}
	
	private void OnBallHitWall(object param)
	{
		// A cluster ball touching a wall loses the game, with two exceptions. A ball that has
		// lived less than 0.5 s is just deleted, and during a combo or spin the contact is
		// ignored.
		Ball ball = (Ball)param;
		
		if (ball.mLiveTime < 0.5F)
		{
			///删了吧，刚表生成的球撞墙了
			mMap.DeleteBall (ball, true);
		}
		else
		{
			if (mAnimating)
			{
				return;
			}
			
			GameObject eff = EffectCreator.CreateEffect("HitWall");
			EffectCreator.ScaleEffectAccordingToScreenRatio(eff);
			eff.transform.position = ball.transform.position + new Vector3(0,0,-0.01F);
			Vector3 wallDir = ball.transform.position - mMap.GetCenter().transform.position;
			// The effect is turned by whichever axis dominates the offset from the center. A
			// right-side hit turns it 180°, top −80° and bottom 80°, while a left-side hit leaves
			// it unrotated.
			if (Mathf.Abs (wallDir.x) > Mathf.Abs (wallDir.y))
			{
				if (wallDir.x > 0)
				{
					eff.transform.Rotate(0, 0, 180);
				}
			}
			else
			{
				if (wallDir.y > 0)
				{
					eff.transform.Rotate(0, 0, -80);
				}
				else
				{
					eff.transform.Rotate(0, 0, 80);
				}
			}
			GameObject.Destroy(eff, 4);
			
			OnGameLose("HitWall");
		}
	}
	#region spin item
	// 漩涡
	public void SpinWheel()
	{
		// The balls to remove are chosen before spinning. mAnimating pauses input and wall losses
		// until the coroutine ends.
		mAnimating = true;
		List<Ball> losingBallList = mMap.FindSpinLosingBalls ();
		StartCoroutine (SpinWheelProcess (losingBallList));
	}
	
	IEnumerator SpinWheelProcess(List<Ball> losingBallList)
	{
		m_OctopusAnimator.SetTrigger("vortex");
		GameObject eff = EffectCreator.CreateEffect("Spin");
		
		EffectCreator.ScaleEffectAccordingToScreenRatio(eff);
		eff.transform.position = mMap.GetCenter().transform.position + new Vector3(0, 0, -0.1F);
		SoundMgr.PlaySoundEffect ("UseSpinItem", 1.0F);
		GameObject.Destroy(eff, 5.0F);
		// Angular speed starts at 1 and grows 7% per frame until it reaches 35, about 53 frames.
		// It then decays 1% per frame above 2 and 10% per frame below 2, until it reaches 0.1.
		float speedUpFactor = 1.07F;
		Rigidbody centerRigidbody = mMap.GetCenter().GetComponent<Rigidbody>();
		Vector3 angularVelocity = centerRigidbody.angularVelocity;
		angularVelocity.z = 1;
		while (angularVelocity.z < 35)
		{
			angularVelocity.z *= speedUpFactor;
			centerRigidbody.angularVelocity = angularVelocity;
			yield return null;
		}
		
		// Losing balls are deleted at peak speed, between spin-up and slow-down.
		foreach (Ball ball in losingBallList)
		{
			mMap.DeleteBall (ball, true);
		}
		while (angularVelocity.z > 0.1)
		{
			if (angularVelocity.z < 2)
			{
				angularVelocity.z *= 0.9F;
			}
			else
			{
				angularVelocity.z *= 0.99F;
			}
			centerRigidbody.angularVelocity = angularVelocity;
			
			yield return null;
		}
		angularVelocity.z = 0;
		centerRigidbody.angularVelocity = angularVelocity;
		yield return null;
		
		mAnimating = false;
	}
	#endregion
	
	#region Tip
	private void OnAddStar(object param)
	{
	}
	#endregion Tip
	
	#region Button inputs
	public void OnReturnBtn()
	{
		// Fades out over 1.5 s, then loads the Menu scene with the flag set so it opens at the
		// level page.
		ScreenSwitchBlackout.Show(1.5f, ()=>{
			MenuMgr.sJumpToLevelPageAtStartup = true;
			UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
		});
	}

	public void OnShopBtn()
	{
		ShopMgr.Show (() => {
			Debug.Log ("Buy Success");
		}, () => {
			Debug.Log ("Buy Failed");
		});
	}

	public void OnShareBtn()
	{
		// Opens the share link taken from the current channel's info.
		Application.OpenURL(VersionInfo.CurChannelInfo().mShareUrl);
	}

	private void UseSpinToContinue()
	{
		// A fly ball still present is destroyed and the queue refilled, so the resumed board
		// starts with a shot ready.
		if (mFlyBall != null)
		{
			GameObject.Destroy(mFlyBall.gameObject);
			mFlyBall = null;
			Shooter.FillQueue();
		}

		// Undoes the loss so play can go on: result reset, reason cleared, rotation unfrozen, and
		// one spin item used.
		GameLogic.mInstance.mGameResult = EGameResult.NotYet;
		mGameLoseReason = string.Empty;
		BallCenter center = mMap.GetCenter();
		if (center)
		{
			center.GetComponent<Rigidbody>().freezeRotation = false;
		}
		ItemMgr.mInstance.UseItem(ItemMgr.SpinItemID);
	}
	#endregion Button inputs
}
