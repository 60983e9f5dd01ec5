// The example host's scenes "game" and "ending": what Unity's saved scenes would hold. Each builder
// makes the objects, adds the game's components, sets the fields that the scripts read and makes
// the prefabs. Art is a blank placeholder: empty meshes, materials and textures.
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Host.scenes maps a scene name to the builder that fills it; "game" and "ending" are the
	/// names the tests later see in Host.loadedLevel.
	/// </summary>
	public static void Register()
	{
		Host.scenes["game"] = Game;
		Host.scenes["ending"] = Ending;
	}

	/// <summary>
	/// The parent is set before the position, so x, y and z are local to the parent: the hell door
	/// made at (0, 0, -2) under the hell floor sits two units in front of wherever the floor is.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>
	/// Each component gets an object of its own, named after it, which is how the tests can reach
	/// one with GameObject.Find, as they do for "Super Input".
	/// </summary>
	static T Add<T>(string name, Transform parent = null) where T : Component, new()
	{
		return Make(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// One AudioSource per object, named with a suffix counted from 0: a count of 3 for "Punch"
	/// gives "Punch 0" to "Punch 2", and a count of 0 gives an empty array.
	/// </summary>
	static AudioSource[] Sounds(string name, int count)
	{
		AudioSource[] sounds = new AudioSource[count];
		for (int i = 0; i < count; i++)
			sounds[i] = Add<AudioSource>(name + " " + i);
		return sounds;
	}

	static ParticleSystem Particles(string name, Transform parent, float emissionRate)
	{
		ParticleSystem particles = Add<ParticleSystem>(name, parent);
		// The rate is in particles per second. Blood and digging dust pass 0, while tile dust
		// passes 10 and flames pass 30.
		particles.emissionRate = emissionRate;
		return particles;
	}

	/// <summary>A button laid out on the 768x1024 reference screen and scaled to this one.</summary>
	static GUITexture Button(string name, Rect inset, int offY, bool noPos)
	{
		GUITexture button = Add<GUITexture>(name);
		button.pixelInset = inset;
		// offY and noPos are handed to arrowsScaleAndPosition unchanged. Only the start button
		// passes an offset (150), and only the two store buttons pass noPos true.
		arrowsScaleAndPosition scale = button.gameObject.AddComponent<arrowsScaleAndPosition>();
		scale.offY = offY;
		scale.noPos = noPos;
		return button;
	}

	static Animation Animated(GameObject g, string clip)
	{
		Animation animation = g.AddComponent<Animation>();
		// The clip holds nothing but its name, and the name is what counts: the victory test asks
		// the hell door whether "Open" is playing.
		animation.clip = new AnimationClip { name = clip };
		return animation;
	}

	static Color Grey(float value) { return new Color(value, value, value); }

	static void Game()
	{
		// Awake before GameManager, whose first rows already hold water.
		WaterManager water = Add<WaterManager>("Water Manager");
		water.maxWaterPerTile = 16;
		water.particleMesh = new Mesh();
		water.waterMaterial = new Material();
		water.lavaMaterial = new Material();

		// This Globals is handed to the manager below, and the victory test later reads the score
		// from Globals.score.
		Globals globals = Add<Globals>("Global");
		Add<FacebookMediator>("FacebookStuff");

		GameObject cameraContainer = Make("Camera Container");
		// The camera hangs inside a container, and the manager is given the container; the spikes
		// test sees the shake as a non-zero local position of the camera itself.
		GameObject mainCamera = Make("Main Camera", cameraContainer.transform);
		// Camera.main, which the tests read, finds the camera by this tag.
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();

		LightControl light = Make("Light").AddComponent<LightControl>();
		light.gameObject.AddComponent<Light>();
		light.surfaceLightColor = new Color(1, 0.95f, 0.8f);
		light.hellLightColor = new Color(1, 0.2f, 0.1f);
		light.surfaceLightDirection = new Vector3(0.3f, -1, 1);
		light.hellLightDirection = new Vector3(-0.3f, -1, 0.5f);

		TransitionControl transition = Add<TransitionControl>("Transition");
		transition.transitionDuration = 0.5f;
		transition.transitionStyle = new GUIStyle();

		SuperInput input = Add<SuperInput>("Super Input");
		input.minJoystickMovement = 0.01f;
		input.thumbCircleTime = 0.2f;
		input.thumbCircleStyle = new GUIStyle();
		input.dPadStyle = new GUIStyle();
		input.thumbCircleSize = 0.15f;
		// Sizes are fractions of the screen width. The tests expect the d-pad's half side to be
		// baseDPadSize times the mode's factor times Screen.width, so the large pad uses 0.15 of
		// the width and the small one 0.15 × 0.6 = 0.09.
		input.baseDPadSize = 0.15f;
		input.smallDPadSize = 0.6f;
		// These are the pad centres as fractions of width and height; the tests compare them with
		// the drawn rectangle, whose y counts from the top.
		input.largeDPadTargetPosition = new Vector2(0.2f, 0.8f);
		input.smallDPadTargetPosition = new Vector2(0.12f, 0.88f);

		HUDControl hud = Add<HUDControl>("HUD");
		hud.interfaceFadeInTime = 1;
		hud.airFadeTime = 0.5f;
		hud.minAirFlashSpeed = 2;
		hud.maxAirFlashSpeed = 12;
		hud.airSize = 14;
		hud.airColor = new Color(0.6f, 0.9f, 1);
		hud.airShadowColor = Grey(0);
		hud.coinSize = 24;
		hud.coinFlashDuration = 0.5f;
		hud.coinColor = new Color(1, 0.85f, 0.2f);
		hud.coinShadowColor = Grey(0);
		hud.depthColor = Grey(1);
		hud.depthShadowColor = Grey(0);
		hud.gameOverSize = 40;
		hud.purgatorySize = 30;
		hud.damageSmooth = 5;
		hud.airStyle = new GUIStyle();
		hud.coinStyle = new GUIStyle();
		hud.gameOverStyle = new GUIStyle();
		hud.damageStyle = new GUIStyle();
		hud.healthBarStyle = new GUIStyle();
		hud.healthBarBackgroundStyle = new GUIStyle();
		hud.hungerBarStyle = new GUIStyle();
		hud.hungerBarBackgroundStyle = new GUIStyle();
		hud.hungerBarFlashingBackgroundStyle = new GUIStyle();
		hud.airBarStyle = new GUIStyle();
		hud.airBarBackgroundStyle = new GUIStyle();
		hud.airBarFlashingBackgroundStyle = new GUIStyle();

		GUITexture logo = Add<GUITexture>("Logo");
		logo.transform.position = new Vector3(0.5f, 0.75f, 0);
		// The position is a fraction of the screen and the inset is in pixels around it: an inset
		// of -128, -64 that is 256 by 128 centres the logo at half the width and three quarters of
		// the height.
		logo.pixelInset = new Rect(-128, -64, 256, 128);
		MainMenuControl menu = Add<MainMenuControl>("Main Menu");
		menu.gameTitle = "DIG DOWN";
		menu.fadeOutTime = 1;
		menu.titleSize = 40;
		menu.instructionsSize = 18;
		menu.instructionsColor = Grey(1);
		menu.instructionsShadowColor = Grey(0);
		menu.titleColor = new Color(1, 0.3f, 0.1f);
		menu.titleShadowColor = Grey(0);
		menu.titleStyle = new GUIStyle();
		menu.instructionsStyle = new GUIStyle();

		// The insets use the 768 by 1024 reference screen. The app store button starts at 528, so
		// at 200 wide it ends at 728, the same 40 pixels from the right edge as the play store
		// button is from the left.
		GUITexture startButton = Button("Start Button", new Rect(0, 0, 200, 100), 150, false);
		GUITexture playStore = Button("Play Store Button", new Rect(40, 40, 200, 80), 0, true);
		GUITexture appStore = Button("App Store Button", new Rect(528, 40, 200, 80), 0, true);
		GUIText startLabel = Add<GUIText>("Start Label");
		startLabel.text = "START";
		// 384 is half the 768 reference width, so the label is centred horizontally; textScale
		// gets the same reference resolution as the buttons.
		startLabel.pixelOffset = new Vector2(384, 362);
		startLabel.fontSize = 32;
		textScale labelScale = startLabel.gameObject.AddComponent<textScale>();
		labelScale.scaleByWidth = true;
		labelScale.baseResX = 768;
		labelScale.baseResY = 1024;

		AdMobLauncher ads = Add<AdMobLauncher>("Ads");
		ads.androidAdmobID = "ca-app-pub-placeholder/android";
		ads.iOSAdmobID = "ca-app-pub-placeholder/ios";

		// The surface and the bottom of the world.
		Transform waterBlocker = Make("Water Blocker", null, 0, 1, -5).transform;
		Transform hellFloor = Make("Hell Floor").transform;
		GameObject hellDoor = Make("Hell Door", hellFloor, 0, 0, -2);
		Animated(hellDoor, "Open");
		// The lock is a child of the door, which is a child of the floor. The victory test expects
		// the lock's renderer to be disabled once the miner reaches the bottom with 50 dollars or
		// more.
		Renderer hellLock = Add<Renderer>("Hell Lock", hellDoor.transform);
		Transform introContainer = Make("Intro Container", null, 0, 5, 0).transform;
		Transform sky = Make("Sky", null, 0, 10, 0).transform;
		Transform grass = Make("Grass", null, 5, 0, 0).transform;
		Transform background = Make("Background").transform;
		Renderer clouds = Add<Renderer>("Clouds");
		clouds.material = new Material();

		// Life and decoration near the surface.
		GameObject critter = Make("Critter", null, 2, 0.1f, 1);
		Animated(critter, "move");
		critter.AddComponent<EnAn_critterBehavior>().move2 = true;
		Animated(Make("Flower", null, 7, 0.2f, 0), "sway").gameObject.AddComponent<EnAn_animSpeedRandomizer>();
		Make("Windmill Blades", null, 8, 3, 2).AddComponent<EnAn_rotateThis>();
		GameObject bird = Make("Bird", null, 4, 4, 2);
		bird.AddComponent<EnAn_randomRotateOverTime>();
		bird.AddComponent<EnAn_moveThisRandom>();
		bird.AddComponent<EnAn_killSometime>();
		Make("Butterfly", null, 6, 1, 1).AddComponent<EnAn_destroyThisTimed>().destroyTime = 20;
		EnAn_getRandomTexture bush = Make("Bush", null, 1, 0.3f, 1).AddComponent<EnAn_getRandomTexture>();
		bush.gameObject.AddComponent<Renderer>().material = new Material();
		bush.texture = new Texture[] { new Texture(), new Texture(), new Texture() };
		Make("Tree", null, 9, 1, 1).AddComponent<Billboard>();

		GameManager manager = Make("Game Manager").AddComponent<GameManager>();
		// The world is 10 tiles across: the wrap test walks right from x 9.5 and ends up between 0
		// and 1.
		manager.horizontalTileCount = 10;
		manager.cameraSmoothFactor = 3;
		manager.shakeFalloffTime = 0.5f;
		manager.shakeAmplitude = 0.5f;
		manager.cameraShakeSmooth = 20;
		manager.cameraContainer = cameraContainer.transform;
		manager.groundMaterial = new Material();
		manager.backgroundMaterial = new Material();
		manager.waterBlocker = waterBlocker;
		manager.hellFloor = hellFloor;
		manager.hellDoor = hellDoor.transform;
		manager.hellLock = hellLock;
		manager.introContainer = introContainer;
		manager.sky = sky;
		manager.grass = grass;
		manager.background = background;
		manager.clouds = clouds.gameObject;
		manager.startGameObj = startButton.gameObject;
		manager.playStoreBut = playStore.gameObject;
		manager.appStoreBut = appStore.gameObject;
		manager.globals = globals;
		manager.adComponent = ads;
		// Punch and dig sounds come in arrays of three; the digging test checks only that some
		// member of the array is playing, not which one.
		manager.punchingSounds = Sounds("Punch", 3);
		manager.digSounds = Sounds("Dig", 3);
		manager.enemyDieSounds = Sounds("Enemy Die", 2);
		manager.treasureBlockSound = Add<AudioSource>("Treasure");
		manager.coinSound = Add<AudioSource>("Coin");
		manager.healthPackSound = Add<AudioSource>("Health Pack");
		manager.eatFoodSound = Add<AudioSource>("Eat");
		manager.playerJumpSound = Add<AudioSource>("Jump");
		manager.playerLandSound = Add<AudioSource>("Land");
		manager.playerDeathSound = Add<AudioSource>("Death");
		manager.musicPlayer = Add<AudioSource>("Music");

		manager.playerPrefab = Player();
		manager.tilePrefab = Tile();
		GameObject digEffect = Make("Dig Effect");
		digEffect.AddComponent<ParticleSystem>();
		// With a deleteTime of 0.5, the digging test finds the pool back at ten effects one second
		// after a tile broke and took one.
		digEffect.AddComponent<DigBreakControl>().deleteTime = 0.5f;
		// Saved inactive: an effect waits in the pool until SpawnDigEffect turns it on.
		digEffect.SetActive(false);
		Host.MakePrefab(digEffect);
		manager.digEffect = digEffect;
		// The coin prefab is also the first entry of propPrefabs, so the loop below makes it a
		// prefab along with the other props. Pickup, Enemy, Fire, Boulder and Spikes do not make
		// prefabs themselves.
		manager.coinPrefab = Pickup("Coin", CoinType.Coin, false);
		manager.propPrefabs = new GameObject[] {
			manager.coinPrefab, Pickup("Food", CoinType.Food, true), Pickup("Health Pack", CoinType.Health, true),
			Enemy("Bat", EnemyType.Bat), Enemy("Worm", EnemyType.Worm), Enemy("Spider", EnemyType.Spider),
			Fire(), Boulder(), Spikes()
		};
		foreach (GameObject prop in manager.propPrefabs)
			Host.MakePrefab(prop);
	}

	/// <summary>A 0.4 by 0.8 miner: it fits a tunnel and jumps about 1.6 tiles high.</summary>
	static GameObject Player()
	{
		PlayerControl player = Add<PlayerControl>("Player");
		GameObject model = Make("Miner Model", player.transform);
		player.myRenderers = new Renderer[] { model.AddComponent<Renderer>() };
		player.myAnimation = model.AddComponent<Animation>();
		player.myAnimator = model.AddComponent<Animator>();
		player.diggingEffect = Particles("Digging Dust", Make("Digging Pivot", player.transform).transform, 0);
		player.bloodEffect = Particles("Blood", player.transform, 0);
		player.audioListener = player.gameObject.AddComponent<AudioListener>();
		// With two respawns, the death test loses two lives and gets the miner back each time, and
		// the third death ends the game.
		player.numberOfRespawns = 2;
		// These are half extents. Standing on the top row, the miner's centre is at y -0.4004,
		// about 0.4 from the surface at 0, and a wall at x 6 stops it at 6 - 0.2 = 5.8.
		player.width = 0.2f;
		player.height = 0.4f;
		player.positionSmoothingFactor = 20;
		player.turnSmooth = 10;
		player.moveSpeed = 4;
		player.gravity = 30;
		player.underwaterGravity = 5;
		// With gravity 30, a jump speed of 10 rises v²/2g = 100/60 ≈ 1.67 units, the summary's 1.6
		// tiles, which is enough to climb a one-tile step.
		player.jumpStrength = 10;
		// A jump still counts within 0.1 s of leaving the ground: the grace test jumps after 0.05
		// s and rises, but a jump after 0.2 s of falling does nothing.
		player.fallingJumpTimeAllowance = 0.1f;
		player.initialGravity = 10;
		player.terminalVelocity = 15;
		player.shakeDamageMultiplier = 5;
		// Digging one tile takes half a second of holding a direction: after 0.3 s the tile is
		// still dirt, and after 0.55 s it is air.
		player.tileDigTime = 0.5f;
		player.boulderPushStartTime = 0.3f;
		player.respawnTime = 3;
		player.drownTime = 8;
		player.starveTime = 120;
		// While digging, hunger drains over 60 s, so one second of digging leaves about 1 - 1/60 ≈
		// 0.983.
		player.diggingStarveTime = 60;
		player.starvingDPS = 0.1f;
		player.drowningDPS = 0.2f;
		player.lavaDPS = 0.5f;
		player.airRefillTime = 2;
		// At 0.5 per second, half a second on spikes takes health from 1 to about 0.75, inside the
		// test's range of 0.7 to 0.8.
		player.spikeDPS = 0.5f;
		player.healthStyle = new GUIStyle();
		player.coinStyle = new GUIStyle();
		Host.MakePrefab(player.gameObject);
		return player.gameObject;
	}

	/// <summary>A tile with its hidden goodie, its dust and three doodads, of which the picker keeps
	/// one.</summary>
	static GameObject Tile()
	{
		GameObject tile = Make("Tile");
		tile.AddComponent<Renderer>().material = new Material();
		Renderer goodie = Add<Renderer>("Goodie", tile.transform);
		goodie.gameObject.tag = "Goodie Doodads";
		Particles("Tile Dust", tile.transform, 10);
		DoodadPicker picker = Add<DoodadPicker>("Doodad Picker", tile.transform);
		picker.doodads = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			picker.doodads[i] = Make("Doodad " + i, Make("Doodad Holder " + i, tile.transform).transform);
			picker.doodads[i].AddComponent<Renderer>();
		}
		Host.MakePrefab(tile);
		return tile;
	}

	static GameObject Prop(string name)
	{
		GameObject prop = Make(name);
		// Every prop gets DestroyOnScrollOut and a model child named after it; the caller then
		// adds the component for that kind of prop.
		prop.AddComponent<DestroyOnScrollOut>();
		Add<Renderer>(name + " Model", prop.transform);
		return prop;
	}

	static GameObject Pickup(string name, CoinType type, bool grounded)
	{
		GameObject prop = Prop(name);
		PickupControl pickup = prop.AddComponent<PickupControl>();
		pickup.type = type;
		pickup.grabDist = 0.6f;
		pickup.spinSpeed = 180;
		pickup.spinModSmooth = 2;
		// Food and health packs get a GroundedPropHelper. The coin, made with grounded false, gets
		// none.
		if (grounded)
			prop.AddComponent<GroundedPropHelper>();
		if (type == CoinType.Food) {
			FoodModelPicker food = prop.AddComponent<FoodModelPicker>();
			food.meshFilter = prop.AddComponent<MeshFilter>();
			food.meshes = new Mesh[] { new Mesh(), new Mesh(), new Mesh() };
		}
		return prop;
	}

	static GameObject Enemy(string name, EnemyType type)
	{
		GameObject prop = Prop(name);
		EnemyControl enemy = prop.AddComponent<EnemyControl>();
		// All enemy kinds get the same values here; only type sets a bat, a worm and a spider
		// apart.
		enemy.type = type;
		enemy.damagePerSecond = 0.3f;
		enemy.drownThreshold = 6;
		enemy.drownTime = 1;
		enemy.hitDist = 0.5f;
		enemy.moveSpeed = 1.5f;
		enemy.moveSmooth = 10;
		enemy.heightFromFloor = 0.3f;
		enemy.gravityForce = 20;
		enemy.minJumpForce = 5;
		enemy.maxJumpForce = 8;
		enemy.jumpsPerSecond = 0.5f;
		enemy.turnSmooth = 10;
		enemy.bloodEffect = Particles("Blood", prop.transform, 0);
		return prop;
	}

	static GameObject Fire()
	{
		GameObject prop = Prop("Fire");
		FireControl fire = prop.AddComponent<FireControl>();
		fire.burnDist = 0.7f;
		fire.burnDPS = 0.3f;
		fire.particleEffect = Particles("Flames", prop.transform, 30);
		fire.myBurnLoop = Add<AudioSource>("Burn Loop", prop.transform);
		fire.myBurnoutSound = Add<AudioSource>("Burnout", prop.transform);
		// Fire and spikes set checkContinuously; the grounded pickups keep the helper's default.
		prop.AddComponent<GroundedPropHelper>().checkContinuously = true;
		return prop;
	}

	static GameObject Boulder()
	{
		GameObject prop = Prop("Boulder");
		BoulderControl boulder = prop.AddComponent<BoulderControl>();
		// The push lasts 0.3 s, the same as the miner's boulderPushStartTime, and follows a
		// straight curve from 0 to 1.
		boulder.pushTime = 0.3f;
		boulder.pushCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		boulder.gravityForce = 20;
		boulder.myGraphic = Make("Boulder Graphic", prop.transform).transform;
		boulder.slideSound = Add<AudioSource>("Slide", prop.transform);
		boulder.landingSound = Add<AudioSource>("Landing", prop.transform);
		return prop;
	}

	/// <summary>On layer 8, the one PlayerControl's raycast looks for.</summary>
	static GameObject Spikes()
	{
		GameObject prop = Prop("Spikes");
		prop.layer = 8;
		prop.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 1);
		prop.AddComponent<GroundedPropHelper>().checkContinuously = true;
		return prop;
	}

	static void Ending()
	{
		// A later copy of the score holder: it removes itself.
		Add<Globals>("Global");
		Add<FacebookMediator>("FacebookStuff");

		// Unlike in the game scene, the camera has no container: it stands 10 units back at height
		// 1.
		GameObject mainCamera = Make("Main Camera", null, 0, 1, -10);
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();

		TransitionControl transition = Add<TransitionControl>("Transition");
		transition.transitionDuration = 0.5f;
		transition.transitionStyle = new GUIStyle();

		EndingControl ending = Add<EndingControl>("Ending");
		ending.musicPlayer = Add<AudioSource>("Ending Music");
		ending.audioListener = mainCamera.AddComponent<AudioListener>();
		GUITexture share = Add<GUITexture>("Share Button");
		share.transform.position = new Vector3(0.25f, 0.2f, 0);
		// Both buttons are 160 by 60 pixels and centred by their insets. The share button sits at
		// a quarter of the width and the retry button at three quarters, both a fifth of the way
		// up.
		share.pixelInset = new Rect(-80, -30, 160, 60);
		ending.facebookButton = share.gameObject;
		ending.retryButton = Add<GUITexture>("Retry Button");
		ending.retryButton.transform.position = new Vector3(0.75f, 0.2f, 0);
		ending.retryButton.pixelInset = new Rect(-80, -30, 160, 60);
		ending.endingText = Add<GUIText>("Ending Text").gameObject;
		ending.finishText = Add<GUIText>("Finish Text");

		EndingLightControl light = Add<EndingLightControl>("Disco Light");
		light.gameObject.AddComponent<Light>();
		light.flashDuration = 0.5f;
		light.whenIsTheDrop = 8;
		light.signMaterial = new Material();
		// The light shares the ending's music source rather than having its own. It sways the
		// camera along a curve that rises from 0 to 3 at its middle and falls back to 0.
		light.musicPlayer = ending.musicPlayer;
		light.theCamera = mainCamera.transform;
		light.cameraSwayCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 3), new Keyframe(1, 0));
	}
}
