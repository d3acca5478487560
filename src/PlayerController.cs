/*
 * Drives the player character each frame: it reads arrow keys and on-screen button flags, turns
 * them into velocity for the CharacterController2D, plays the matching tk2d animation, scrolls the
 * camera, and probes enemies and bricks with linecasts. Power-up, shield, shooting and level state
 * live in the static GameContex. Trigger pickups and enemy contacts change that state, and Update
 * reads it to choose animations. Button handlers only set flags or velocity for the next Update to
 * consume. Death, pipe entry and winning hand control to coroutines, and
 * MainScene.Instance.isStopClick locks input once any of them starts.
 */
using UnityEngine;
using System.Collections;
using PriraDor;
using Prime31;

public class PlayerController : MonoBehaviour
{

	[HideInInspector]
	private float normalizedHorizontalSpeed;

	// MOVEMENT CONSTANTS
	public float gravity = -25f;
	public float runSpeed = 6f;
	public float groundDamping = 2f; // how fast do we change direction? higher means faster
	public float inAirDamping = 5f;
	public float jumpHeight = 2f;
	public CharacterController2D _controller;
	private tk2dSpriteAnimator _animator;
	private RaycastHit2D _lastControllerColliderHit;
	/// <summary>
	/// Carried between frames. After each move it is replaced by the velocity the controller
	/// actually achieved, so motion that was blocked does not accumulate.
	/// </summary>
	public Vector3 _velocity;
	/// <summary>
	/// Leftmost x the player may occupy: the left camera marker's offset plus the camera x plus
	/// 0.1. It is refreshed whenever the camera follows the player.
	/// </summary>
	float postLeftCamera_Cache;
	/// <summary>
	/// Fall-death height, fixed in Awake from the camera's starting y. Dropping below it sets
	/// playerDie.
	/// </summary>
	float postPlayer_DieY;
	/// <summary>
	/// True during the short invulnerability after shrinking. Finish_BaoVe clears it one second
	/// after it starts.
	/// </summary>
	bool baovePlayer = false;
	public bool playerDie = false;
	public GameObject bullet_Obj;
	bool isLeft, isRight, isJump, isShoot, isJumpX2;
	/// <summary>
	/// Allows the long-press jump. It is set only when the jump press began on the ground, and it
	/// is cleared by release, by the big jump itself, or by hitting a brick from below.
	/// </summary>
	public bool isOkPressX2;
	/// <summary>
	/// Counts onPressed calls since the last release. The big jump fires on exactly the twelfth
	/// call.
	/// </summary>
	int timePressJump;
	/// <summary>
	/// Shooting cooldown gate, cleared on each shot. ReadyShootAgain is what sets it back.
	/// </summary>
	bool readyShootAgain = true;
	/// <summary>
	/// Pipe the right and down button handlers check. They enter it only when its orientation flag
	/// matches the button.
	/// </summary>
	public GameObject matCongTrigger;
	/// <summary>
	/// Once set, Update returns at once, so only the pipe coroutines move the player.
	/// </summary>
	bool isTriggerMatCong;
	public GameObject shieldObj;

	void Awake ()
	{
		// MainScene.Instance must already exist when Awake runs. This value is computed once, 0.5
		// below the left marker's y plus the camera's starting y; for example, marker y -3 and
		// camera y 0 give a death line at -3.5.
		postPlayer_DieY = MainScene.Instance.postLeftCamera.localPosition.y
			+ MainScene.Instance.cameraObj.localPosition.y - 0.5f;

		_animator = GetComponent <tk2dSpriteAnimator> ();
		_controller = GetComponent <CharacterController2D> ();
		// onControllerCollider returns on flat ground (normal y exactly 1) and the two trigger
		// handlers have empty bodies, so contact logic lives in OnTriggerEnter2D and in the
		// linecasts in Update.
		_controller.onControllerCollidedEvent += onControllerCollider;
		_controller.onTriggerEnterEvent += onTriggerEnterEvent;
		_controller.onTriggerExitEvent += onTriggerExitEvent;
	}

