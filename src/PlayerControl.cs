/*
 * Controls the digging player on a grid that wraps horizontally, where position.x is the column
 * and position.y is depth, growing downward. While alive, Update runs a fixed pipeline: gravity
 * and keys build moveVector, CheckMoveVector clips it against tiles and records what blocks the
 * sides, ApplyPosition moves and wraps, then vitals, animation and the depth check run. While
 * dead, it hides the model and counts down to Respawn. Health, hunger, air, coins and the death
 * flags are static, so fires and pickups change them directly.
 */
using UnityEngine;

[System.Serializable]
public class PlayerControl : MonoBehaviour {
	/// <summary>
	/// Remaining lives; Die sets fullyDead when none are left, and Respawn spends one or ends the
	/// game.
	/// </summary>
	public int numberOfRespawns;
	
	public float width;
	public float height;
	
	public Renderer[] myRenderers;
	public Animation myAnimation;
	public Animator myAnimator;
	public ParticleSystem diggingEffect;
	public float interfaceFadeInTime;
	public ParticleSystem bloodEffect;
	public AudioListener audioListener;
	
	[HideInInspector]
	public Vector2 position;
	public float positionSmoothingFactor;
	
	public float turnSmooth;
	
	[HideInInspector]
	public Vector2 moveVector;
	public float moveSpeed;
	public float gravity;
	public float underwaterGravity;
	public float jumpStrength;
	public float fallingJumpTimeAllowance;
	public float initialGravity;
	public float terminalVelocity;
	/// <summary>
	/// Vertical speed in depth units per second: positive falls, and a jump sets it negative.
	/// </summary>
	float yVelocity;
	
	public float shakeDamageMultiplier;
	
	public float tileDigTime;
	public float boulderPushStartTime;
	[HideInInspector]
	public bool standing;
	[HideInInspector]
	public float standingCountdown;
	[HideInInspector]
	public bool digging;
	/// <summary>
	/// -1, 0 or 1: the side where dirt blocked the last horizontal move, set in CheckMoveVector and
	/// read by the next AddInput.
	/// </summary>
	[HideInInspector]
	public int sideDigging;
	/// <summary>
	/// The same for a boulder; pushing starts only when the held key matches it.
	/// </summary>
	[HideInInspector]
	public int pushingBoulder;
	float boulderPushTimer;
	public float respawnTime;
	
	public float drownTime;
	public float starveTime;
	public float diggingStarveTime;
	public float starvingDPS;
	public float drowningDPS;
	public float lavaDPS;
	public float airRefillTime;
	public float spikeDPS;
	
	[HideInInspector]
	public bool underwater;
	
	public Color healthColor;
	public Color hungerColor;
	public Color airColor;
	public Color coinColor;
	public float barSpacing;
	public GUIStyle healthStyle;
	public GUIStyle coinStyle;
	
	bool isWalking;
	bool isIdling;
	bool isSideDigging;
	bool isDownDigging;
	bool isFalling;
	
	[System.NonSerialized]
	public static PlayerControl instance;
	[System.NonSerialized]
	public static float health;
	[System.NonSerialized]
	public static float hunger;
	[System.NonSerialized]
	public static float air;
	[System.NonSerialized]
	public static int coins;
	[System.NonSerialized]
	public static bool dead;
	[System.NonSerialized]
	public static bool fullyDead;
	[System.NonSerialized]
	public static float respawnTimer;
	[System.NonSerialized]
	public static bool purgatory;
	[System.NonSerialized]
	public static bool victory;
	bool isDamaged;
	float oldHealth;
	float damageBlendFactor;
	
	public Globals globalScript;
	int lastMoveDir = 1;
	int runDir;
	
	[HideInInspector]
	public Vector2 oldPosition;
	Vector2 smoothPosition;
	
	float purgatoryTimer;
	
	float punchSoundTimer;
	/// <summary>
	/// Interval between punch sounds, re-drawn from 0.15 to 0.2 after each one.
	/// </summary>
	float punchTime = 0.15f;
	
	public virtual void GameOver () {
		TransitionControl.LoadLevel ("game");
	}
	
	public virtual void EnableRenderers (bool enabled) {
		for (int i = 0; i < myRenderers.Length; i++) {
			myRenderers[i].enabled = enabled;
		}
	}
	
