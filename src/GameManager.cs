/*
 * Builds and scrolls an endless downward shaft of tiles, moves the camera after the player, and
 * switches to lava and then to the ending scene. Awake resets the static state, fills pools of
 * tiles, props and dig effects, and lays the first rows. Update then calls PositionCamera,
 * UpdateTileMap, CheckForLavaMode and CheckForVictory in that order each frame. cameraDepth drives
 * the whole chain: the camera sets it, the map derives firstLiveTileY from it, and the static
 * lookups subtract firstLiveTileY from a tile row to index currentMap.
 */
using UnityEngine;

public class GameManager : MonoBehaviour 
{
	//MEMBERS
	public static float cameraDepth = 0;
	/// <summary>
	/// Tile row held in currentMap[0]. Awake starts it at -int.MaxValue, so the first UpdateTileMap
	/// sees a downward move with no rows to drop.
	/// </summary>
	public static int firstLiveTileY;
	/// <summary>
	/// Once CheckForLavaMode sets this, new open cells spawn lava instead of water.
	/// </summary>
	public static bool lavaMode = false;
	public GameObject playerPrefab;
	public GameObject digEffect;
	public Transform waterBlocker;
	public Transform hellFloor;
	public Transform hellDoor;
	public Renderer hellLock;
	public float cameraSmoothFactor;
	public float shakeFalloffTime;
	public float shakeAmplitude;
	public float cameraShakeSmooth;
	public Transform cameraContainer;
	public Material groundMaterial;
	public Transform introContainer;
	public Transform sky;
	public Transform grass;
	public Transform background;
	public Material backgroundMaterial;
	public GameObject startGameObj;
	private float victoryTimer;
	
	//TILES	
	public GameObject tilePrefab;
	public GameObject coinPrefab;
	/// <summary>
	/// Live rows indexed [row][column], with row 0 at firstLiveTileY; each row holds
	/// horizontalTileCount tiles, deactivated Air ones included.
	/// </summary>
	public static System.Collections.Generic.List<System.Collections.Generic.List<Tile>> currentMap;
	/// <summary>
	/// Used as a stack: spawns take the last entry and despawns append.
	/// </summary>
	public static System.Collections.Generic.List<Tile> pooledTiles;
	public GameObject[] propPrefabs;
	/// <summary>
	/// Inactive copies ready for reuse, per prop prefab; only prefabs in propPrefabs get a list,
	/// filled in Awake.
	/// </summary>
	public static System.Collections.Generic.Dictionary<GameObject, System.Collections.Generic.List<GameObject>> pooledProps;
	public Globals globals;
	public GameObject clouds;
	
	//SPLASH
	private bool title = true;
	private bool scrollingToGame = false;
	
	public Component adComponent;
	
	
	//HORIZONTAL TILES
	[System.NonSerialized]
	public static float width;
	
	/// <summary>
	/// Computed by SetupPooledTiles from the screen shape rather than set by hand.
	/// </summary>
	[HideInInspector]
	public int verticalTileCount;	
	public int horizontalTileCount;
	
	//SPAWN PARTICLES
	public static System.Collections.Generic.List<ParticleSystem> pooledDigEffects; //a lot of particles can trigger each time, so just pool and reuse instead of a spawning a shitton
	
	//AUDIO
	public AudioSource[] punchingSounds;
	public AudioSource[] digSounds;
	public AudioSource treasureBlockSound;
	public AudioSource coinSound;
	public AudioSource[] enemyDieSounds;
	public AudioSource healthPackSound;
	public AudioSource eatFoodSound;
	public AudioSource playerJumpSound;
	public AudioSource playerLandSound;
	public AudioSource playerDeathSound;
	public AudioSource musicPlayer;
	
	//OTHER
	public static GameManager instance;
	public static PlayerControl cPlayer;
	public static float height;
	public static float shake = 0;
	public static bool dugFirstTile = false;
	public float adOpacity = 1;
	public float offset;
	public GameObject appStoreBut;
	public GameObject playStoreBut;
	