	void Start ()
	{
		// Initial left clamp. Update recomputes the same sum whenever the camera moves.
		postLeftCamera_Cache = MainScene.Instance.postLeftCamera.localPosition.x
			+ MainScene.Instance.cameraObj.localPosition.x + 0.1f;

		// Down and up events set or clear the flags that Update polls. Jump also gets onPressed
		// for the long-press jump.
		MainScene.Instance.btn_PlayerLeft.onDown.AddListener(Btn_PlayerLeftDown);
		MainScene.Instance.btn_PlayerRight.onDown.AddListener(Btn_PlayerRightDown);
		MainScene.Instance.btn_PlayerJump.onDown.AddListener(Btn_PlayerJumpDown);
		MainScene.Instance.btn_PlayerDown.onDown.AddListener(Btn_PlayerDownDown);
		MainScene.Instance.btn_PlayerShoot.onDown.AddListener(Btn_PlayerShootDown);

		MainScene.Instance.btn_PlayerLeft.onUp.AddListener(Btn_PlayerLeftUp);
		MainScene.Instance.btn_PlayerRight.onUp.AddListener(Btn_PlayerRightUp);
		MainScene.Instance.btn_PlayerJump.onUp.AddListener(Btn_PlayerJumptUp);
		MainScene.Instance.btn_PlayerJump.onPressed.AddListener(Btn_PlayerJumpPress);
		MainScene.Instance.btn_PlayerDown.onUp.AddListener(Btn_PlayerDownUp);
		MainScene.Instance.btn_PlayerShoot.onUp.AddListener(Btn_PlayerShootUp);
	}

	void onControllerCollider (RaycastHit2D hit)
	{
		if (hit.normal.y == 1f)
		{
			return;
		}
	}


	void onTriggerEnterEvent (Collider2D col)
	{
	}


	void onTriggerExitEvent (Collider2D col)
	{
	}

	void OnTriggerEnter2D (Collider2D col)
	{
		// Each branch compares the collider's tag with a decoded string. This branch grants the
		// super state, lowers jumpHeight to 1.2, awards 1000 points and destroys the item.
		if (col.tag == EncryptManager.getInstance().decode("f1NfbmJZXV9VRV0="))
		{		
			SoundManager.ToSupper ();
			GameContex.isSupperMario = true;

			MainScene.Instance.InstanceTextScore(1000, col.transform.position);
			_animator.Play(EncryptManager.getInstance().decode("QV5TSFdDbUJHQUJXHz4bDQMK"));
			jumpHeight = 1.2f;
			Destroy(col.gameObject);
			// The effect is created at the origin, then parented to the player with a zero local
			// position, so it appears on the player and follows it.
			GameObject itemEffect = (GameObject)Instantiate(MainScene.Instance.effectAnItem, Vector3.zero, Quaternion.identity );
			Transform effectTransform = itemEffect.transform;
			effectTransform.parent = transform;
			effectTransform.localPosition = Vector3.zero;
		}
		else if (col.tag == EncryptManager.getInstance().decode("eV1T"))
		{			
			// A second pickup of this kind while already super grants shooting instead. Otherwise
			// it acts like the previous branch.
			if(GameContex.isSupperMario){
				SoundManager.Trigger_Item();
				GameContex.isShooting = true;
				MainScene.Instance.InstanceTextScore(1000, col.transform.position);
				_animator.Play(EncryptManager.getInstance().decode("U0deXVdFbVhWXVc="));
			}
			else{
				SoundManager.ToSupper();
				GameContex.isSupperMario = true;
				MainScene.Instance.InstanceTextScore(1000, col.transform.position);
				_animator.Play(EncryptManager.getInstance().decode("QV5TSFdDbUJHQUJXHz4bDQMK"));
				jumpHeight = 1.2f;
			}
			Destroy(col.gameObject);
			GameObject itemEffect = (GameObject)Instantiate(MainScene.Instance.effectAnItem, Vector3.zero, Quaternion.identity );
			Transform effectTransform = itemEffect.transform;
			effectTransform.parent = transform;
			effectTransform.localPosition = Vector3.zero;
		}
		else if (col.tag == EncryptManager.getInstance().decode("YlNd")) 
		{
			// Grants the shield, which turns enemy contact into the enemy's death instead of the
			// player's, and starts a timed coroutine.
			SoundManager.Trigger_Item();

			GameContex.isShield = true;

			MainScene.Instance.InstanceTextScore(1000, col.transform.position);
			_animator.Play(EncryptManager.getInstance().decode("QkZTQ21YVl1X"));
			Destroy(col.gameObject);
			StartCoroutine(EncryptManager.getInstance().decode("Y1dfXkRUYVlbVF5WPhUTGw=="));

			GameObject itemEffect = (GameObject)Instantiate(MainScene.Instance.effectAnItem, Vector3.zero, Quaternion.identity );
			Transform effectTransform = itemEffect.transform;
			effectTransform.parent = transform;
			effectTransform.localPosition = Vector3.zero;
		}
		else if (col.tag == EncryptManager.getInstance().decode("cl1Gcl0=")) 
		{
			// Finds the object named by a decoded prefix plus the current level number and makes
			// it move down. With curLevel 3 the name ends in "3" and nextLevel becomes 4.
			GameObject cotCoGO = GameObject.Find (
				EncryptManager.getInstance ().decode ("fVNxXn5URFRe") + GameContex.curLevel);
			cotCoGO.GetComponent <CotCoControler> ().LaCo_MoveDown ();
			StartCoroutine(EncryptManager.getInstance().decode("YV5TSFdDZVhc"));
			GameContex.nextLevel = GameContex.curLevel + 1;
		}
		else if (col.tag == EncryptManager.getInstance().decode("eV1TcFxlWlhG")
			|| col.tag == EncryptManager.getInstance().decode("c0deXVdFd19XXEs=")) 
		{
			// Enemy contact does nothing while the post-shrink invulnerability lasts.
			if (!baovePlayer) {

				if (GameContex.isShield) {
					// With the shield the enemy dies. This requires an EnemyHoaController on the
					// collider's object.
					col.gameObject.GetComponent<EnemyHoaController> ().EnemyHoa_Die ();

				} else {
					// A hit always removes shooting. A super player shrinks and becomes briefly
					// invulnerable, and a small player dies.
					GameContex.isShooting = false;
					if (GameContex.isSupperMario) {
	                    _animator.Play(EncryptManager.getInstance().decode("QV5TSFdDbVxbX1ttBAUeDA=="));
						GameContex.isSupperMario = false;
						SoundManager.ToSmall ();
						jumpHeight = 1.2f;
						baovePlayer = true;
						shieldObj.SetActive(true);
						StartCoroutine (EncryptManager.getInstance ().decode ("d1tcWEFZbXNTXmRX"));
					} else {
						// Death sequence: the collider is disabled and the CharacterController2D
						// destroyed so the Rigidbody2D takes over. A push, an upward velocity and
						// a spin then send the sprite tumbling, and playerDie routes later Update
						// calls to the dead branch.
						GetComponent<BoxCollider2D> ().enabled = false;
						GetComponent<tk2dSprite> ().SortingOrder = 5;
						playerDie = true;
						Destroy (_controller);
						GetComponent<Rigidbody2D>().isKinematic = false;
						GetComponent<Rigidbody2D> ().gravityScale = 1f;
						GetComponent<Rigidbody2D> ().AddForce (new Vector2 (5f, 6f));
						GetComponent<Rigidbody2D> ().velocity = new Vector2 (1f, 3f);
						GetComponent<Rigidbody2D> ().AddTorque (-26f);
					}
				}
			}
		}
	}