	public virtual void Die () {
		GameManager.instance.playerDeathSound.Play ();
		
		dead = true;
		// fullyDead is flagged now, but Respawn decides between a new life and GameOver once the
		// timer runs out.
		if (numberOfRespawns <= 0) {
			fullyDead = true;
		}
		diggingEffect.emissionRate = 0;
		respawnTimer = respawnTime;
		bloodEffect.Play ();
	}
	
	public virtual void Respawn () {
		if (numberOfRespawns > 0) {
			numberOfRespawns--;
			
			dead = false;
			
			health = 1;
			oldHealth = 1;
			hunger = 1;
			air = 1;
		}
		else {
			GameOver ();
		}
	}
	
	public virtual void AddGravity () {
		if (underwater) {
			yVelocity += underwaterGravity * Time.deltaTime;
		}
		else {
			// A gentler initialGravity applies during the grounded grace time, then full gravity;
			// underwater uses its own rate.
			if (standingCountdown >= fallingJumpTimeAllowance) {
				yVelocity += gravity * Time.deltaTime;
			}
			else {
				yVelocity += initialGravity * Time.deltaTime;
			}
		}
		
		if (yVelocity > terminalVelocity) {
			yVelocity = terminalVelocity;
		}
	}
	
	public virtual void AddInput () {
		Tile checkTile = null;
		Tile interactTile = null;
		runDir = 0;
		
		myAnimator.SetBool ("isJumping", false);
		
		if (SuperInput.GetKey (KeyCode.LeftArrow)) {
			lastMoveDir = -1;
			moveVector.x -= moveSpeed * Time.deltaTime;
			
			runDir = -1;
		}
		else if (SuperInput.GetKey (KeyCode.RightArrow)) {
			lastMoveDir = 1;
			moveVector.x += moveSpeed * Time.deltaTime;
			
			runDir = 1;
		}
		
		// Setting standingCountdown to 1000 ends the grace time at once, so a jump cannot repeat
		// before landing.
		if (standingCountdown < fallingJumpTimeAllowance && SuperInput.GetKeyDown (KeyCode.Space)) {
			GameManager.instance.playerJumpSound.Play ();
			
			yVelocity = -jumpStrength;
			standingCountdown = 1000;
			myAnimator.SetBool ("isJumping", true);
		}
		
		digging = false;
		diggingEffect.emissionRate = 0;
		if (standingCountdown < fallingJumpTimeAllowance) {
			bool pushing = false;
			if (SuperInput.GetKey (KeyCode.DownArrow)) {
				// Vector2.up points one row deeper, so this is the tile beneath the player.
				checkTile = GameManager.GetTileAtPosition (position + Vector2.up);
				if (checkTile != null) {
					if (checkTile.type == TileType.Dirt) {
						digging = true;
						
						// Nudges the player toward the column centre while digging down: at x 3.9,
						// horDiff is -0.4, so it slides left at 0.75 of moveSpeed until within
						// 0.25.
						float horDiff = Mathf.Floor (position.x) + 0.5f - position.x;
						if (Mathf.Abs (horDiff) > 0.25f) {
							moveVector.x += Mathf.Sign (horDiff) * moveSpeed * 0.75f * Time.deltaTime;
						}
						punchSoundTimer += Time.deltaTime;
						
						checkTile.TakeDamage (Time.deltaTime / tileDigTime);
						
						diggingEffect.emissionRate = 40;
						diggingEffect.transform.parent.rotation = Quaternion.LookRotation (Vector3.up);
					}
				}
			}
			
			else {
				int moveDir = 0;
				if (SuperInput.GetKey (KeyCode.LeftArrow)) moveDir = -1;
				else if (SuperInput.GetKey (KeyCode.RightArrow)) moveDir = 1;
				
				checkTile = GameManager.GetTileAtPosition (position + (Vector2.right * moveDir));
				if (checkTile != null) {
					switch (checkTile.type) {
						case TileType.Dirt:
							// Side digging needs last frame's collision to have found dirt on the
							// same side as the held key.
							if (sideDigging != 0 && sideDigging == moveDir) {
								punchSoundTimer += Time.deltaTime;
								
								// A true result from TakeDamage cancels this frame's horizontal
								// move.
								if (checkTile.TakeDamage (Time.deltaTime / tileDigTime)) moveVector.x = 0;
								
								diggingEffect.emissionRate = 40;
								diggingEffect.transform.parent.rotation = Quaternion.LookRotation (-Vector3.right * moveDir);
							}
							break;
							
						case TileType.Boulder:
							if (pushingBoulder != 0 && pushingBoulder == moveDir) {
								pushing = true;
								
								interactTile = checkTile;
							}
							break;
					}
				}
				else Debug.Log ("CHECKING PUSH/DIG AGAINST NULL TILE?");
			}
			
			// Holding into a boulder keeps pressing forward; each time boulderPushTimer passes
			// boulderPushStartTime, TryPush is attempted and the timer restarts.
			if (pushing && interactTile.boulder != null) {
				moveVector.x = moveSpeed * pushingBoulder * Time.deltaTime;
				boulderPushTimer += Time.deltaTime;
				if (boulderPushTimer > boulderPushStartTime) {
					boulderPushTimer = 0;
					interactTile.boulder.TryPush (pushingBoulder);
				}
			}
		}
		
		// Digging time feeds punchSoundTimer; each time it passes punchTime, a random punching
		// sound plays at a random volume.
		if (punchSoundTimer > punchTime) {
			punchSoundTimer = 0;
			
			AudioSource punchSound = GameManager.instance.punchingSounds[Random.Range (0, GameManager.instance.punchingSounds.Length)];
			punchSound.volume = Random.Range (0.25f, 0.6f);
			punchSound.Play ();
			
			punchTime = Random.Range (0.15f, 0.2f);
		}
	}
	