	/// <summary>
	/// Takes the most recently pooled effect, moves it and plays it; with all ten effects out, only
	/// a message is logged and no effect shows.
	/// </summary>
	public static void SpawnDigEffect(Vector3 position)
	{
		if(pooledDigEffects.Count > 0) {
			ParticleSystem particle = pooledDigEffects[pooledDigEffects.Count - 1];
			pooledDigEffects.RemoveAt(pooledDigEffects.Count - 1);
			particle.transform.position = position;
			particle.gameObject.SetActive(true);
			particle.Play();
		}
		else
			print("how are you digging that fast?");
	}
    
    /// <summary>
    /// Sizes the view and the pool from horizontalTileCount and the screen aspect. With 1080x1920
    /// and 10 columns the ratio is 0.5625 and 10 / 0.5625 = 17.78, so 18 rows. The pool gets 10 *
    /// (18 + 4) = 220 tiles, exactly what UpdateTileMap keeps live, since every cell holds a pooled
    /// tile even when it is Air.
    /// </summary>
    public void SetupPooledTiles() {
	    float screenRatio = Screen.width * 1f / Screen.height;
        verticalTileCount = Mathf.FloorToInt(horizontalTileCount / screenRatio) + 1; //extra one to cover UI
		width = horizontalTileCount;
		height = verticalTileCount;
		
		int tilesUsed = horizontalTileCount * (verticalTileCount + 4);
        
		pooledTiles = new System.Collections.Generic.List<Tile>();
        for(int i=0; i<tilesUsed; i++) {
			pooledTiles.Add(new Tile((GameObject)Instantiate(tilePrefab)));
			pooledTiles[pooledTiles.Count - 1].gameObject.SetActive(false);
		}   
		
		print("Created tile pool - screen needs " + horizontalTileCount + "x" + (verticalTileCount + 1) + ", or " + pooledTiles.Count);
    }
	
	/// <summary>
	/// Pops the last pooled tile and resets all per-use state, because DespawnTile returns tiles
	/// unchanged; an empty pool makes the indexing throw. tile.position stores the world y negated,
	/// so tile rows grow downward, and the int casts truncate toward zero. The tile gets z = -5 and
	/// a random turn of 0, 90, 180 or 270 degrees.
	/// </summary>
	public static Tile SpawnPooledTile(Vector3 position) {
		Tile tile = pooledTiles[pooledTiles.Count - 1];
		tile.gameObject.transform.position = position;
        
		Vector3 tilePosition = tile.gameObject.transform.position;
		tilePosition.z = -5;
		tile.gameObject.transform.position = tilePosition;
		
        pooledTiles.RemoveAt(pooledTiles.Count - 1);
		tile.gameObject.SetActive(true);
	
		tile.health = 1;
        tile.position = new Vector2I((int)position.x, -(int)position.y);
        tile.waterParticles.Clear();
		tile.goodieDoodad.SetActive(false);
		tile.containsGoodie = false;
		
		tile.gameObject.transform.eulerAngles = new Vector3(0, 0, Random.Range(0, 4) * 90);

		return tile;
	}
	