	/// <summary>
	/// Ends the post-shrink invulnerability one second after it starts by hiding shieldObj and
	/// clearing baovePlayer.
	/// </summary>
	IEnumerator Finish_BaoVe(){
		yield return new WaitForSeconds (1f);
		shieldObj.SetActive (false);
		baovePlayer = false;
	}

	void Update ()
	{
		// Once the hero enters a pipe, its controller is destroyed and the pipe's coroutines move it.
		if (isTriggerMatCong)
			return;
		if (!playerDie){
			// Zeroing vertical speed on the ground keeps gravity from building up while standing.
			if( _controller.isGrounded )
				_velocity.y = 0;
					
			// Right takes priority over left, left over shoot, and shoot over idle. Keyboard keys
			// and on-screen flags are interchangeable.
			if( Input.GetKey( KeyCode.RightArrow ) || isRight ) {
				normalizedHorizontalSpeed = 0.66f;
				// Facing is the sign of localScale.x. Flipping it mirrors the sprite, and the
				// shoot handler reads it to pick the bullet direction.
				if( transform.localScale.x < 0f )
					transform.localScale = new Vector3( -transform.localScale.x, transform.localScale.y, transform.localScale.z );

				// Ground animations are chosen in the order shield, shooting, super, small. In the
				// air the current animation keeps playing.
				if (_controller.isGrounded) {
					if (GameContex.isShield) {
						_animator.Play(EncryptManager.getInstance().decode("QkZTQ21DR18="));
					} else if (GameContex.isShooting) {
						_animator.Play (EncryptManager.getInstance ().decode ("U0deXVdFbUNHXw=="));
					} else if (GameContex.isSupperMario) {
						_animator.Play(EncryptManager.getInstance().decode("QV5TSFdDbUJHQUJXHz4AHAE="));
					} else {
						_animator.Play(EncryptManager.getInstance().decode("QV5TSFdDbVxbX1ttHxQc"));
					}
				}
			}
			else if( Input.GetKey( KeyCode.LeftArrow ) || isLeft) {
				normalizedHorizontalSpeed = -0.66f;
				if( transform.localScale.x > 0f )
					transform.localScale = new Vector3( -transform.localScale.x, transform.localScale.y, transform.localScale.z );

				if (_controller.isGrounded) {
					if (GameContex.isShield) {
						_animator.Play(EncryptManager.getInstance().decode("QkZTQ21DR18="));
					} else if (GameContex.isShooting) {
						_animator.Play (EncryptManager.getInstance ().decode ("U0deXVdFbUNHXw=="));
					} else if (GameContex.isSupperMario) {
						_animator.Play(EncryptManager.getInstance().decode("QV5TSFdDbUJHQUJXHz4AHAE="));
					} else {
						_animator.Play(EncryptManager.getInstance().decode("QV5TSFdDbVxbX1ttHxQc"));
					}
				}
			} 
			else if (isShoot) {
				// Shooting stops horizontal input and plays its animation, even in mid-air.
				normalizedHorizontalSpeed = 0;
				_animator.Play (EncryptManager.getInstance ().decode ("U0deXVdFbUJaXl1G"));
			}
			else {
				normalizedHorizontalSpeed = 0;
				if (_controller.isGrounded) {
					if (GameContex.isShield) {
						_animator.Play(EncryptManager.getInstance().decode("QkZTQ21YVl1X"));
					} else if (GameContex.isShooting) {
						_animator.Play (EncryptManager.getInstance ().decode ("U0deXVdFbVhWXVc="));
					} else if (GameContex.isSupperMario) {
						_animator.Play(EncryptManager.getInstance().decode("QV5TSFdDbUJHQUJXHz4bDQMK"));
					} else {
						_animator.Play(EncryptManager.getInstance().decode("QV5TSFdDbVxbX1ttBAUeDA=="));
					}
				}
			}

			// we can only jump whilst grounded
			if( _controller.isGrounded && Input.GetKeyDown( KeyCode.UpArrow ) || _controller.isGrounded && isJump) {
				// Launch speed is sqrt(1.8 * jumpHeight * -gravity). Defaults of 2 and -25 give
				// sqrt(90), about 9.49; after jumpHeight drops to 1.2 it is sqrt(54), about 7.35.
				_velocity.y = Mathf.Sqrt( 1.8f * jumpHeight * -gravity );

				if (GameContex.isShield) {
					_animator.Play(EncryptManager.getInstance().decode("QkZTQ21bR1xC"));
				} else if (GameContex.isShooting) {
					_animator.Play (EncryptManager.getInstance ().decode ("U0deXVdFbVtHXEI="));
				} else if (GameContex.isSupperMario) {
					_animator.Play(EncryptManager.getInstance().decode("QV5TSFdDbUJHQUJXHz4YHAIf"));
				} else {
					_animator.Play(EncryptManager.getInstance().decode("QV5TSFdDbVxbX1ttBxQfGQ=="));
				}
				// Clearing isJump consumes the press. A press made in the air stays pending and
				// fires on landing if the button is still held.
				isJump = false;
			}


			// apply horizontal speed smoothing it
			float smoothedMovementFactor = _controller.isGrounded ? groundDamping : inAirDamping;
			// Moves x part of the way to the target each frame. With a target of 3.96, ground
			// damping 2 and a 0.016 s frame, t is 0.032, so from rest x reaches about 0.13.
			_velocity.x = Mathf.Lerp( _velocity.x, normalizedHorizontalSpeed * runSpeed, Time.deltaTime * smoothedMovementFactor );

			// apply gravity before moving
			_velocity.y += gravity * 0.8f * Time.deltaTime;

			
			// On the ground, holding down triples the small downward speed gravity just added. It
			// also lets the controller pass through one-way platforms this frame, so the player
			// drops through them.
			if(_controller.isGrounded && Input.GetKey(KeyCode.DownArrow)){
				_velocity.y *= 3f;
				_controller.ignoreOneWayPlatformsThisFrame = true;
			}

			_controller.move( _velocity * Time.deltaTime );

			// The camera follows only when the player is moving right or idle and is at or past
			// the camera's x, so it never scrolls back left.
			if (normalizedHorizontalSpeed >= 0) {
				if (gameObject.transform.localPosition.x >= MainScene.Instance.cameraObj.localPosition.x) {
					MainScene.Instance.cameraObj.localPosition 
						= new Vector3 (gameObject.transform.localPosition.x, MainScene.Instance.cameraObj.localPosition.y, -10f);

					postLeftCamera_Cache = MainScene.Instance.postLeftCamera.localPosition.x
						+ MainScene.Instance.cameraObj.localPosition.x + 0.1f;
				}
			}

			// Keeps the player from walking off the left edge of the view. Note that z is forced
			// to 0.
			if (gameObject.transform.localPosition.x < postLeftCamera_Cache) {
				gameObject.transform.localPosition 
					= new Vector3 (postLeftCamera_Cache, gameObject.transform.localPosition.y, 0);
			}
				
			// Adopts the velocity the controller achieved, so a wall or ceiling cancels the
			// matching component.
			_velocity = _controller.velocity;

			// Falling below the death line marks the player dead without the tumbling sequence.
			if (transform.localPosition.y < postPlayer_DieY && !isTriggerMatCong) {
				playerDie = true;
			}

//			Trigger khi player di chuyen ngang cham chuot: Bat dau.
			for (int i = -1; i < 2; i++) {
				
				// Three vertical probes against the enemy mask, at x offsets -0.138, 0 and 0.138.
				// Each runs from 0.11 above to 0.45 below the player's position.
				RaycastHit2D hit2d;
				hit2d = Physics2D.Linecast (
					new Vector2 (transform.position.x + 0.138f * i
						, transform.position.y + 0.11f), 
					new Vector2 (transform.position.x + 0.138f * i
						, transform.position.y - 0.45f), 
					MainScene.Instance.layerEnemy
				);

				if (hit2d && hit2d.collider != null) {
					// Layer 14 hits with this tag are stomped when the player is airborne and the
					// enemy alive, or when the enemy is already dead. Their EnemyController sits
					// on the collider's parent.
					if (hit2d.collider.transform.gameObject.layer == 14 && hit2d.collider.transform.gameObject.tag 
						== EncryptManager.getInstance().decode("WVdTVW1UXFRfSA==")) {

						if (!_controller.isGrounded && !hit2d.collider.transform.parent.GetComponent <EnemyController> ().enemyDie ||
							hit2d.collider.transform.parent.GetComponent <EnemyController> ().enemyDie) {

							if(!GameContex.isShield && !baovePlayer && hit2d && hit2d.collider != null) {
								if (!_controller.isGrounded && !hit2d.collider.transform.parent.GetComponent <EnemyController> ().enemyDie ||
									hit2d.collider.transform.parent.GetComponent <EnemyController> ().enemyDie) {

									// Bounce speed is sqrt(0.28 * jumpHeight * 25): about 3.74
									// with jumpHeight 2, or 2.90 with 1.2. Moving at once lifts
									// the player off the enemy in the same frame.
									_velocity.y = Mathf.Sqrt( 0.28f * jumpHeight * -gravity );
									_controller.move( _velocity * Time.deltaTime );

									if (!playerDie) {
										// Passes whether the player faces left, so the enemy can
										// react in that direction.
										if (transform.localScale.x < 0f)
											hit2d.collider.transform.parent.GetComponent <EnemyController> ().EnemyDie (true);
										else
											hit2d.collider.transform.parent.GetComponent <EnemyController> ().EnemyDie (false);
										
									}
								}
							}
							// Skips the side-contact check for this probe, so a stomp is not also
							// counted as a hit, even when the shield or invulnerability prevented
							// the bounce.
							continue;
						}
					}

					// Layer 11 hits with either tag hurt the player unless the player is
					// invulnerable or the enemy is dead. The shield turns such a hit into a kill
					// instead.
					if (hit2d.collider.transform.gameObject.layer == 11) {
						if (hit2d.collider.transform.gameObject.tag == EncryptManager.getInstance().decode("dFxXXEs=") ||
							hit2d.collider.transform.gameObject.tag == EncryptManager.getInstance().decode("dFxXXEsD")) {

							if(!baovePlayer && !hit2d.collider.transform.gameObject.GetComponent <EnemyController> ().enemyDie) {
								if (GameContex.isShield) {
									hit2d.collider.transform.gameObject.GetComponent <EnemyController> ().EnemyDie_TriggerHead ();

								} else {
									GameContex.isShooting = false;
									if (GameContex.isSupperMario) {
										_animator.Play(EncryptManager.getInstance().decode("QV5TSFdDbVxbX1ttBAUeDA=="));
										SoundManager.ToSmall ();
										GameContex.isSupperMario = false;
										jumpHeight = 1.2f;
										baovePlayer = true;
										shieldObj.SetActive(true);
										StartCoroutine (EncryptManager.getInstance ().decode ("d1tcWEFZbXNTXmRX"));
									} else if (!hit2d.collider.transform.gameObject.GetComponent <EnemyController> ().enemyDie) {
										// Same death sequence as in OnTriggerEnter2D.
										playerDie = true;
										GetComponent<BoxCollider2D> ().enabled = false;
										GetComponent<tk2dSprite> ().SortingOrder = 5;
										Destroy (_controller);
										GetComponent<Rigidbody2D>().isKinematic = false;
										GetComponent<Rigidbody2D> ().gravityScale = 1f;
										GetComponent<Rigidbody2D> ().AddForce (new Vector2 (5f, 6f));
										GetComponent<Rigidbody2D> ().velocity = new Vector2 (1f, 3f);
										GetComponent<Rigidbody2D> ().AddTorque (-26f);
									}
								}
							}
						}
					}
				}
			}
//			Trigger khi player di chuyen ngang cham chuot: Ket thuc.

//			Trigger tren dau trung cam than: Bat dau.
			for (int i = -1; i < 2; i++) {

				// The centre probe starts higher (0.316) than the side probes (0.256). All end 0.1
				// above the position, so they detect only what is just over the head.
				float headRayTop;

				if (i == 0)
					headRayTop = 0.316f;
				else 
					headRayTop = 0.256f;
				
				RaycastHit2D hit2d = Physics2D.Linecast (
					new Vector3 (transform.position.x + 0.1398f * i
						, transform.position.y + headRayTop), 
					new Vector3 (transform.position.x + 0.1398f * i
						, transform.position.y + 0.1f), 
					MainScene.Instance.mask_HeadTrigger);

				if (hit2d.collider != null 
					&& hit2d.collider.transform.gameObject.tag == EncryptManager.getInstance().decode("c0BbUlk=")) {

					// Hitting a brick from below cancels the pending long-press jump.
					isOkPressX2 = false;
					// readyHead is shared through MainScene and cleared after the first bump, so
					// the three probes bump at most one brick per frame. ReadyHead sets it again
					// 0.38 seconds after it starts.
					if (MainScene.Instance.readyHead) {
						hit2d.collider.transform.gameObject.GetComponent <Brick_Item_Controller> ().TriggerHead ();

						// While the brick still has items, the bump also kills an enemy standing
						// on it and calls Change_normalizedHorizontalSpeed on any item on it.
						if (!hit2d.collider.transform.gameObject.GetComponent <Brick_Item_Controller> ().het_item) {
							if (hit2d.collider.transform.gameObject.GetComponent <Brick_Item_Controller> ().enemyOnBrick != null) {
								hit2d.collider.transform.gameObject.GetComponent <Brick_Item_Controller> ().enemyOnBrick
									.GetComponent <EnemyController> ().EnemyDie_TriggerHead ();	
							}

							if (hit2d.collider.transform.gameObject.GetComponent <Brick_Item_Controller> ().namOnBrick != null) {
								hit2d.collider.transform.gameObject.GetComponent <Brick_Item_Controller> ().namOnBrick
									.GetComponent<Item_Nam_Controller> ().Change_normalizedHorizontalSpeed ();
							}
						}
						MainScene.Instance.readyHead = false;
						StartCoroutine (EncryptManager.getInstance().decode("Y1dTVUt5V1BW"));
					}
				}
			}
//			Trigger tren dau trung cam than: Ket thuc.
		}
		else{
			// This dead branch runs every frame, so it replays the animation and starts the
			// decoded coroutine again each time.
			_animator.Play (EncryptManager.getInstance ().decode("QV5TSFdDbVxbX1ttCQgX"));
			StartCoroutine (EncryptManager.getInstance ().decode("YV5TSFdDdlhX"));
		}
	}