	public virtual void ApplyVelocity () {
		moveVector.y += yVelocity * Time.deltaTime;
	}
	
	public virtual void CheckMoveVector () {
		Vector2 checkPos = Vector2.zero;
		
		bool triggeredCollision = false;
		int dir;
		
		// Vertical and horizontal moves are resolved separately, vertical first, each by probing
		// two corners of a box with half-size width by height.
		oldPosition = position;
		
		triggeredCollision = false;
		
		dir = (int)Mathf.Sign (moveVector.y);
		if (dir == 0) dir = 1;
		
		// Probes the right corner on the edge facing the motion, then the left one.
		checkPos = position + (Vector2.up * height * dir) + (Vector2.right * width);
		
		checkPos.y += moveVector.y;
		TileType verticalHit = GameManager.GetTypeAtPosition (checkPos);
		
		if (verticalHit != TileType.Air) {
			// Snaps the box just clear of the hit row: moving down with height 0.4 into row 5
			// gives 5 - 0.4004 = 4.5996. Moving up adds one, so the top edge stays just under the
			// hit row; the 1.001 leaves a small gap.
			position.y = Mathf.Floor (checkPos.y) - (height * dir * 1.001f);
			if (dir == -1) position.y++;
			triggeredCollision = true;
		}
		else {
			checkPos.x -= width * 2;
			
			verticalHit = GameManager.GetTypeAtPosition (checkPos);
			if (verticalHit != TileType.Air) {
				position.y = Mathf.Floor (checkPos.y) - (height * dir * 1.001f);
				if (dir == -1) position.y++;
				triggeredCollision = true;
			}
		}
		
		// Crossing depth 350 lands the player on the hell floor, and counts as victory only with
		// at least 50 coins.
		if (checkPos.y > 350) {
			position.y = 350f - height * dir * 1.001f;
			if (coins >= 50)
				victory = true;
			triggeredCollision = true;
		}
		
		if (triggeredCollision) {
			// Only a downward hit counts as landing; any hit stops vertical motion, so ceilings
			// also end a jump.
			if (moveVector.y > 0) {
				if (!standing) {
					standing = true;
					standingCountdown = 0;
					
					if (yVelocity > 0.5f)
						GameManager.instance.playerLandSound.Play ();
				}
			}
			moveVector.y = 0;
			yVelocity = 0;
		}
		else {
			standing = false;
			standingCountdown += Time.deltaTime;
		}
		
		triggeredCollision = false;
		
		dir = (int)Mathf.Sign (moveVector.x);
		if (dir == 0) dir = 1;
		
		// The horizontal probe uses the already clipped vertical move, checking the lower corner
		// first and then the upper one.
		checkPos = position + (Vector2.up * height) + (Vector2.right * width * dir);
		
		checkPos.y += moveVector.y;
		checkPos.x += moveVector.x;
		TileType horizontalHit = GameManager.GetTypeAtPosition (checkPos);
		
		if (horizontalHit != TileType.Air) {
			position.x = Mathf.Floor (checkPos.x) - (width * dir * 1.001f);
			if (dir == -1) position.x++;
			triggeredCollision = true;
		}
		else {
			checkPos.y -= height * 2;
			
			horizontalHit = GameManager.GetTypeAtPosition (checkPos);
			if (horizontalHit != TileType.Air) {
				position.x = Mathf.Floor (checkPos.x) - (width * dir * 1.001f);
				if (dir == -1) position.x++;
				triggeredCollision = true;
			}
		}
		
		if (triggeredCollision) {
			moveVector.x = 0;
			
			// The blocking type is kept for the next frame's AddInput; no hit clears both.
			switch (horizontalHit) {
				case TileType.Dirt:
					sideDigging = dir;
					break;
					
				case TileType.Boulder:
					pushingBoulder = dir;
					break;
			}
		}
		else {
			sideDigging = 0;
			pushingBoulder = 0;
		}
	}
	
