/*
 * Moves a pooled enemy on the tile grid and handles its death. position is kept in grid space with
 * y pointing down, the negated world y. Each frame it steps by type: bats bounce off non-air tiles
 * on each axis, worms and spiders fall and walk until a wall or ledge turns them, and spiders also
 * jump at random. The transform eases toward that position with horizontal wrapping, then damage
 * and player contact are checked. Death deactivates the object and returns it to
 * GameManager.pooledProps, and OnEnable resets state for reuse.
 */
using UnityEngine;

public class EnemyControl : MonoBehaviour
{
	public EnemyType type;
	public float damagePerSecond;
	public int drownThreshold;
	public float drownTime;
	public float hitDist;
	public float moveSpeed;
	public float moveSmooth;
	public float heightFromFloor;
	public float gravityForce;
	public float minJumpForce;
	public float maxJumpForce;
	public float jumpsPerSecond;
	public float turnSmooth;
	public ParticleSystem bloodEffect = null;
	private Vector3 position = new Vector3();
	private Vector3 moveDir = new Vector3();
	private float yVelocity = 0f;
	private bool standing = false;
	private bool dead = false;
	private float drownTimer = 0f;
	private Vector3 bloodPosition = new Vector3();
	public virtual void CheckForPlayerHit()
	{
		if (!PlayerControl.dead && !dead)
		{
			// The Vector2 cast drops z, so only x and y distance count; damage is per second,
			// scaled by frame time.
			if (((Vector2)(PlayerControl.instance.transform.position - transform.position)).sqrMagnitude < hitDist * hitDist)
			{
				PlayerControl.health -= damagePerSecond * Time.deltaTime;
			}
		}
	}
	
	public virtual void CheckForDamage()
	{
		Tile tileAtPosition = GameManager.GetTileAtPosition(position);
		bool destroyed = false;
		if (tileAtPosition != null)
		{
			if (!GameManager.lavaMode)
			{
				// drownTimer fills at 1/drownTime per second while the tile holds enough
				// particles, so with drownTime 2 death comes after 2 seconds; leaving resets it.
				if (tileAtPosition.waterParticles.Count >= drownThreshold)
				{
					drownTimer += Time.deltaTime / drownTime;
					if (drownTimer > 1f)
					{
						destroyed = true;
					}
				}
				else
				{
					drownTimer = 0;
				}
			}
			else
			{
				// In lava mode more than one particle is enough and the timer fills twice as fast.
				if (tileAtPosition.waterParticles.Count > 1)
				{
					drownTimer += Time.deltaTime * 2 / drownTime;
					if (drownTimer > 1f)
					{
						destroyed = true;
					}
				}
				else
				{
					drownTimer = 0;
				}
			}
			if (tileAtPosition.type == TileType.Boulder)
			{
				destroyed = true;
			}
		}
		else
		{
			drownTimer = 0;
		}
		if (destroyed)
		{
			dead = true;
			// Parenting, setting the local offset recorded in Start, then unparenting places the
			// effect at the enemy's current spot and leaves it playing after the enemy is
			// deactivated.
			bloodEffect.transform.parent = transform;
			bloodEffect.transform.localPosition = bloodPosition;
			bloodEffect.transform.parent = null;
			bloodEffect.Play();
			AudioSource deathSound = GameManager.instance.enemyDieSounds[Random.Range(0, GameManager.instance.enemyDieSounds.Length)];
			deathSound.transform.position = transform.position;
			deathSound.Play();
			gameObject.SetActive(false);
			GameManager.pooledProps[GetComponent<DestroyOnScrollOut>().myPrefab].Add(gameObject);
		}
	}
	
	public virtual void Start()
	{
		bloodPosition = bloodEffect.transform.localPosition;
	}
	
	public virtual void OnEnable()
	{
		yVelocity = 0;
		drownTimer = 0;
		standing = false;
		dead = false;
		position = transform.position;
		// The world y is negated into grid y, which grows downward.
		position.y = -position.y;
		switch (type)
		{
			case EnemyType.Bat:
				moveDir = Vector3.zero;
				position.x += Random.Range(-0.4f, 0.4f);
				position.y += Random.Range(-0.4f, 0.4f);
				// The integer Random.Range(0, 2) yields 0 or 1, so the direction is -1 or +1.
				moveDir.x = -1 + Random.Range(0, 2) * 2;
				moveDir.y = -1 + Random.Range(0, 2) * 2;
				break;
			case EnemyType.Worm:
				moveDir = Vector3.zero;
				position.x += Random.Range(-0.3f, 0.3f);
				moveDir.x = -1 + Random.Range(0, 2) * 2;
				break;
			case EnemyType.Spider:
				moveDir = Vector3.zero;
				position.x += Random.Range(-0.3f, 0.3f);
				moveDir.x = -1 + Random.Range(0, 2) * 2;
				break;
		}
	}
	