    IEnumerator ReadyHead()
    {
        yield return new WaitForSeconds(0.38f);
        MainScene.Instance.readyHead = true;
    }

	/// <summary>
	/// Fifteen seconds after it starts, it starts another coroutine and restores the animation for
	/// the remaining state, checking shooting, then super, then small.
	/// </summary>
	IEnumerator RemoveShieldStar() {
		yield return new WaitForSeconds (15);
		StartCoroutine (EncryptManager.getInstance ().decode ("YlpbVF5VYUVTQ21mAicTBRwK"));
		if (GameContex.isShooting) {
			_animator.Play (EncryptManager.getInstance().decode("U0deXVdFbVhWXVc="));
		} else if (GameContex.isSupperMario) {
			_animator.Play (EncryptManager.getInstance().decode("QV5TSFdDbUJHQUJXHz4bDQMK"));
		} else {
			_animator.Play (EncryptManager.getInstance().decode("QV5TSFdDbVxbX1ttBAUeDA=="));
		}
	}

	/// <summary>
	/// Clears the shield one second after it starts.
	/// </summary>
	IEnumerator ShieldStar_ToFalse() {
		yield return new WaitForSeconds (1);
		GameContex.isShield = false;
	}
		
	public void Btn_PlayerLeftDown()
	{
		// Handlers that start actions are ignored once isStopClick is set by death, pipe entry or
		// winning.
		if (!MainScene.Instance.isStopClick) {
			isLeft = true;
			SoundManager.PlayClickButton ();
		}
	}