	public virtual void ApplyPosition () {
		position += moveVector;
		
		// Wraps across the grid edges; smoothPosition jumps too, so it does not glide across the
		// whole width.
		if (position.x < 0) {
			position.x = GameManager.instance.horizontalTileCount;
			smoothPosition.x = position.x;
		}
		else if (position.x > GameManager.instance.horizontalTileCount) {
			position.x = 0;
			smoothPosition.x = position.x;
		}
		
		// Only x is smoothed, while y follows position exactly; z is forced to -1 after
		// conversion.
		smoothPosition = Vector3.Lerp (smoothPosition, position, positionSmoothingFactor * Time.deltaTime);
		smoothPosition.y = position.y;
		
		transform.position = Utilities.PositionToWorld (smoothPosition);
		Vector3 worldPosition = transform.position;
		worldPosition.z = -1;
		transform.position = worldPosition;
	}
	
	public virtual void UpdateVitals () {
		Tile standingTile = null;
		Vector3 posForPhysicsCheck;
		
		// Pickups can raise health above 1, so it is capped here.
		if (health > 1) health = 1;
		
		if (sideDigging != 0 || digging) hunger -= Time.deltaTime / diggingStarveTime;
		
		underwater = false;
		standingTile = GameManager.GetTileAtPosition (position);
		if (standingTile != null) {
			// In lava mode, more than one particle in the tile burns once
			// WaterManager.switchedToLava is set; otherwise ten or more particles mean underwater
			// unless water is evaporating.
			if (GameManager.lavaMode) {
				if (standingTile.waterParticles.Count > 1 && WaterManager.switchedToLava) health -= lavaDPS * Time.deltaTime;
			}
			else {
				if (standingTile.waterParticles.Count >= 10 && !WaterManager.evaporating) underwater = true;
			}
		}
		
		if (underwater) {
			air -= Time.deltaTime / drownTime;
		}
		else {
			// The refill factor moves from 1 at empty air toward a random value from 0.1 to 2 as
			// air fills.
			air += Mathf.Lerp (1f, Random.Range (0.1f, 2f), air) * Time.deltaTime / airRefillTime;
			if (air > 1) air = 1;
		}
		
		if (hunger < 0) {
			hunger = 0;
			health -= starvingDPS * Time.deltaTime;
		}
		if (hunger > 1) hunger = 1;
		
		if (air < 0) {
			air = 0;
			health -= drowningDPS * Time.deltaTime;
		}
		
		// Spikes are found by a 20-unit raycast along +z from (x, -y, -10), against layer mask
		// 256.
		posForPhysicsCheck = position;
		posForPhysicsCheck.y = -posForPhysicsCheck.y;
		posForPhysicsCheck.z = -10;
		
		if (Physics.Raycast (posForPhysicsCheck, Vector3.forward, 20, 256)) {
			health -= spikeDPS * Time.deltaTime;
		}
		
		// Any health lost since last frame adds screen shake in proportion to the loss.
		if (health < oldHealth) {
			isDamaged = true;
			
			GameManager.shake += (oldHealth - health) * shakeDamageMultiplier;
		}
		else {
			isDamaged = false;
		}
		
		oldHealth = health;
		
		if (health <= 0) {
			Die ();
		}
	}
	
