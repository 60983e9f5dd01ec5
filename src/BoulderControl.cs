/*
 * Moves one boulder through the tile grid: it claims its cell as a Boulder tile, slides one tile
 * sideways when pushed into Air, and falls through Air below it. Positions use depth, so
 * position.y is the negated world y and Vector3.up steps one row deeper. TryPush and CheckForFalls
 * update the grid and the logical position at once and switch state. Update then animates the
 * graphic toward that position, sliding along pushCurve or falling under gravityForce in Fall.
 */
using UnityEngine;

[System.Serializable]
public class BoulderControl : MonoBehaviour {
	
	public float pushTime;
	public AnimationCurve pushCurve;
	public float gravityForce;
	
	BoulderState state;
	
	float pushTimer;
	/// <summary>
	/// The x the slide starts from; CheckWrapping shifts it along with the boulder so the lerp
	/// stays continuous.
	/// </summary>
	float pushStart;
	float fallForce;
	/// <summary>
	/// True when the current fall may not smash on landing; CheckForFalls sets it from
	/// allowSmashing and Fall sets it after one smash.
	/// </summary>
	bool didFallSmash;
	bool didFirstFall;
	
	[HideInInspector]
	public Tile myTile;
	[HideInInspector]
	public Vector3 position;
	[HideInInspector]
	public Vector2I tilePosition;
	
	public Transform myGraphic;
	public AudioSource slideSound;
	public AudioSource landingSound;
	
	public virtual void SetupTile (bool displaceWater) {
		Tile tile = GameManager.GetTileAtPosition (position);
		Vector3 checkPos = PlayerControl.instance.position;
		// A player whose tile is the boulder's cell is moved to the row above it.
		if (Mathf.Floor (checkPos.x) == tilePosition.x && Mathf.Floor (checkPos.y) == tilePosition.y) PlayerControl.instance.position = position - Vector3.up;
		myTile = tile;
		if (myTile != null) {
			for (int i = 0; i < myTile.waterParticles.Count; i++) {
				WaterManager.DespawnWaterParticle (myTile.waterParticles[i]);
			}
			myTile.waterParticles.Clear ();
			
			myTile.boulder = this;
			myTile.type = TileType.Boulder;
		}
	}
	
	public virtual bool TryPush (int direction) {
		if (GameManager.GetTypeAtPosition (position + (Vector3.right * direction)) == TileType.Air) {
			myTile.type = TileType.Air;
			myTile.boulder = null;
			
			pushStart = position.x;
			
			// Jumps straight to the centre of the neighbouring tile, e.g. x 3.5 with direction -1
			// gives floor(2.5) + 0.5 = 2.5; the graphic catches up in Update.
			position.x = Mathf.Floor (position.x + direction) + 0.5f;
			tilePosition = new Vector2I ((int)position.x, (int)position.y);
			
			SetupTile (true);
			
			state = BoulderState.Pushing;
			
			slideSound.Play ();
			
			pushTimer = 0;
		}
		return false;
	}
	
	/// <summary>
	/// On crossing a grid edge, the logical x, the transform and pushStart all shift by one grid
	/// width, so Update's lerp carries on without a jump.
	/// </summary>
	public virtual void CheckWrapping () {
		if (transform.position.x > GameManager.instance.horizontalTileCount) {
			position.x -= GameManager.instance.horizontalTileCount;
			Vector3 wrapped = transform.position;
			wrapped.x = transform.position.x - GameManager.instance.horizontalTileCount;
			transform.position = wrapped;
			
			pushStart -= GameManager.instance.horizontalTileCount;
		}
		if (transform.position.x < 0) {
			position.x += GameManager.instance.horizontalTileCount;
			Vector3 wrapped = transform.position;
			wrapped.x = transform.position.x + GameManager.instance.horizontalTileCount;
			transform.position = wrapped;
			
			pushStart += GameManager.instance.horizontalTileCount;
		}
	}
	
