/*
 * Tests for a small platformer level: each test builds the level, moves or places the hero, steps
 * the game through Program.Apply, then checks position, facing, the animator's clip name,
 * GameContex flags, score and scene objects found by name. The hero field is the shared state:
 * Run, Put and the read-only helpers all go through it, so a test that calls Level.Build again
 * must reassign it before running more lines. Flags and positions are set before the lines they
 * should affect.
 */
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// Each test loads the example's scene and drives the hero with the example's input lines.
public class JobTests
{
	/// <summary>
	/// xUnit makes a new instance for every test, so each test starts from a freshly built level.
	/// </summary>
	PlayerController hero = Level.Build ();

	/// <summary>
	/// Apply gets the current hero, so reassigning the field redirects every later line.
	/// </summary>
	void Run (string line) { Program.Apply (hero, line); }
	void Put (float x, float y) { hero.transform.position = new Vector3 (x, y, 0); }
	float X { get { return hero.transform.position.x; } }
	float Y { get { return hero.transform.position.y; } }
	string Clip { get { return hero.GetComponent<tk2dSpriteAnimator> ().clipName; } }
	float Camera { get { return MainScene.Instance.cameraObj.position.x; } }
	/// <summary>
	/// Looks the enemy up by name on each call, so it always reads its current state, e.g. Enemy
	/// (2) finds "Enemy2".
	/// </summary>
	static EnemyController Enemy (int n) { return GameObject.Find ("Enemy" + n).GetComponent<EnemyController> (); }

	/// <summary>
	/// Checks done before each step and stops after 120 steps even if it never turns true; the
	/// test's following assertions then fail instead.
	/// </summary>
	void StepUntil (System.Func<bool> done)
	{
		for (int i = 0; i < 120 && !done (); i++)
			Engine.Step ();
	}

	/// <summary>
	/// A dead hero loses its controller and collider and gets a non-kinematic body, so 60 more
	/// frames must let it fall below the recorded height.
	/// </summary>
	void AssertPhysicsDeath ()
	{
		Assert.True (hero.playerDie);
		Assert.False (hero.GetComponent<BoxCollider2D> ().enabled);
		Assert.Null (hero.GetComponent<CharacterController2D> ());
		Assert.False (hero.GetComponent<Rigidbody2D> ().isKinematic);
		float y = Y;
		Run ("60");
		Assert.True (Y < y);
	}

	[Fact]
	public void RunsTurnsAndTheCameraFollowsRightOnly ()
	{
		Run ("Right 90");
		// Facing is read from the sign of localScale.x.
		Assert.True (X > 1.5f && hero.transform.localScale.x > 0);
		Assert.Equal ("QV5TSFdDbVxbX1ttHxQc", Clip);
		Assert.Equal (X, Camera);
		float camera = Camera;
		Run ("LeftArrow 200");
		Assert.True (hero.transform.localScale.x < 0);
		// After turning left the camera stays put while the hero ends 2.4 units left of it, to
		// three decimal places.
		Assert.Equal (camera, Camera);
		Assert.Equal (camera - 2.4f, X, 3);
		// Lines holding only a count are used where the test waits without pressing anything.
		Run ("10");
		Assert.Equal ("QV5TSFdDbVxbX1ttBAUeDA==", Clip);
	}

	/// <summary>
	/// Each row sets the three power flags, runs left for 5 frames and expects the matching running
	/// clip.
	/// </summary>
	[Theory]
	[InlineData (false, false, false, "QV5TSFdDbVxbX1ttHxQc")]
	[InlineData (true, false, false, "QV5TSFdDbUJHQUJXHz4AHAE=")]
	[InlineData (true, true, false, "U0deXVdFbUNHXw==")]
	[InlineData (true, true, true, "QkZTQ21DR18=")]
	public void RunningClipFollowsThePowerState (bool super, bool shooting, bool shield, string clip)
	{
		GameContex.isSupperMario = super;
		GameContex.isShooting = shooting;
		GameContex.isShield = shield;
		Run ("Left 5");
		Assert.Equal (clip, Clip);
	}

	[Fact]
	public void JumpsFromTheGroundOnlyAndLands ()
	{
		Run ("UpArrow 10");
		Assert.True (Y > 1f && !hero._controller.isGrounded);
		float velocity = hero._velocity.y;
		Run ("Jump 1");
		// A second jump while airborne must not raise the vertical velocity.
		Assert.True (hero._velocity.y < velocity);
		Run ("90");
		Assert.True (hero._controller.isGrounded);
		// 0.25 is the hero's resting height on the ground in these tests.
		Assert.Equal (0.25f, Y, 3);
		Run ("Jump 5");
		Assert.True (Y > 0.5f);
	}

