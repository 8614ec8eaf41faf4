// The game's prefabs: the ball and the core (BallPrefabs/), the ice background, each level's scene background with its
// fish and bubbles (SceneBg/<map name of the Level table>), the centre fish and score-star effect the scene's fields
// hold, and a blank placeholder for every effect EffectCreator makes. Sprites come from Balls/ (64 px at 100 px a
// unit: 0.64 units, GameMap's ball spacing) or are blank.
using UnityEngine;

public static partial class Prefabs
{
	static readonly string[] sGameSceneBgs = { "Bg_1", "Bg_2" };
	static readonly string[] sGameEffects = { "BallCollisionAlert", "BallTail", "CenterBreak", "ChangeColor", "Combo", "Compliment_1",
		"Compliment_2", "Compliment_3", "HitBallNoCombo", "HitBomb", "HitWall", "IceBreak", "IcyBombExplode", "Spin", "SplitBall",
		"StarGlow", "StarGlow2", "Win" };

	static void RegisterGame()
	{
		// A ball at local scale 1 under the core (GameMap sets it); its collider is the sprite's circle.
		Resources.RegisterPrefab("BallPrefabs/Ball", () => {
			GameObject go = Kit.Obj("Ball", null);
			go.layer = LayerMask.NameToLayer("Ball");
			SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
			sr.sprite = Kit.Sprite("Balls/Rand");
			go.AddComponent<SphereCollider>().radius = sr.sprite.bounds.size.x * 0.5f;
			go.AddComponent<Rigidbody>().isKinematic = true;
			Ball ball = go.AddComponent<Ball>();
			ball.m_MaskLayer = Kit.SpriteObj("Mask", go.transform, new Vector3(0f, 0f, -0.01f), null);
			ball.m_MaskLayerFramAnim = ball.m_MaskLayer.gameObject.AddComponent<FrameAnim>();
			ball.m_MaskLayer.gameObject.SetActive(false);
			return go;
		});

		// The core: spins about z only; the fish slots for one, two and three centre fish.
		Resources.RegisterPrefab("BallPrefabs/Center", () => {
			GameObject go = Kit.Obj("Center", null, typeof(BallCenter));
			go.layer = LayerMask.NameToLayer("BallCenter");
			go.AddComponent<SpriteRenderer>().sprite = Kit.Sprite("Textures/Center");
			go.AddComponent<SphereCollider>().radius = 0.64f;
			Rigidbody rb = go.AddComponent<Rigidbody>();
			rb.useGravity = false;
			rb.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
			Kit.Obj("FishPos_1", go.transform, new Vector3(0f, 0f, -0.2f));
			Kit.Obj("FishPos_2_1", go.transform, new Vector3(-0.3f, 0f, -0.2f)).transform.localScale = 0.8f * Vector3.one;
			Kit.Obj("FishPos_2_2", go.transform, new Vector3(0.3f, 0f, -0.2f)).transform.localScale = 0.8f * Vector3.one;
			Kit.Obj("FishPos_3_1", go.transform, new Vector3(0f, 0.3f, -0.2f)).transform.localScale = 0.7f * Vector3.one;
			Kit.Obj("FishPos_3_2", go.transform, new Vector3(-0.3f, -0.2f, -0.2f)).transform.localScale = 0.7f * Vector3.one;
			Kit.Obj("FishPos_3_3", go.transform, new Vector3(0.3f, -0.2f, -0.2f)).transform.localScale = 0.7f * Vector3.one;
			return go;
		});

		Resources.RegisterPrefab("BallPrefabs/Ice Background", () => Kit.SpriteObj("Ice Background", null, Vector3.zero, "Textures/IceBackground").gameObject);

		// Each scene background: two fish swimming and two bubbles rising (one of them a big one).
		foreach (string bg in sGameSceneBgs)
		{
			string name = bg;
			Resources.RegisterPrefab("SceneBg/" + name, () => {
				GameObject go = Kit.SpriteObj(name, null, Vector3.zero, "Textures/SceneBg_" + name).gameObject;
				Kit.SpriteObj("Fish_1", go.transform, new Vector3(-2f, 3f, 0f), "Textures/BgFish_1").gameObject.AddComponent<Fish>();
				Kit.SpriteObj("Fish_2", go.transform, new Vector3(1.5f, -2.5f, 0f), "Textures/BgFish_2").gameObject.AddComponent<Fish>();
				Kit.SpriteObj("Bubble_1", go.transform, Vector3.zero, "Textures/Bubble").gameObject.AddComponent<bubble>();
				GameObject big = Kit.SpriteObj("Bubble_2", go.transform, Vector3.zero, "Textures/Bubble").gameObject;
				big.tag = "Bigbubbles";
				big.AddComponent<bubble>();
				return go;
			});
		}

		// FishMgr.m_StarPrefab: the fish that sits in the core, one per star.
		Resources.RegisterPrefab("Game/CenterFish", () => {
			GameObject go = Kit.SpriteObj("CenterFish", null, Vector3.zero, "Textures/CenterFish").gameObject;
			go.AddComponent<CenterFish>().m_Animatior = go.AddComponent<Animator>();
			return go;
		});
		Resources.RegisterPrefab("Game/ScorePassStarEffect", () => Kit.Obj("ScorePassStarEffect", null));

		foreach (string effect in sGameEffects)
		{
			string name = effect;
			Resources.RegisterPrefab("Effects/" + name, () => name == "BallTail" ? Kit.Obj(name, null, typeof(ParticleSystem)) : Kit.Obj(name, null));
		}
	}
}