	public virtual void Update()
	{
		// This local shadows the type field, so the enemy type is read through this.type.
		TileType type = default(TileType);
		EnemyType enemyType = this.type;
		switch (enemyType)
		{
			case EnemyType.Bat:
				// Each axis probes one step ahead on its own; a non-air tile reverses only that
				// axis, with no move this frame.
				type = GameManager.GetTypeAtPosition(position + (Vector3.right * moveDir.x) * moveSpeed * Time.deltaTime);
				if (type == TileType.Air)
				{
					position.x += moveDir.x * moveSpeed * Time.deltaTime;
				}
				else
				{
					moveDir.x = -moveDir.x;
				}
				type = GameManager.GetTypeAtPosition(position + (Vector3.up * moveDir.y) * moveSpeed * Time.deltaTime);
				if (type == TileType.Air)
				{
					position.y += moveDir.y * moveSpeed * Time.deltaTime;
				}
				else
				{
					moveDir.y = -moveDir.y;
				}
				break;
			case EnemyType.Spider:
			case EnemyType.Worm:
				// A chance of jumpsPerSecond × deltaTime per frame gives about that many jumps per
				// second, only while standing; negative velocity is upward in grid space.
				if (enemyType == EnemyType.Spider && standing && (Random.value < jumpsPerSecond * Time.deltaTime))
				{
					yVelocity = -Random.Range(minJumpForce, maxJumpForce);
				}
				standing = false;
				// The probe sits heightFromFloor out in the direction of travel plus next frame's
				// displacement; at zero velocity Mathf.Sign returns 1, so it probes below.
				type = GameManager.GetTypeAtPosition(position + (Vector3.up * (Mathf.Sign(yVelocity) * heightFromFloor + (yVelocity + gravityForce * Time.deltaTime) * Time.deltaTime)));
				if (type == TileType.Air)
				{
					yVelocity += gravityForce * Time.deltaTime;
					position.y += yVelocity * Time.deltaTime;
				}
				else
				{
					if (yVelocity + gravityForce * Time.deltaTime > 0)
					{
						// Landing snaps to heightFromFloor above the tile boundary: y 3.72 with
						// heightFromFloor 0.3 becomes 3 + 1 - 0.3 = 3.7. Hitting a ceiling only
						// zeroes velocity.
						position.y = Mathf.Floor(position.y) + 1f - heightFromFloor;
						standing = true;
					}
					yVelocity = 0;
					// This probe sits 0.2 ahead and heightFromFloor + 0.1 below, under the next
					// step; air there is a ledge, so the enemy turns.
					Vector3 newPosX = position + (Vector3.right * 0.2f * Mathf.Sign(moveDir.x));
					newPosX += Vector3.right * moveDir.x * moveSpeed * Time.deltaTime;
					newPosX += Vector3.up * (heightFromFloor + 0.1f);
					type = GameManager.GetTypeAtPosition(newPosX);
					if (type == TileType.Air)
					{
						moveDir.x = -moveDir.x;
					}
					else
					{
						// The same point at body height: air lets the enemy walk, anything else is
						// a wall and turns it.
						Vector3 newPosY = position + (Vector3.right * 0.2f * Mathf.Sign(moveDir.x));
						newPosY += Vector3.right * moveDir.x * moveSpeed * Time.deltaTime;
						type = GameManager.GetTypeAtPosition(newPosY);
						if (type == TileType.Air)
						{
							position.x += moveDir.x * moveSpeed * Time.deltaTime;
						}
						else
						{
							moveDir.x = -moveDir.x;
						}
					}
				}
				break;
		}
		// Yaw eases to -90° or +90° by the sign of the horizontal direction.
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, -90f * Mathf.Sign(moveDir.x), 0), turnSmooth * Time.deltaTime);
		// Grid and transform shift together by horizontalTileCount, so the easing below does not
		// sweep across the level.
		if (position.x > GameManager.instance.horizontalTileCount)
		{
			position.x -= GameManager.instance.horizontalTileCount;
			Vector3 wrappedPosition = transform.position;
			wrappedPosition.x -= GameManager.instance.horizontalTileCount;
			transform.position = wrappedPosition;
		}
		if (position.x < 0)
		{
			position.x += GameManager.instance.horizontalTileCount;
			Vector3 wrappedPosition = transform.position;
			wrappedPosition.x += GameManager.instance.horizontalTileCount;
			transform.position = wrappedPosition;
		}
		position.z = 0;
		Vector3 targetPosition = position;
		targetPosition.y = -targetPosition.y;
		// x eases by moveSmooth, while y is then set straight to the target.
		transform.position = Vector3.Lerp(transform.position, targetPosition, moveSmooth * Time.deltaTime);
		Vector3 snappedPosition = transform.position;
		snappedPosition.y = targetPosition.y;
		transform.position = snappedPosition;
		CheckForDamage();
		CheckForPlayerHit();
	}
	
}