	[Fact]
	public void HeldJumpBoostsOnItsTwelfthFrame ()
	{
		Run ("Jump 11");
		float velocity = hero._velocity.y;
		// 11 held frames stay below 6; the level is rebuilt so the 12-frame run starts from the
		// same ground state and must exceed that by more than 0.5.
		Assert.True (velocity < 6f);
		hero = Level.Build ();
		Run ("Jump 12");
		Assert.True (hero._velocity.y > velocity + 0.5f);
	}

	[Fact]
	public void DropsThroughTheOneWayPlatformOnly ()
	{
		// 1.25 is the top of the one-way platform: Down drops the hero to the ground, Down on the
		// ground changes nothing, and idling leaves it on the platform.
		Put (3.5f, 1.25f);
		Run ("DownArrow 30");
		Assert.Equal (0.25f, Y, 3);
		Run ("DownArrow 30");
		Assert.Equal (0.25f, Y, 3);
		Put (3.5f, 1.25f);
		Run ("10");
		Assert.Equal (1.25f, Y, 3);
	}

	[Fact]
	public void FallingBelowTheDeathLineKills ()
	{
		// Running right from here carries the hero past the edge and below -1.
		Put (25.5f, 0.25f);
		Run ("RightArrow 40");
		Run ("30");
		Assert.True (hero.playerDie && Y < -1f);
		Assert.Equal ("QV5TSFdDbVxbX1ttCQgX", Clip);
	}

	[Fact]
	public void StompKillsTheEnemyTheWayTheHeroFacesAndBounces ()
	{
		// Placed above Enemy1 and facing right by default, so the stomped enemy is pushed toward
		// +x; turning left first sends Enemy2 toward -x.
		Put (10, 1.5f);
		StepUntil (() => Enemy (1).enemyDie);
		Assert.True (hero._velocity.y > 0 && !hero.playerDie);
		Assert.True (Enemy (1).GetComponent<Rigidbody2D> ().velocity.x > 0);
		Run ("LeftArrow 1");
		Put (12, 1.5f);
		StepUntil (() => Enemy (2).enemyDie);
		Assert.True (hero._velocity.y > 0 && !hero.playerDie);
		Assert.True (Enemy (2).GetComponent<Rigidbody2D> ().velocity.x < 0);
	}

	[Fact]
	public void SideContactKillsASmallHero ()
	{
		Put (9.3f, 0.25f);
		Run ("RightArrow 30");
		Assert.False (Enemy (1).enemyDie);
		AssertPhysicsDeath ();
		Assert.Equal ("QV5TSFdDbVxbX1ttCQgX", Clip);
	}

	[Fact]
	public void ContactShrinksAPoweredHeroIntoTheGracePeriod ()
	{
		GameContex.isSupperMario = GameContex.isShooting = true;
		Put (9.3f, 0.25f);
		// Holding the key keeps it down across every StepUntil step.
		Input.Hold (KeyCode.RightArrow, true);
		StepUntil (() => !GameContex.isSupperMario);
		Assert.Equal ("QV5TSFdDbVxbX1ttBAUeDA==", Clip);
		Assert.False (GameContex.isShooting);
		// The active shield object marks the grace period, during which 90 further frames of
		// contact do not kill.
		Assert.True (hero.shieldObj.activeSelf);
		Run ("RightArrow 90");
		Assert.False (hero.playerDie);
	}

	[Fact]
	public void AShieldedHeroKillsWhatItTouches ()
	{
		GameContex.isShield = true;
		Put (9.3f, 0.25f);
		Run ("RightArrow 30");
		Assert.True (Enemy (1).enemyDie);
		Put (20, 0.25f);
		Run ("1");
		Assert.Null (GameObject.Find ("EnemyHoa1"));
		Assert.True (GameContex.isShield && !hero.playerDie);
	}

	[Fact]
	public void AHurtingTriggerKillsASmallHero ()
	{
		Put (21, 0.25f);
		Run ("1");
		AssertPhysicsDeath ();
	}

	[Fact]
	public void ADeadEnemyHurtsNobody ()
	{
		// Marking the enemy dead directly shows the hero can walk through it past x 10.
		Enemy (1).enemyDie = true;
		Put (9.3f, 0.25f);
		Run ("RightArrow 40");
		Assert.True (X > 10 && !hero.playerDie);
	}

	[Fact]
	public void PowerUpsGivePowerScoreAndTheEffect ()
	{
		Put (14, 0.25f);
		Run ("1");
		Assert.True (GameContex.isSupperMario);
		Assert.Null (GameObject.Find ("Item1"));
		Assert.Equal (hero.transform, GameObject.Find ("EffectAnItem(Clone)").transform.parent);
		GameObject text = GameObject.Find ("TextScore(Clone)");
		Assert.Equal ("1000", text.GetComponent<tk2dTextMesh> ().text);
		Assert.Equal (MainScene.Instance.Ins_Obj_Parent.transform, text.transform.parent);
		Put (15, 0.25f);
		Run ("1");
		Assert.True (GameContex.isShooting);
		Put (16, 0.25f);
		Run ("1");
		Assert.True (GameContex.isShield);
		// Three items at x 14, 15 and 16 give 1000 each.
		Assert.Equal (3000, GameContex.numScore);
	}