	public virtual void UpdateAnimation () {
		transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.Euler (0, -90f * lastMoveDir, 0), turnSmooth * Time.deltaTime);
		
		// All animator flags are cleared each frame; at most one is set again, and only if the
		// animator is not already in that state.
		myAnimator.SetBool ("isFalling", false);
		myAnimator.SetBool ("isIdling", false);
		myAnimator.SetBool ("isSideDigging", false);
		myAnimator.SetBool ("isDownDigging", false);
		myAnimator.SetBool ("isWalking", false);
		
		if (standingCountdown < fallingJumpTimeAllowance) {
			if (!digging) {
				isDownDigging = false;
				
				if (runDir != 0) {
					if (sideDigging == 0) {
						if (!isWalking) {
							if (!myAnimator.GetCurrentAnimatorStateInfo (0).IsName ("Base.Running"))
								myAnimator.SetBool ("isWalking", true);
							isSideDigging = false;
							isIdling = false;
						}
					}
					else {
						if (!isSideDigging) {
							if (!myAnimator.GetCurrentAnimatorStateInfo (0).IsName ("Base.Side Dig"))
								myAnimator.SetBool ("isSideDigging", true);
							isWalking = false;
							isIdling = false;
						}
					}
				}
				else {
					if (!isIdling) {
						if (!myAnimator.GetCurrentAnimatorStateInfo (0).IsName ("Base.Idle"))
							myAnimator.SetBool ("isIdling", true);
						isWalking = false;
						isSideDigging = false;
					}
				}
			}
			else {
				if (!isDownDigging) {
					if (!myAnimator.GetCurrentAnimatorStateInfo (0).IsName ("Base.Down Dig"))
						myAnimator.SetBool ("isDownDigging", true);
					isSideDigging = false;
					isWalking = false;
					isIdling = false;
				}
			}
			
			isFalling = false;
		}
		
		// While airborne, Falling is requested only when not rising.
		if (standingCountdown >= fallingJumpTimeAllowance) {
			isIdling = false;
			isWalking = false;
			isSideDigging = false;
			isDownDigging = false;
			
			if (yVelocity >= 0) {
				if (!isFalling) 
					if (!myAnimator.GetCurrentAnimatorStateInfo (0).IsName ("Base.Falling"))
						myAnimator.SetBool ("isFalling", true);
			}
		}
	}
	
	public virtual void CheckForPurgatory () {
		// Below depth 333 without 50 coins, purgatory is set after 6.66 seconds and GameOver is
		// called after 16.66.
		if (position.y > 333 && coins < 50) {
			purgatoryTimer += Time.deltaTime;
			if (purgatoryTimer > 6.66f)
				purgatory = true;
			if (purgatoryTimer > 16.66f)
				GameOver ();
		}
	}
	
	public virtual void Awake () {
		instance = this;
		
		// Static fields keep their values across scene loads, so each new player resets them;
		// audio starts muted and Update fades it in.
		AudioListener.volume = 0;
		
		health = 1;
		hunger = 1;
		air = 1;
		coins = 0;
		dead = false;
		fullyDead = false;
		purgatory = false;
		victory = false;
		respawnTimer = 0;
		oldHealth = health;
	}
	
	public virtual void Start () {
		position = new Vector2 (GameManager.instance.horizontalTileCount * 0.5f, -1f);
		smoothPosition = position;
		
		diggingEffect.emissionRate = 0;
	}
	
	public virtual void Update () {
		if (!dead) {
			EnableRenderers (true);
			
			moveVector = Vector2.zero;
			
			AddGravity ();
			AddInput ();
			ApplyVelocity ();
			
			CheckMoveVector ();
			
			ApplyPosition ();
			
			UpdateVitals ();
			
			UpdateAnimation ();
			
			CheckForPurgatory ();
		}
		else {
			EnableRenderers (false);
			respawnTimer -= Time.deltaTime;
			
			if (respawnTimer < 0) {
				Respawn ();
			}
		}
		
		// Audio volume follows the scene transition and is silent when transitionValue is 1.
		AudioListener.volume = 1f-TransitionControl.transitionValue;
	}
}
