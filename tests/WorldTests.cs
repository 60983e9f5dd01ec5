/*
 * Drives the game scene through the Play helpers and checks the world's rules: row recycling and
 * camera follow, prop pooling, pickups, boulders, enemies, fire, water and lava, and decoration.
 * Each test starts with Play.Load, which reloads the scene with a fixed random seed and all keys
 * released, and most then call Play.Solid so that rows from 0 down are plain dirt with the player
 * on row 0 in column 5. Tests then dig with Play.Air, spawn props or water, run 60-per-second
 * frames and read the game's static state. Tile rows count downward while transform y falls: the
 * boulder in row 1 sits at y -1.5.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
	[Fact]
	public void RowsAreMadeAsTheCameraGoesDownAndRecycledAboveItAndTheCameraFollowsDownOnly()
	{
		Play.Load();
		Play.Press(new Vector2(240, 283));
		// Counts every tile, pooled or live, so the later check proves that rows are recycled
		// rather than created or lost.
		int tiles = GameManager.pooledTiles.Count + GameManager.currentMap.Sum(row => row.Count);
		GameManager.cameraDepth = 60;
		Play.Player.position = new Vector2(5.5f, 70);
		Play.Frames(1);
		Assert.InRange(GameManager.cameraDepth, 62, 70);
		// The first live row is half a screen of rows above the camera depth; with a depth of 65.3
		// and a count of 10 this is floor(60.3), which is 60.
		int first = Mathf.FloorToInt(GameManager.cameraDepth - Play.Manager.verticalTileCount * 0.5f);
		Assert.Equal(first, GameManager.firstLiveTileY);
		Assert.Equal(Play.Manager.verticalTileCount + 4, GameManager.currentMap.Count);
		Assert.Equal(first, GameManager.currentMap[0][0].position.y);
		Assert.Equal(tiles, GameManager.pooledTiles.Count + GameManager.currentMap.Sum(row => row.Count));
		Tile[] live = GameManager.currentMap.SelectMany(row => row).ToArray();
		// New rows are generated with content: at least one air tile holds water and one dirt tile
		// holds a goodie.
		Assert.Contains(live, t => t.type == TileType.Air && t.waterParticles.Count > 0);
		Assert.Contains(live, t => t.type == TileType.Dirt && t.containsGoodie);
		// Moving the player back up must leave the depth unchanged, and the container stays
		// between -depth and -10.
		float depth = GameManager.cameraDepth;
		Play.Player.position = new Vector2(5.5f, 10);
		Play.Frames(0.5f);
		Assert.Equal(depth, GameManager.cameraDepth);
		Assert.InRange(Play.Manager.cameraContainer.position.y, -depth, -10);
	}

	[Fact]
	public void PropsGoBackToTheirPoolsAboveTheCameraOrOverAir()
	{
		Play.Load();
		Play.Solid();
		GameObject spikes = Play.Spawn("Spikes", 2, 0);
		GameObject food = Play.Spawn("Food", 3, 0);
		GameObject coin = Play.Spawn("Coin", 4, 0);
		Play.Frames(0.1f);
		Assert.True(spikes.activeSelf && food.activeSelf && coin.activeSelf);
		// Digging out the tile under the spikes returns them to their pool within 0.1 s.
		Play.Air(2, 1);
		Play.Frames(0.1f);
		Assert.False(spikes.activeSelf);
		// Takes the last prefab in the list as the spikes prefab, matching the name lookup in
		// Play.Spawn.
		Assert.Contains(spikes, GameManager.pooledProps[Play.Manager.propPrefabs.Last()]);
		// Spawning again hands back the same pooled object instead of a new one.
		Assert.Same(spikes, Play.Spawn("Spikes", 6, 0));
		Play.Press(new Vector2(240, 283));
		// Depth 30 puts row 0 above the live rows, so the coin is pooled under coinPrefab.
		GameManager.cameraDepth = 30;
		Play.Frames(3);
		Assert.False(coin.activeSelf);
		Assert.Contains(coin, GameManager.pooledProps[Play.Manager.coinPrefab]);
	}

	[Theory]
	[InlineData(CoinType.Coin)]
	[InlineData(CoinType.Food)]
	[InlineData(CoinType.Health)]
	public void PickupsSpinAndAddMoneyFoodOrHealthWithTheirSound(CoinType type)
	{
		Play.Load();
		Play.Solid();
		// Starts hunger and health at half so the food gain of 0.15 and the health gain of 0.25
		// show as 0.65 and 0.75.
		PlayerControl.hunger = 0.5f;
		PlayerControl.health = 0.5f;
		// Row -1 is air after Play.Solid, so the pickup floats above the player's row.
		GameObject prop = GameManager.SpawnProp(Play.Manager.propPrefabs.First(p => p.GetComponent<PickupControl>() != null && p.GetComponent<PickupControl>().type == type), 2, -1);
		Play.Frames(0.2f);
		// A nonzero y rotation after 0.2 s shows that the pickup spins.
		Assert.NotEqual(0, prop.transform.eulerAngles.y);
		// Placing the pickup on the player collects it within a single frame.
		prop.transform.position = Play.Player.transform.position;
		Play.Frames(1 / 60f);
		Assert.False(prop.activeSelf);
		AudioSource sound = type == CoinType.Coin ? Play.Manager.coinSound : type == CoinType.Food ? Play.Manager.eatFoodSound : Play.Manager.healthPackSound;
		Assert.True(sound.isPlaying);
		Assert.Equal(type == CoinType.Coin ? 1 : 0, PlayerControl.coins);
		Assert.Equal(type == CoinType.Food ? 0.65f : 0.5f, PlayerControl.hunger, 3);
		Assert.Equal(type == CoinType.Health ? 0.75f : 0.5f, PlayerControl.health, 3);
	}

	[Fact]
	public void ABoulderIsPushedByHoldingAgainstItIntoAir()
	{
		Play.Load();
		Play.Solid();
		// Digs the player's tile and the two to its right, so the boulder has air to move into.
		Play.Air(5, 0, 6, 0, 7, 0);
		GameObject boulder = Play.Spawn("Boulder", 6, 0);
		Play.Frames(0.5f);
		Assert.Equal(TileType.Boulder, Play.At(6, 0).type);
		// A 0.2 s hold must not move the boulder; only the longer 1.2 s hold pushes it one tile,
		// to the center of column 7.
		Play.Hold(KeyCode.RightArrow, 0.2f);
		Assert.Equal(TileType.Boulder, Play.At(6, 0).type);
		Play.Hold(KeyCode.RightArrow, 1.2f);
		Play.Frames(0.5f);
		Assert.Equal(TileType.Air, Play.At(6, 0).type);
		Assert.Equal(TileType.Boulder, Play.At(7, 0).type);
		Assert.Equal(7.5f, boulder.transform.position.x, 2);
		Assert.True(boulder.GetComponent<BoulderControl>().slideSound.isPlaying);
	}

	[Fact]
	public void ABoulderSettlesWithoutSmashingThenFallsIntoAirAndSmashesTheDirtBelow()
	{
		Play.Load();
		Play.Solid();
		// The boulder falls from row 0 into air at row 1 and settles on the dirt at row 2 without
		// breaking it.
		Play.Air(2, 0, 2, 1);
		GameObject boulder = Play.Spawn("Boulder", 2, 0);
		Play.Frames(1);
		Assert.Equal(TileType.Boulder, Play.At(2, 1).type);
		Assert.Equal(TileType.Dirt, Play.At(2, 2).type);
		Assert.Equal(-1.5f, boulder.transform.position.y, 3);
		// Once row 2 is dug, the boulder falls through it, smashes the dirt at row 3 and takes its
		// place, then stops on row 4.
		Play.Air(2, 2);
		Play.Frames(1);
		Assert.Equal(TileType.Air, Play.At(2, 2).type);
		Assert.Equal(TileType.Boulder, Play.At(2, 3).type);
		Assert.Equal(TileType.Dirt, Play.At(2, 4).type);
		Assert.True(boulder.GetComponent<BoulderControl>().landingSound.isPlaying);
	}

	[Fact]
	public void ABoulderPushesThePlayerOutOfItsTileAndAFallingOneClearsWater()
	{
		Play.Load();
		Play.Solid();
		// The player falls from -0.4004 into the dug tile below, to 0.5996, one row deeper.
		Play.Air(5, 0, 8, 0, 8, 1);
		Play.Water(8, 1, 5);
		Play.Frames(1);
		Assert.Equal(0.5996f, Play.Player.position.y, 3);
		Play.Spawn("Boulder", 5, 0);
		// This boulder drops from row 0 into the watered tile at row 1 and removes all five
		// particles, from the tile and from WaterManager's list.
		Play.Spawn("Boulder", 8, 0);
		Play.Frames(1);
		Assert.Equal(TileType.Boulder, Play.At(5, 0).type);
		Assert.Equal(-0.4004f, Play.Player.position.y, 3);
		Assert.Equal(TileType.Boulder, Play.At(8, 1).type);
		Assert.Empty(Play.At(8, 1).waterParticles);
		Assert.Empty(WaterManager.waterParticles);
	}

	static EnemyControl Enemy(EnemyType type, int x, int y)
	{
		// Picks the first prefab whose EnemyControl has the given type.
		return GameManager.SpawnProp(Play.Manager.propPrefabs.First(p => p.GetComponent<EnemyControl>() != null && p.GetComponent<EnemyControl>().type == type), x, y).GetComponent<EnemyControl>();
	}

	[Theory]
	[InlineData(EnemyType.Bat)]
	[InlineData(EnemyType.Worm)]
	[InlineData(EnemyType.Spider)]
	public void EnemiesTurnAtWallsAndHurtThePlayerOnContact(EnemyType type)
	{
		Play.Load();
		Play.Solid();
		Play.Air(2, 1, 3, 1, 4, 1);
		EnemyControl enemy = Enemy(type, 3, 1);
		// The starting extremes lie outside the tunnel's range, so the first sample replaces them.
		float lowest = 0, highest = -2, left = 5, right = 2;
		for (int i = 0; i < 300; i++) {
			Play.Frames(1 / 60f);
			Vector3 at = enemy.transform.position;
			lowest = Mathf.Min(lowest, at.y);
			highest = System.Math.Max(highest, at.y);
			left = Mathf.Min(left, at.x);
			right = System.Math.Max(right, at.x);
		}
		// The tunnel spans x 2 to 5, so reaching near both ends without leaving them shows the
		// enemy turns at each wall.
		Assert.InRange(left, 2, 2.8f);
		Assert.InRange(right, 4.2f, 5);
		// The enemy stays within row 1's band, and a spider must also climb above the row's center
		// at -1.5.
		Assert.InRange(lowest, -2, -1);
		if (type == EnemyType.Spider)
			Assert.True(highest > -1.5f);
		// Dirt separates the tunnel from the player, so no hurt can happen until the enemy is
		// spawned at (5, -1), just above the player.
		Assert.Equal(1, PlayerControl.health);
		Enemy(type, 5, -1);
		Play.Frames(0.1f);
		Assert.True(PlayerControl.health < 1);
	}

	[Fact]
	public void AWormTurnsAtALedge()
	{
		Play.Load();
		Play.Solid();
		Play.Air(2, 1, 3, 1, 4, 1, 5, 1, 5, 2);
		EnemyControl worm = Enemy(EnemyType.Worm, 3, 1);
		for (int i = 0; i < 300; i++) {
			Play.Frames(1 / 60f);
			// Column 5 is dug down to row 2, so the worm must never pass x 5 and step over that
			// hole.
			Assert.InRange(worm.transform.position.x, 2, 5);
		}
	}

	[Theory]
	[InlineData("water")]
	[InlineData("lava")]
	[InlineData("boulder")]
	public void EnemiesDrownInWaterBurnInLavaAndDieUnderABoulder(string death)
	{
		Play.Load();
		Play.Solid();
		Play.Air(3, 1);
		EnemyControl worm = Enemy(EnemyType.Worm, 3, 1);
		// Two particles are enough in lava mode and six are needed as water; the boulder needs
		// none.
		GameManager.lavaMode = death == "lava";
		if (death == "boulder")
			Play.At(3, 1).type = TileType.Boulder;
		else
			Play.Water(3, 1, death == "lava" ? 2 : 6);
		// At this point only the boulder has killed the worm; water needs 0.9 s and lava 0.4 s
		// before the enemy is still alive, then both kill it in the next 0.2 s.
		Play.Frames(death == "water" ? 0.9f : 0.4f);
		Assert.Equal(death == "boulder", !worm.gameObject.activeSelf);
		Play.Frames(0.2f);
		Assert.False(worm.gameObject.activeSelf);
		Assert.True(worm.bloodEffect.isPlaying);
		Assert.Contains(Play.Manager.enemyDieSounds, s => s.isPlaying);
		Assert.Contains(worm.gameObject, GameManager.pooledProps.Values.SelectMany(pool => pool));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void FireBurnsThePlayerAndWaterPutsItOutExceptInLavaMode(bool lava)
	{
		Play.Load();
		Play.Solid();
		// Fire in the air tile above the player costs it between 0.05 and 0.2 health in half a
		// second.
		FireControl fire = Play.Spawn("Fire", 5, -1).GetComponent<FireControl>();
		Play.Frames(0.5f);
		Assert.InRange(PlayerControl.health, 0.8f, 0.95f);
		Play.Air(2, 0);
		FireControl wet = Play.Spawn("Fire", 2, 0).GetComponent<FireControl>();
		// Lava mode is set after the fire spawns but before water reaches it.
		GameManager.lavaMode = lava;
		Play.Water(2, 0, 2);
		Play.Frames(0.1f);
		// Two particles weaken the fire to an emission rate of 14; four put it out, with a burnout
		// sound outside lava mode and a burn loop that continues in lava mode.
		Assert.Equal(14, wet.particleEffect.emissionRate, 0);
		Assert.True(wet.myBurnLoop.isPlaying);
		Play.Water(2, 0, 2);
		Play.Frames(0.1f);
		Assert.Equal(0, wet.particleEffect.emissionRate);
		Assert.Equal(!lava, wet.myBurnoutSound.isPlaying);
		Assert.Equal(lava, wet.myBurnLoop.isPlaying);
	}

	[Fact]
	public void WaterFallsIntoADugTunnelAndSpreadsSidewaysButNotIntoDirt()
	{
		Play.Load();
		Play.Solid();
		// Digs a vertical shaft in column 3 down to row 2, plus one tile to the right at its
		// bottom.
		Play.Air(3, 0, 3, 1, 3, 2, 4, 2);
		Play.Water(3, 0, 5);
		Play.Frames(3);
		Assert.Empty(Play.At(3, 0).waterParticles);
		Assert.Empty(Play.At(3, 1).waterParticles);
		// After 3 s all five particles rest in row 2, split two or three per tile, with none still
		// falling.
		Assert.InRange(Play.At(3, 2).waterParticles.Count, 2, 3);
		Assert.InRange(Play.At(4, 2).waterParticles.Count, 2, 3);
		Assert.Equal(5, WaterManager.waterParticles.Count);
		Assert.True(WaterManager.waterParticles.All(p => p.tile.y == 2 && !p.falling));
	}

	[Fact]
	public void AFullTileTakesNoMoreWaterAndWaterGoesWithItsRow()
	{
		Play.Load();
		Play.Solid();
		Play.Air(3, 0);
		Play.Water(3, 0, 16);
		// A tile full with 16 particles, or a row far outside the live map, gets no particle and
		// the spawn returns null.
		Assert.Null(WaterManager.SpawnWaterParticle(3, 0));
		Assert.Null(WaterManager.SpawnWaterParticle(3, 500));
		Assert.Equal(16, WaterManager.waterParticles.Count);
		Play.Press(new Vector2(240, 283));
		// Scrolling row 0 out of the live rows must take its water with it.
		GameManager.cameraDepth = 40;
		Play.Frames(0.1f);
		Assert.DoesNotContain(WaterManager.waterParticles, p => p.tile.y < GameManager.firstLiveTileY);
	}

	[Fact]
	public void ThePlayerUnderWaterLosesAirThenDrowns()
	{
		Play.Load();
		Play.Solid();
		Play.Air(5, 0);
		// The half second lets the player fall into the dug tile before water is added.
		Play.Frames(0.5f);
		// Nine particles leave the player's head dry; the tenth makes it underwater.
		Play.Water(5, 0, 9);
		Play.Frames(0.5f);
		Assert.False(Play.Player.underwater);
		Assert.Equal(1, PlayerControl.air);
		Play.Water(5, 0, 1);
		Play.Frames(1);
		Assert.True(Play.Player.underwater);
		Assert.InRange(PlayerControl.air, 0.85f, 0.9f);
		Assert.Equal(1, PlayerControl.health);
		// With air nearly empty, the player loses between 0.15 and 0.25 health per second.
		PlayerControl.air = 0.01f;
		Play.Frames(1);
		Assert.InRange(PlayerControl.health, 0.75f, 0.85f);
	}

	[Fact]
	public void PastDepth168TheWaterEvaporatesThenLavaFollowsAndBurns()
	{
		Play.Load();
		Play.Frames(0.1f);
		// Depth 170 starts evaporation while the old water remains; about 2.5 s later lava mode
		// replaces it.
		GameManager.cameraDepth = 170;
		Play.Frames(0.1f);
		Assert.True(WaterManager.evaporating);
		Assert.NotEmpty(WaterManager.waterParticles);
		Assert.False(GameManager.lavaMode);
		Play.Frames(2.5f);
		Assert.True(GameManager.lavaMode);
		Assert.True(WaterManager.switchedToLava);
		Assert.False(WaterManager.evaporating);
		// Rows generated at depth 250 hold only lava particles.
		GameManager.cameraDepth = 250;
		Play.Frames(0.1f);
		Assert.NotEmpty(WaterManager.waterParticles);
		Assert.True(WaterManager.waterParticles.All(p => p.lava));
		// Reloads for a clean map, then sets lava mode by hand; two lava particles take about half
		// the player's health in one second.
		Play.Load();
		Play.Solid();
		Play.Air(5, 0);
		GameManager.lavaMode = true;
		Play.Frames(0.5f);
		Play.Water(5, 0, 2);
		Play.Frames(1);
		Assert.InRange(PlayerControl.health, 0.45f, 0.55f);
	}

	[Fact]
	public void EachTileKeepsOneDoodadAndFoodPicksAModelOnEachReuse()
	{
		Play.Load();
		Play.Solid();
		foreach (Tile tile in GameManager.pooledTiles.Concat(GameManager.currentMap.SelectMany(row => row))) {
			Assert.Empty(tile.gameObject.GetComponentsInChildren<DoodadPicker>(true));
			// Each tile, pooled or live, keeps exactly one child renderer named Doodad and no
			// DoodadPicker.
			Assert.Single(tile.gameObject.GetComponentsInChildren<Renderer>(true), r => r.gameObject.name.StartsWith("Doodad"));
		}
		GameObject food = Play.Spawn("Food", 2, 0);
		FoodModelPicker picker = food.GetComponent<FoodModelPicker>();
		Mesh[] picked = new Mesh[20];
		// Reactivating the food 20 times must pick a model from its list each time, and more than
		// one distinct model across the 20 picks.
		for (int i = 0; i < picked.Length; i++) {
			food.SetActive(false);
			food.SetActive(true);
			picked[i] = picker.meshFilter.mesh;
		}
		Assert.All(picked, mesh => Assert.Contains(mesh, picker.meshes));
		Assert.True(picked.Distinct().Count() > 1);
	}

	[Fact]
	public void DecorationFacesTheCameraAnimatesWandersAndGoesAway()
	{
		Play.Load();
		GameObject critter = GameObject.Find("Critter"), bird = GameObject.Find("Bird"), butterfly = GameObject.Find("Butterfly");
		Vector3 critterStart = critter.transform.position, birdStart = bird.transform.position;
		Play.Frames(1);
		Transform tree = GameObject.Find("Tree").transform;
		Vector3 toCamera = Camera.main.transform.position - tree.position;
		// Scales the tree's forward direction to the camera distance; it matches the vector to the
		// camera only if the tree faces the camera.
		Vector3 facing = tree.rotation * Vector3.forward * Mathf.Sqrt(toCamera.x * toCamera.x + toCamera.y * toCamera.y + toCamera.z * toCamera.z);
		Assert.Equal(toCamera.x, facing.x, 2);
		Assert.Equal(toCamera.y, facing.y, 2);
		Assert.Equal(toCamera.z, facing.z, 2);
		Assert.Equal(90, GameObject.Find("Windmill Blades").transform.eulerAngles.x, 0);
		Animation flower = GameObject.Find("Flower").GetComponent<Animation>();
		Assert.InRange(flower["sway"].speed, 0.7f, 1.5f);
		Renderer bush = GameObject.Find("Bush").GetComponent<Renderer>();
		Assert.Contains(bush.material.mainTexture, bush.GetComponent<EnAn_getRandomTexture>().texture);
		Assert.NotEqual(critterStart, critter.transform.position);
		Assert.NotEqual(birdStart, bird.transform.position);
		// Moving the bird 6 units right gets it destroyed within a frame; Unity's bool test on a
		// destroyed object is false.
		bird.transform.position = new Vector3(birdStart.x + 6, birdStart.y, birdStart.z);
		Play.Frames(1 / 60f);
		Assert.False(bird);
		bool idled = false;
		// Over the next 29 s the critter must play an idle animation at least once; by then the
		// butterfly is gone, and the critter goes within 5 s more.
		for (int i = 0; i < 29 * 60; i++) {
			Play.Frames(1 / 60f);
			idled |= critter.GetComponent<Animation>().IsPlaying("idle") || critter.GetComponent<Animation>().IsPlaying("idle2");
		}
		Assert.True(idled);
		Assert.False(butterfly);
		Assert.True(critter);
		Play.Frames(5);
		Assert.False(critter);
	}
}