	public virtual void CheckForFalls (bool allowSmashing) {
		Vector3 checkPos = position;
		TileType checkType;
		Tile fallSafetyTile = null;
		
		// Steps down one row at a time until a non-Air tile, marking each Air tile on the way as
		// FallingBoulder.
		while (true) {
			checkPos += Vector3.up;
			checkType = GameManager.GetTypeAtPosition (checkPos);
			fallSafetyTile = GameManager.GetTileAtPosition (checkPos);
			
			if (fallSafetyTile != null && checkType == TileType.Air)
				fallSafetyTile.type = TileType.FallingBoulder;
			
			if (checkType != TileType.Air) break;
		}
		// Centre of the last Air row: from y 2.5 over Air at 3.5 and 4.5 and dirt at 5.5, the loop
		// ends at 5.5 and this gives 4.5.
		float newYPos = Mathf.Floor (checkPos.y - 1) + 0.5f;
		
		// Only a deeper row starts a fall; the cell is freed and position jumps to the landing row
		// at once, while Fall moves the graphic there.
		if (newYPos > position.y) {
			if (myTile != null) {
				myTile.type = TileType.Air;
				myTile.boulder = null;
			}
			
			position.y = newYPos;
			tilePosition = new Vector2I ((int)position.x, (int)position.y);
			
			state = BoulderState.Falling;
			
			if (allowSmashing)
				didFallSmash = false;
			else
				didFallSmash = true;
			
			fallForce = 0;
		}
	}
	
	public virtual void Fall () {
		bool smashed = false;
		fallForce -= gravityForce * Time.deltaTime;
		
		int oldFloorY = (int)Mathf.Floor (-transform.position.y);
		Vector3 fallPosition = transform.position;
		fallPosition.y = transform.position.y + (fallForce * Time.deltaTime);
		transform.position = fallPosition;
		
		// When the graphic passes the landing depth it is clamped there and the cell is claimed;
		// only a fall still allowed to smash sets smashed.
		if (transform.position.y < -position.y) {
			Vector3 landedPosition = transform.position;
			landedPosition.y = -position.y;
			transform.position = landedPosition;
			
			state = BoulderState.Idle;
			myTile = GameManager.GetTileAtPosition (position - Vector3.up);
			SetupTile (true);
			
			landingSound.Play ();
			
			if (!didFallSmash) {
				didFallSmash = true;
				smashed = true;
			}
		}
		
		int newFloorY = (int)Mathf.Floor (-transform.position.y);
		int xFloor = (int)Mathf.Floor (transform.position.x);
		// Rows crossed this frame are set to Air and the row holding the graphic to Boulder: world
		// y going from -2.8 to -4.2 frees rows 2 and 3 and marks row 4.
		for (int i = oldFloorY; i < newFloorY; i++) {
			Tile passedTile = GameManager.GetTileAtPosition (new Vector3 (xFloor + 0.5f, i + 0.5f));
			if (passedTile != null) passedTile.type = TileType.Air;
		}
		
		Tile landedTile = GameManager.GetTileAtPosition (new Vector3 (xFloor + 0.5f, newFloorY + 0.5f));
		if (landedTile != null) landedTile.type = TileType.Boulder;
		
		// A smash deals 1000 damage to dirt one row below the landing cell, then
		// CheckForFalls(false) lets the boulder drop into any gap without smashing again.
		if (smashed) {
			Tile belowTile = GameManager.GetTileAtPosition (position + Vector3.up);
			if (belowTile != null && belowTile.type == TileType.Dirt) belowTile.TakeDamage (1000f);
			
			CheckForFalls (false);
		}
	}
	
	public virtual void OnEnable () {
		position = transform.position;
		position.y = -position.y;
		
		myGraphic.localEulerAngles = new Vector3 (Random.Range (0,4) * 90f, Random.Range (0,4) * 90f, Random.Range (0,4) * 90f);
		
		tilePosition = new Vector2I ((int)position.x, (int)position.y);
		
		didFirstFall = false;
		
		SetupTile (false);
	}
	
	public virtual void Update () {
		if (state == BoulderState.Pushing) {
			pushTimer += Time.deltaTime / pushTime;
			float slideX = Mathf.Lerp (pushStart, position.x, pushCurve.Evaluate (pushTimer));
			
			Vector3 pushPosition = transform.position;
			pushPosition.x = slideX;
			transform.position = pushPosition;
			
			if (pushTimer > 1) {
				state = BoulderState.Idle;
			}
			
			CheckWrapping ();
		}
		else if (state == BoulderState.Falling) {
			Fall ();
		}
		else {
			// Idle boulders check for air below every frame; the first check after enabling never
			// smashes.
			if (!didFirstFall) {
				didFirstFall = true;
				
				CheckForFalls (false);
			}
			else {
				CheckForFalls (true);
			}
		}
	}
}