	public void Btn_PlayerLeftUp()
	{
		// Release handlers skip the isStopClick check, so flags are still cleared after input is
		// locked.
		isLeft = false;
	}	

	public void Btn_PlayerRightDown()
	{
		if (!MainScene.Instance.isStopClick) {
			
			SoundManager.PlayClickButton ();
			isRight = true;

		    // At a horizontal pipe, pressing right enters it, records its target level and locks
		    // input.
		    if (matCongTrigger != null && matCongTrigger.GetComponent<MatCongController>().isNgang) {
				PlayerTrigger_CongNgang ();
				GameContex.nextLevel = matCongTrigger.GetComponent<MatCongController> ().numLevelNext;
				MainScene.Instance.isStopClick = true;
			}
		}
	}

	public void Btn_PlayerRightUp()
	{
		isRight = false;
	}

	public void Btn_PlayerDownDown()
	{
		if (!MainScene.Instance.isStopClick) {
			SoundManager.PlayClickButton ();

			// Down enters a vertical pipe the same way. The down arrow key instead drops through
			// one-way platforms in Update.
			if (matCongTrigger != null && matCongTrigger.GetComponent<MatCongController>().isDoc) {
				PlayerTrigger_CongDoc ();
				GameContex.nextLevel = matCongTrigger.GetComponent<MatCongController> ().numLevelNext;
				MainScene.Instance.isStopClick = true;
			}
		}
	}