	/// <summary>
	/// Only hides the tile and stacks it; its state is reset on the next spawn.
	/// </summary>
	public static void DespawnTile(Tile cTile) {
		pooledTiles.Add(cTile);
		cTile.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Cells outside the live rows count as Dirt for y &gt;= 0 and Air above, so queries past the
	/// map still get an answer.
	/// </summary>
	public static TileType GetTypeAtPosition(Vector3 position)
    {
        Tile tile = GetTileAtPosition(position);
        return tile != null ? tile.type : (position.y >= 0 ? TileType.Dirt : TileType.Air);
    }
	
	/// <summary>
	/// Takes tile coordinates with y growing downward. Columns wrap around the map width: with 10
	/// columns, x = -3 becomes 7 and x = 12 becomes 2. Rows outside currentMap give null. Needs
	/// instance, so it works only after Awake.
	/// </summary>
	public static Tile GetTileAtPosition(Vector3 position) {
		int x = Mathf.FloorToInt(position.x);
		int y = Mathf.FloorToInt(position.y) - firstLiveTileY;

		while(x < 0) //i do this because % negative can be transformed into positive, then goes off map top
			x += instance.horizontalTileCount;
		while(x >= instance.horizontalTileCount)
			x -= instance.horizontalTileCount;
		
		if(y < 0 || y >= currentMap.Count)
			return null;
		return currentMap[y][x];
	}
	
    /// <summary>
    /// Returns rows that scrolled off the top to the pool, then appends rows until
    /// verticalTileCount + 4 are live. firstLiveTileY sits half a screen above cameraDepth: depth
    /// 20 with 18 rows gives floor(20 - 9) = 11, and a move from 10 to 11 despawns one row.
    /// </summary>
    public virtual void UpdateTileMap()
    {
        int oldFirstLiveTileY = firstLiveTileY;
		firstLiveTileY = (int)Mathf.Floor(cameraDepth - verticalTileCount * 0.5f);
		
		if(firstLiveTileY > oldFirstLiveTileY) {
			// Capping by Count keeps RemoveRange in range when the jump exceeds the live rows, as
			// on the first call, where currentMap is empty.
			int deletedLines = Mathf.Min(currentMap.Count, firstLiveTileY - oldFirstLiveTileY);
			for(int y=0; y <deletedLines; y++) {
				for(int x=0; x <horizontalTileCount; x++) {
					if(currentMap[y][x] != null)
                        DespawnTile(currentMap[y][x]);
				}
			}
			currentMap.RemoveRange(0, deletedLines);
		}
		else if(firstLiveTileY < oldFirstLiveTileY)
			print("ERROR - cannot scroll upwards");
		
		//this loop does a lot, it does 4 things that could be executed elsewhere, but are much more efficient to do all at once
		//1. adds new tiles as the camera descends
		//2. applies random low chances to some tiles to not exist
		//3. applies low chances for props and coins to exist 			
		for(int y=currentMap.Count; y < verticalTileCount + 4; y++) {
	        if(y >= currentMap.Count) {
				currentMap.Add(new System.Collections.Generic.List<Tile>());
	            for(int x=0; x < horizontalTileCount; x++) {
					//1.
					bool spawnTile = true;	
					int xCoord = x;
					int yCoord = firstLiveTileY + y;
					if(yCoord < 0) //stop tiles spawning above top line
						spawnTile = false;
					
					//2.	
					if(Random.value < 0.5f && yCoord > 0 || yCoord >= 333) //do not remove - removing this causes weird clumps, possibly because these checks are done off screen and messed up recycling? 
						spawnTile = false;
					
					// Each cell takes a pooled tile even when it becomes Air, which keeps rows
					// full and the pool count equal to the map size.
					Tile newTile = SpawnPooledTile( Utilities.TileToWorld(xCoord, yCoord) );
					currentMap[y].Add(newTile);						
                    currentMap[y][x].type = TileType.Dirt;
						
					if(!spawnTile) {
						currentMap[y][x].gameObject.SetActive(false);
                        currentMap[y][x].type = TileType.Air;

						// Only open cells in rows 0 to 329 can get water, lava or a prop.
						if(yCoord >= 0 && yCoord < 330) {
							//WATER PARTICLES
							if(!lavaMode) {
								// Water appears only above row 167; integer Random.Range excludes
								// the maximum, so this gives 5 to 16 particles.
								if(yCoord < 167 && Random.value < 0.15f) {
									int particles = Random.Range(5,17);
									for(int i2=0; i2<particles; i2++)
										WaterManager.SpawnWaterParticle(xCoord, yCoord);
								}
							}
                            else if (Random.value < 0.065f)
                            {
								// In lava mode this gives 3 to 8 particles; only the non-null ones
								// returned are flagged as lava.
								int particles = Random.Range(3,9);
								for(int i2=0; i2<particles; i2++) {
                                    WaterParticle cParticle = WaterManager.SpawnWaterParticle(xCoord, yCoord);
                                    if (cParticle != null)
                                        cParticle.lava = true;
								}
							}
							
							//PROPS
							float propSpawnChance = Mathf.Lerp(0.35f, 0.6f, cameraDepth / 333);
							if(Random.value < propSpawnChance) {
								GameObject prefab = propPrefabs[Random.Range(0, propPrefabs.Length)];
								SpawnProp(prefab, xCoord, yCoord);
							}
						}
					}
					else if(Random.value < 0.07f) 
                        currentMap[y][x].AddGoodie();
				}
			}
		}
    }
	
	/// <summary>
	/// Reuses the last pooled copy of this prefab, or instantiates a new one when the prefab has no
	/// pool list or its list is empty. New copies get myPrefab set, as the copies made in Awake do;
	/// reused ones are moved to the tile and reactivated.
	/// </summary>
	public static GameObject SpawnProp(GameObject prefab, int tileX, int tileY) {
        GameObject reclaimedProp = null;

		if(!pooledProps.ContainsKey(prefab)) {
			reclaimedProp = (GameObject)Instantiate(prefab, Utilities.TileToWorld(tileX, tileY), Quaternion.identity);
			reclaimedProp.GetComponent<DestroyOnScrollOut>().myPrefab = prefab;
		}
		else if(pooledProps[prefab].Count == 0) {
			reclaimedProp = (GameObject)Instantiate(prefab, Utilities.TileToWorld(tileX, tileY), Quaternion.identity);
			reclaimedProp.GetComponent<DestroyOnScrollOut>().myPrefab = prefab;
		}

        if (reclaimedProp == null) {
            System.Collections.Generic.List<GameObject> tilePropList = pooledProps[prefab];
            reclaimedProp = tilePropList[tilePropList.Count - 1];
            tilePropList.RemoveAt(tilePropList.Count - 1);
            reclaimedProp.transform.position = Utilities.TileToWorld(tileX, tileY);
            reclaimedProp.SetActive(true);
        }
		return reclaimedProp;
	}
	
	/// <summary>
	/// Runs first in Update, so UpdateTileMap sees this frame's cameraDepth.
	/// </summary>
	public virtual void PositionCamera()
    {
		offset = Time.time * 0.1f;
		clouds.GetComponent<Renderer>().material.SetTextureOffset( "_MainTex", new Vector2(offset,0) );
		
		// cameraDepth only follows the player downward, eased by cameraSmoothFactor and capped at
		// 350 - verticalTileCount * 0.25. With 18 rows the cap is 345.5, near the hell floor that
		// Awake places at -350.
		if (cameraDepth < cPlayer.position.y)
        {
			cameraDepth = Mathf.Lerp(cameraDepth, Mathf.Min(350 - verticalTileCount * 0.25f, cPlayer.position.y), cameraSmoothFactor * Time.deltaTime);
		}
		
		float screenRatio = Screen.width * 1f / Screen.height;
		// The half-height comes from the width, so the view spans horizontalTileCount - 1 tiles
		// across at any aspect ratio.
		Camera.main.orthographicSize = (horizontalTileCount-1) * 0.5f / screenRatio;
		
		// On the title screen the camera sits above the ground. A tap or click on the start button
		// ends the title and starts the scroll down; the two store buttons open their pages.
		if(title) {
			cameraContainer.position = new Vector3(horizontalTileCount*0.5f, 10, -50);
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
				if(Input.touchCount > 0)
					if (Input.GetTouch(0).phase == TouchPhase.Began) {
						if(startGameObj.GetComponent<GUITexture>().HitTest(Input.GetTouch(0).position)) {
							startGameObj.SetActive(false);
							scrollingToGame = true;
							title  = false;
						}
						if(playStoreBut.GetComponent<GUITexture>().HitTest(Input.GetTouch(0).position)) {
							Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_PLAY_STORE_APP_ID");
						}
						if(appStoreBut.GetComponent<GUITexture>().HitTest(Input.GetTouch(0).position)) {
							Application.OpenURL("https://itunes.apple.com/us/app/dig-to-hell/idYOUR_APP_STORE_APP_ID?ls=1&mt=8");
						}
					}
			}
			else {
					if (Input.GetMouseButtonDown(0)) {
						if(startGameObj.GetComponent<GUITexture>().HitTest(Input.mousePosition)) {
							startGameObj.SetActive(false);
							scrollingToGame = true;
							title  = false;
						}
						if(playStoreBut.GetComponent<GUITexture>().HitTest(Input.mousePosition)) {
							Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_PLAY_STORE_APP_ID");
						}
						if(appStoreBut.GetComponent<GUITexture>().HitTest(Input.mousePosition)) {
							Application.OpenURL("https://itunes.apple.com/us/app/dig-to-hell/idYOUR_APP_STORE_APP_ID?ls=1&mt=8");
						}
					}
			}
		}
		else if(scrollingToGame) {
			// Each frame the gap to -cameraDepth shrinks to 99.5% of itself, so the speed depends
			// on frame rate. Within 0.01 the scroll ends and the last branch takes over.
			if(cameraContainer.position.y > -cameraDepth + 0.01f) 
				cameraContainer.position = new Vector3(horizontalTileCount*0.5f, -cameraDepth + (cameraContainer.position.y+cameraDepth) * 0.995f, -50);
			else
				scrollingToGame = false;
			
			// While the camera is more than one unit away, the store buttons fade by 0.01 alpha
			// per frame.
			if(cameraContainer.position.y > -cameraDepth + 1) {
				adOpacity -= 0.01f;
				Color color = new Color(playStoreBut.GetComponent<GUITexture>().color.r, playStoreBut.GetComponent<GUITexture>().color.g, playStoreBut.GetComponent<GUITexture>().color.b, adOpacity);
				playStoreBut.GetComponent<GUITexture>().color = color;
				appStoreBut.GetComponent<GUITexture>().color = color;
			}
		}
		else
			cameraContainer.position = new Vector3(horizontalTileCount*0.5f, -cameraDepth - 2, -50);
		
		// shake falls to zero over shakeFalloffTime seconds. The camera eases toward a random
		// point at distance shakeAmplitude * shake, so at zero it settles back on its container.
		shake -= Time.deltaTime / shakeFalloffTime;
		shake = Mathf.Clamp01(shake);
		Vector3 targetShake = Random.insideUnitCircle.normalized * shakeAmplitude * shake;
		Camera.main.transform.localPosition = Vector3.Lerp(Camera.main.transform.localPosition, targetShake, cameraShakeSmooth * Time.deltaTime);
		
		//Background follows ground at half speed until ground catches up after about 50M
		float backgroundOffset = cameraDepth * Mathf.Lerp(0, 0.5f, (cameraDepth / 50));
		Vector2 backgroundOffset2 = backgroundMaterial.mainTextureOffset;
		backgroundOffset2.y = backgroundOffset;
		backgroundMaterial.mainTextureOffset = backgroundOffset2;
	}
	