	[Fact]
	public void TheShootingItemOnlyPowersUpASmallHero ()
	{
		Put (15, 0.25f);
		Run ("1");
		Assert.True (GameContex.isSupperMario && !GameContex.isShooting);
		Assert.Equal (1000, GameContex.numScore);
	}

	[Fact]
	public void BumpingABrickGivesItsItemsAndHitsWhatRestsOnIt ()
	{
		Brick_Item_Controller brick = GameObject.Find ("Brick").GetComponent<Brick_Item_Controller> ();
		// Enemy2 and an extra ItemNam rest on top of the brick at x 18 before the bump.
		Enemy (2).transform.position = new Vector3 (18, 1.32f, 0);
		GameObject nam = (GameObject)Object.Instantiate (brick.item, new Vector3 (18.1f, 1.32f, 0), Quaternion.identity);
		Put (18, 0.25f);
		Run ("UpArrow 10");
		Assert.True (Enemy (2).enemyDie);
		Assert.Equal (-1f, nam.GetComponent<Item_Nam_Controller> ().normalizedHorizontalSpeed);
		// One copy from the bump plus the extra one placed before it.
		Assert.Equal (2, Engine.objects.Count (o => o.name == "ItemNam(Clone)"));
		Assert.False (brick.het_item);
		Run ("60");
		// The second bump only counts after readyHead is set again.
		MainScene.Instance.readyHead = true;
		Run ("UpArrow 10");
		Assert.Equal (3, Engine.objects.Count (o => o.name == "ItemNam(Clone)"));
		Assert.True (brick.het_item);
	}

	[Fact]
	public void ShootsOnlyWithTheShootingPower ()
	{
		Run ("Shoot 1");
		Assert.Null (GameObject.Find ("Bullet(Clone)"));
		GameContex.isShooting = true;
		Run ("LeftArrow 1");
		float x = X;
		Run ("Shoot 1");
		GameObject bullet = GameObject.Find ("Bullet(Clone)");
		Assert.Equal (MainScene.Instance.Ins_Obj_Parent.transform, bullet.transform.parent);
		// Facing left, the bullet appears more than 0.2 left of the hero and moves at -0.68.
		Assert.True (bullet.transform.position.x < x - 0.2f);
		Assert.Equal (-0.68f, bullet.GetComponent<BulletPlayer_Controller> ().normalizedHorizontalSpeed);
		hero = Level.Build ();
		GameContex.isShooting = true;
		// The shoot button is pressed by calling its pointer-down handler directly before running
		// right.
		GameObject.Find ("btn_PlayerShoot").GetComponent<ButtonController> ().OnPointerDown (new PointerEventData ());
		Run ("Right 60");
		Run ("60");
		Assert.True (hero._velocity.x < 1f);
	}

	[Fact]
	public void PipesTakeTheHeroInOnlyFromTheirMouths ()
	{
		Run ("Right 1");
		Put (23, 0.25f);
		Run ("1");
		Put (22, 0.25f);
		Run ("1");
		Run ("Right 1");
		Put (23, 0.25f);
		// At x 23 Down leaves nextLevel at 0 while Right sets it to 2.
		Run ("Down 1");
		Assert.Equal (0, GameContex.nextLevel);
		Run ("Right 1");
		Assert.Equal (2, GameContex.nextLevel);
		Assert.True (MainScene.Instance.isStopClick);
		Assert.Null (hero.GetComponent<CharacterController2D> ());
		Assert.False (hero.GetComponent<BoxCollider2D> ().enabled);
		// Console.Error is captured during the 10 frames after entry and restored before the
		// check.
		System.IO.TextWriter error = System.Console.Error;
		System.IO.StringWriter log = new System.IO.StringWriter ();
		System.Console.SetError (log);
		Run ("10");
		System.Console.SetError (error);
		Assert.DoesNotContain ("MissingReferenceException", log.ToString ());
		hero = Level.Build ();
		// At x 24.5, Right then Down sets nextLevel to 3.
		Put (24.5f, 0.25f);
		Run ("Right 1");
		Run ("Down 1");
		Assert.Equal (3, GameContex.nextLevel);
	}

	[Fact]
	public void TouchingThePoleLowersTheFlagAndSetsTheNextLevel ()
	{
		// 100 idle frames from x 34 lower the flag to local height 0.
		Put (34, 0.25f);
		Run ("100");
		Assert.Equal (2, GameContex.nextLevel);
		Assert.Equal (0f, GameObject.Find ("Flag").transform.localPosition.y);
	}
}