	public void Btn_PlayerDownUp()
	{
	}

	public void Btn_PlayerJumpDown()
	{
		if (!MainScene.Instance.isStopClick) {
			// Only a press that starts on the ground may later become the long-press jump.
			if (_controller.isGrounded) {
				isOkPressX2 = true;
			}
			isJump = true;
			// The jump sound plays on every unlocked press, even in the air when no jump happens.
			SoundManager.Jump ();
		}
	}

	public void Btn_PlayerJumpPress()
	{
		timePressJump++;
		if (!MainScene.Instance.isStopClick
			&& timePressJump == 12 && !isJumpX2 && isOkPressX2) {
			// Big jump speed is sqrt(2.1383998 * 25), about 7.31, minus one frame of gravity. It
			// replaces the current vertical speed, and Update then integrates it as usual.
			_velocity.y = Mathf.Sqrt (2.1383998f * -gravity);
			_velocity.y += gravity * 0.8f * Time.deltaTime;
			isJumpX2 = true;
			isOkPressX2 = false;
			SoundManager.BigJump ();
		}
	}

	public void Btn_PlayerJumptUp()
	{	
		// Release resets all jump state, so the next press counts from zero.
		isOkPressX2 = false;
		isJump = false;
		isJumpX2 = false;
		timePressJump = 0;
	}