	/// <summary>
	/// A one-way switch that fires once deeper than 168 with no water particles left; only Awake
	/// clears it here.
	/// </summary>
	public virtual void CheckForLavaMode() {
		if(!lavaMode && cameraDepth > 168f && WaterManager.waterParticles.Count == 0) 
			lavaMode = true;
	}
	
	/// <summary>
	/// At 50 coins the lock renderer is hidden. After the victory flag, the door animation is
	/// started on every frame past 3 seconds. Past 6 seconds, the coin count is saved as the score
	/// and sent as a SetScore message to a scene object found by name, and the ending scene loads.
	/// </summary>
	public virtual void CheckForVictory() {
		if(PlayerControl.coins >= 50) {
			hellLock.enabled = false;
		}
			
		
		if(PlayerControl.victory) {
			victoryTimer += Time.deltaTime;
			if(victoryTimer > 3) {
				hellDoor.animation.Play();
			}
			if(victoryTimer > 6) {
				Globals.score = PlayerControl.coins;
				GameObject facebook = GameObject.Find("FacebookStuff");
				Component fbMediator = facebook.GetComponent("FacebookMediator");
				fbMediator.SendMessage("SetScore", PlayerControl.coins);
				TransitionControl.LoadLevel("ending");
			}
		}
	}
	
	public void Start() {
		musicPlayer.Play();
	}
	
	/// <summary>
	/// Static fields outlive the scene, so they are reset on each load. Order matters: instance
	/// must be set before the tile lookups run, the player must exist before PositionCamera reads
	/// it, and the tile pool must be filled before UpdateTileMap lays the first rows.
	/// </summary>
	public virtual void Awake() {
		instance = this;
	
		lavaMode = false;
		dugFirstTile = false;
		cameraDepth = 0;
		firstLiveTileY = -int.MaxValue;
		
		shake = 0;
		
		cPlayer = ((GameObject)Instantiate(playerPrefab)).GetComponent<PlayerControl>();
		currentMap = new System.Collections.Generic.List<System.Collections.Generic.List<Tile>>();

        SetupPooledTiles();
        
		pooledProps = new System.Collections.Generic.Dictionary<GameObject, System.Collections.Generic.List<GameObject>>();
		for(int i=0; i<propPrefabs.Length; i++) {
			pooledProps.Add(propPrefabs[i], new System.Collections.Generic.List<GameObject>());
			// Four inactive copies per prop prefab; SpawnProp instantiates more when these run
			// out.
			for(int n=0; n<4; n++) {
				GameObject prop = (GameObject)Instantiate(propPrefabs[i]);
				prop.GetComponent<DestroyOnScrollOut>().myPrefab = propPrefabs[i];
				prop.SetActive(false);
				pooledProps[propPrefabs[i]].Add(prop);
			}
		}
		
		pooledDigEffects = new System.Collections.Generic.List<ParticleSystem>();
		// Ten dig effects are pooled; SpawnDigEffect skips playing when none is left.
		for(int i=0; i<10; i++)
		    pooledDigEffects.Add(((GameObject)Instantiate(digEffect)).particleSystem);
		
		PositionCamera();
		UpdateTileMap();

		//PLACE BLOCKERS
		waterBlocker.position = new Vector3(horizontalTileCount * 0.5f, waterBlocker.position.y, waterBlocker.position.z);
		waterBlocker.localScale = new Vector3(horizontalTileCount, waterBlocker.localScale.y, waterBlocker.localScale.z);
		hellFloor.position = new Vector3(horizontalTileCount * 0.5f, hellFloor.position.y, hellFloor.position.z);
		hellFloor.position = new Vector3(hellFloor.position.x, -350, hellFloor.position.z);	
		hellDoor.transform.parent = null;
		hellFloor.localScale = new Vector3(horizontalTileCount, hellFloor.localScale.y, hellFloor.localScale.z);
        
		introContainer.position = new Vector3(horizontalTileCount * 0.5f, introContainer.position.y, introContainer.position.z);
		introContainer.position = new Vector3(introContainer.position.x, introContainer.position.y, 5);
		introContainer.localScale = Vector3.one * horizontalTileCount;
		
		background.localScale = new Vector3(horizontalTileCount, verticalTileCount, 1);
		sky.position = new Vector3(sky.position.x, sky.position.y, 7);
		grass.position = new Vector3(grass.position.x, grass.position.y, -0.5f);
		
		groundMaterial.SetFloat("_HorizontalTileCount", horizontalTileCount * 0.25f);
	}

	public void Update() {
		PositionCamera();
		UpdateTileMap();
		CheckForLavaMode();
		CheckForVictory();
	}
}