	public void Btn_PlayerShootDown()
	{
		// Needs the shooting power-up and the cooldown flag.
		if(!MainScene.Instance.isStopClick && GameContex.isShooting && readyShootAgain) {
			
			GameObject itemBullet = (GameObject)Instantiate(bullet_Obj, Vector3.zero, Quaternion.identity );

			Transform bulletTransform = itemBullet.transform;
			SoundManager.PlayerShoot();
			isShoot = true;
			// Spawn side and bullet speed follow facing: 0.2 in front of and 0.16 below the
			// player's local position, at a speed of 0.68 in that direction.
			if (transform.localScale.x < 0) {
				itemBullet.GetComponent <BulletPlayer_Controller> ().normalizedHorizontalSpeed = -0.68f;
				bulletTransform.localPosition = new Vector3 (transform.localPosition.x - 0.2f, transform.localPosition.y - 0.16f, 0);

			} else {
				itemBullet.GetComponent <BulletPlayer_Controller> ().normalizedHorizontalSpeed = 0.68f;
				bulletTransform.localPosition = new Vector3 (transform.localPosition.x + 0.2f, transform.localPosition.y - 0.16f, 0);
			}
			// The bullet is positioned while it still has no parent, so that position is a world
			// position, and the reparent keeps it.
			bulletTransform.parent = MainScene.Instance.Ins_Obj_Parent.transform;
			readyShootAgain = false;
			StartCoroutine (EncryptManager.getInstance().decode("Y1dTVUtiWl5dRXNVDAgc"));
		}
	}

	public void Btn_PlayerShootUp()
	{
		isShoot = false;
	}

	/// <summary>
	/// Re-enables shooting 0.28 seconds after it starts.
	/// </summary>
	IEnumerator ReadyShootAgain(){
		yield return new WaitForSeconds (0.28f);
		readyShootAgain = true;
	}

	IEnumerator PlayerDie(){
		// The isStopClick guard makes the body run only once, even if the coroutine is started
		// repeatedly.
		if (!MainScene.Instance.isStopClick) {
			MainScene.Instance.isStopClick = true;
			StartCoroutine(EncryptManager.getInstance().decode("YlpdRnBYVXNTX1xXHyAWBAAL"));
			// A life is lost before the check. With 0 lives the count becomes -1, which resets the
			// level to 1, coins and score to 0, and lives to 6.
			GameContex.numLifes--;	
			GameContex.isSupperMario = false;
			GameContex.isShooting = false;
			GameContex.isShield = false;

			Debug.LogError(EncryptManager.getInstance().decode("dlNfVHFeXEVXSRxcGAw+AAkKHE8=") + GameContex.numLifes);
			if (GameContex.numLifes < 0) {
				SoundManager.GameOver ();
				GameContex.curLevel = 1;
				GameContex.numCoin = 0;
				GameContex.numScore = 0;
				GameContex.numLifes = 6;

			} else {
				SoundManager.PlayerDie ();
			}
			// Waits 1.6 seconds, then reloads the scene named by the decoded string.
			yield return new WaitForSeconds (1.6f);
			Application.LoadLevel (EncryptManager.getInstance().decode("Y1dTVUs="));

		}
	}

	IEnumerator ShowBigBannerAdmod() {
		yield return new WaitForSeconds (0.6f);
		// The banner shows only while numTime is below 181.
		if(MainScene.Instance.numTime < 181)
			ShowAdmob.Instance.ShowBigBanner ();
	}

	IEnumerator PlayerWin(){
		// Locks input and shows the win effect, then shows the win popup 1.6 seconds later.
		MainScene.Instance.isStopClick = true;
		MainScene.Instance.effectWinObj.SetActive (true);


		yield return new WaitForSeconds (1.6f);
		MainScene.Instance.popupWin.SetActive (true);
	}


	public void PlayerTrigger_CongNgang() {
		// isTriggerMatCong is set first so that Update stops touching the controller about to be
		// destroyed. The collider is disabled, the sorting order drops to 0, and the Rigidbody2D
		// takes over under gravity.
		isTriggerMatCong = true;
		GetComponent<BoxCollider2D> ().enabled = false;
		GetComponent<tk2dSprite> ().SortingOrder = 0;
		Destroy (_controller);
		GetComponent<Rigidbody2D>().isKinematic = false;
		GetComponent<Rigidbody2D> ().gravityScale = 1f;
		StartCoroutine (EncryptManager.getInstance().decode("YV5TSFdDbXxdR1dxAg8VJwgOAQg="));
		StartCoroutine (EncryptManager.getInstance ().decode ("YV5TSFdDZVhc"));
	}
	IEnumerator Player_MoveCongNgang() {
		// Steps 0.022 to the right per wait until 1 unit past the start: 46 steps, each at least
		// one frame long.
		float posAdd = 0.022f;
		float posAddMax = transform.localPosition.x + 1f;

		while (true) {
			yield return new WaitForSeconds (0.008f);
			transform.localPosition = new Vector3 (transform.localPosition.x + posAdd, transform.localPosition.y, 0);
			if (transform.localPosition.x >= posAddMax)
				break;
		}
	}

	public void PlayerTrigger_CongDoc() {
		// Same handover as PlayerTrigger_CongNgang, but starting a different movement coroutine.
		isTriggerMatCong = true;
		GetComponent<BoxCollider2D> ().enabled = false;
		GetComponent<tk2dSprite> ().SortingOrder = 0;
		Destroy (_controller);
		GetComponent<Rigidbody2D>().isKinematic = false;
		GetComponent<Rigidbody2D> ().gravityScale = 1f;
		StartCoroutine (EncryptManager.getInstance().decode("YV5TSFdDbXxdR1dxAg8VLQAM"));
		StartCoroutine (EncryptManager.getInstance ().decode ("YV5TSFdDZVhc"));
	}
	IEnumerator Player_MoveCongDoc() {
		float posAdd = 0.022f;
		// Steps 0.022 down per wait until 1 unit below the start, which is 46 steps.
		float posAddMax = transform.localPosition.y - 1f;

		while (true) {
			yield return new WaitForSeconds (0.008f);
			transform.localPosition = new Vector3 (transform.localPosition.x, transform.localPosition.y - posAdd, 0);
			if (transform.localPosition.y <= posAddMax)
				break;
		}
	}

}
