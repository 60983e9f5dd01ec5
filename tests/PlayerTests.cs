/*
 * Drives the game scene through the Play and Host helpers with keys, touches and frame time, and
 * checks walking, jumping, digging, damage, death, the touch modes and both endings. Many expected
 * numbers follow from the values Scenes sets: 0.4004 is the miner's resting y on row 0, 0.5 s digs
 * a tile, and a move speed of 4 covers a tile in 0.25 s. Touch tests set the saved "Touch Mode"
 * before loading. Static state such as coins, health and hunger is set directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	[Fact]
	public void ArrowsWalkSpaceOrUpJumpsAndDownDigs()
	{
		Play.Load();
		Play.Solid();
		Play.Hold(KeyCode.RightArrow, 0.25f);
		// Starting from x 5.5, 0.25 s at moveSpeed 4 walks one unit, to about 6.5.
		Assert.InRange(Play.Player.position.x, 6.3f, 6.7f);
		Play.Hold(KeyCode.LeftArrow, 0.25f);
		Assert.InRange(Play.Player.position.x, 5.3f, 5.7f);
		foreach (KeyCode jump in new[] { KeyCode.Space, KeyCode.UpArrow }) {
			Play.Hold(jump, 0.1f);
			// Up is negative y, so a jump shows as y below -1. One second later the miner is back
			// at the resting -0.4004.
			Assert.True(Play.Player.position.y < -1f);
			Play.Frames(1);
			Assert.Equal(-0.4004f, Play.Player.position.y, 3);
		}
		Play.Hold(KeyCode.DownArrow, 0.6f);
		Assert.Equal(TileType.Air, Play.At(5, 0).type);
	}

	[Fact]
	public void AJoystickDragOnTheLeftHalfDigsAndATapOnTheRightHalfJumps()
	{
		PlayerPrefs.SetInt("Touch Mode", (int)TouchMode.Joystick);
		Play.Load(platform: RuntimePlatform.Android);
		Play.Solid();
		Host.Touch(1, new Vector2(100, 390), TouchPhase.Began);
		for (int i = 1; i <= 40; i++) {
			// Forty frames of 1/60 s drag the touch 400 pixels down over about 0.67 s, longer than
			// the 0.5 s a tile takes.
			Play.Frames(1 / 60f);
			Host.Touch(1, new Vector2(100, 390 - 10 * i), TouchPhase.Moved);
		}
		Assert.Equal(TileType.Air, Play.At(5, 0).type);
		SuperInput input = GameObject.Find("Super Input").GetComponent<SuperInput>();
		Assert.Contains(Host.drawn, b => b.style == input.thumbCircleStyle && b.rect.width > 0);
		Host.Touch(1, new Vector2(100, 0), TouchPhase.Ended);
		Play.Frames(1);
		float standing = Play.Player.position.y;
		// The drag has ended, so a tap at (400, 300) on the right half makes a jump; 0.05 s later
		// the miner is more than 0.3 above where it stood.
		Play.Press(new Vector2(400, 300));
		Play.Frames(0.05f);
		Assert.True(Play.Player.position.y < standing - 0.3f);
	}

	[Theory]
	[InlineData(TouchMode.DPadLarge, 1f)]
	[InlineData(TouchMode.DPadSmall, 0.6f)]
	public void TheDPadIsDrawnWhereItsTouchesDig(TouchMode mode, float size)
	{
		PlayerPrefs.SetInt("Touch Mode", (int)mode);
		Play.Load(platform: RuntimePlatform.Android);
		Play.Solid();
		Play.Frames(3);
		SuperInput input = GameObject.Find("Super Input").GetComponent<SuperInput>();
		Vector2 target = mode == TouchMode.DPadLarge ? input.largeDPadTargetPosition : input.smallDPadTargetPosition;
		// This is half the pad's side; for DPadSmall it is 0.15 × 0.6 = 0.09 of the screen width.
		// The drawn rect is twice as wide and centred on the target.
		float realSize = input.baseDPadSize * size * Screen.width;
		Host.Box dPad = Host.drawn.Single(b => b.style == input.dPadStyle);
		Assert.Equal(realSize * 2, dPad.rect.width, 1);
		Assert.Equal(target.x * Screen.width, dPad.rect.x + realSize, 1);
		Assert.Equal(target.y * Screen.height, dPad.rect.y + realSize, 1);
		// Touches count y from the bottom and GUI rects from the top. The point just below the
		// pad's centre is therefore the height, minus the target's y, minus 0.6 of the half side.
		Vector2 below = new Vector2(target.x * Screen.width, Screen.height - target.y * Screen.height - realSize * 0.6f);
		Host.Touch(1, below, TouchPhase.Began);
		Play.Frames(0.7f);
		Host.Touch(1, below, TouchPhase.Ended);
		Assert.Equal(TileType.Air, Play.At(5, 0).type);
	}

	[Fact]
	public void ATapHighUpCyclesTheTouchModesAndTheSavedModeComesBack()
	{
		PlayerPrefs.SetInt("Touch Mode", (int)TouchMode.DPadLarge);
		Play.Load(platform: RuntimePlatform.Android);
		Play.Frames(1);
		// Each tap high up steps through DPadLarge, DPadSmall, Joystick and round again, and the
		// new mode is saved at once.
		foreach (TouchMode next in new[] { TouchMode.DPadSmall, TouchMode.Joystick, TouchMode.DPadLarge, TouchMode.DPadSmall }) {
			Play.Press(new Vector2(300, 700));
			Assert.Equal(next, SuperInput.touchMode);
			Assert.Equal((int)next, PlayerPrefs.GetInt("Touch Mode"));
		}
		Assert.True(Play.Player.position.y > -0.5f);
		// The static mode is overwritten so that the next load has to restore DPadSmall from the
		// saved preference.
		SuperInput.touchMode = TouchMode.DPadLarge;
		Play.Load(platform: RuntimePlatform.Android);
		Assert.Equal(TouchMode.DPadSmall, SuperInput.touchMode);
		Play.Load(platform: RuntimePlatform.Android, width: 800, height: 480);
		Play.Press(new Vector2(300, 450));
		Assert.Equal(TouchMode.Joystick, SuperInput.touchMode);
	}

	[Fact]
	public void WallsStopTheWalkAndAJumpClimbsAOneTileStep()
	{
		Play.Load();
		Play.Solid();
		Play.Air(5, 0);
		Play.Frames(0.5f);
		Play.Hold(KeyCode.RightArrow, 0.5f);
		// The miner has dropped into the hole at (5, 0). A wall at x 6 stops it at 6 - 0.2, and it
		// stands one unit lower, at 0.5996.
		Assert.InRange(Play.Player.position.x, 5.7f, 5.8f);
		Assert.Equal(0.5996f, Play.Player.position.y, 3);
		Host.Key(KeyCode.RightArrow, true);
		Play.Hold(KeyCode.Space, 0.1f);
		Play.Frames(0.6f);
		Host.Key(KeyCode.RightArrow, false);
		Assert.True(Play.Player.position.x > 6.2f);
		Assert.Equal(-0.4004f, Play.Player.position.y, 3);
	}

	[Fact]
	public void AJumpWorksInsideTheGraceWindowOnlyAndALandingIsHeard()
	{
		Play.Load();
		Play.Solid();
		Play.Air(5, 0);
		Play.Frames(0.05f);
		// This jump comes within the 0.1 s grace after the miner walks off the edge, so it lifts
		// the miner above -0.6.
		Play.Hold(KeyCode.Space, 1 / 60f);
		Play.Frames(0.1f);
		Assert.True(Play.Player.position.y < -0.6f);
		Play.Frames(1);
		Play.Player.position = new Vector2(2.5f, -4);
		Play.Frames(0.2f);
		float falling = Play.Player.position.y;
		// After 0.2 s of falling the grace is over: the jump does nothing, and y keeps growing.
		Play.Hold(KeyCode.Space, 1 / 60f);
		Play.Frames(0.05f);
		Assert.True(Play.Player.position.y > falling);
		// The sound is stopped first so that isPlaying below can only come from the new landing.
		Play.Manager.playerLandSound.Stop();
		Play.Frames(1);
		Assert.Equal(-0.4004f, Play.Player.position.y, 3);
		Assert.True(Play.Manager.playerLandSound.isPlaying);
	}

	[Fact]
	public void TheWorldWrapsAtTheSides()
	{
		Play.Load();
		Play.Solid();
		// One unit to the right of 9.5 crosses 10 and comes out at about 0.5.
		Play.Player.position = new Vector2(9.5f, -0.4004f);
		Play.Hold(KeyCode.RightArrow, 0.25f);
		Assert.InRange(Play.Player.position.x, 0, 1);
		Play.Hold(KeyCode.LeftArrow, 0.25f);
		Assert.InRange(Play.Player.position.x, 9, 10);
	}

	[Fact]
	public void DiggingBreaksTilesIntoAirWithDustAndSoundsAndAGoodieDropsACoin()
	{
		Play.Load();
		Play.Solid();
		Play.At(5, 0).AddGoodie();
		Play.Hold(KeyCode.DownArrow, 0.3f);
		// 0.3 s is short of the 0.5 s dig time, so the tile is still dirt; 0.25 s more breaks it.
		Assert.Equal(TileType.Dirt, Play.At(5, 0).type);
		Play.Hold(KeyCode.DownArrow, 0.25f);
		Tile dug = Play.At(5, 0);
		Assert.Equal(TileType.Air, dug.type);
		Assert.False(dug.gameObject.activeSelf);
		Assert.Equal(9, GameManager.pooledDigEffects.Count);
		Assert.True(Play.Manager.treasureBlockSound.isPlaying);
		Assert.Contains(Play.Manager.punchingSounds, s => s.isPlaying);
		Play.Frames(1);
		Assert.Equal(10, GameManager.pooledDigEffects.Count);
		Assert.Equal(1, PlayerControl.coins);
		// Digging down plays no dig sound; digging sideways into (6, 0) does.
		Assert.DoesNotContain(Play.Manager.digSounds, s => s.isPlaying);
		Play.Hold(KeyCode.RightArrow, 0.7f);
		Assert.Equal(TileType.Air, Play.At(6, 0).type);
		Assert.Contains(Play.Manager.digSounds, s => s.isPlaying);
	}

	[Fact]
	public void DiggingMakesHungryAndStarvingHurts()
	{
		Play.Load();
		Play.Solid();
		Play.Hold(KeyCode.DownArrow, 1);
		Assert.InRange(PlayerControl.hunger, 0.95f, 0.99f);
		PlayerControl.hunger = 0;
		Play.Frames(1);
		// With hunger at 0, a second of standing leaves health at 1, while a second of digging
		// takes it below 0.97 (at most 0.1, given starvingDPS).
		Assert.Equal(1, PlayerControl.health);
		Play.Hold(KeyCode.DownArrow, 1);
		Assert.InRange(PlayerControl.health, 0.9f, 0.97f);
	}

	[Fact]
	public void SpikesHurtAndDamageShakesTheCamera()
	{
		Play.Load();
		Play.Solid();
		Play.Spawn("Spikes", 5, -1);
		Play.Frames(0.5f);
		// spikeDPS 0.5 for 0.5 s takes about 0.25, leaving about 0.75.
		Assert.InRange(PlayerControl.health, 0.7f, 0.8f);
		Assert.True(GameManager.shake > 0);
		Assert.NotEqual(Vector3.zero, Camera.main.transform.localPosition);
	}

	[Fact]
	public void DeathRespawnsTheMinerUntilTheRespawnsRunOutThenTheGameIsOver()
	{
		Play.Load();
		Play.Solid();
		PlayerControl first = Play.Player;
		// numberOfRespawns is 2, so each of two deaths brings the miner back within the 3 s
		// respawn time and uses up one respawn.
		for (int life = 2; life > 0; life--) {
			PlayerControl.health = 0;
			Play.Frames(0.1f);
			Assert.True(PlayerControl.dead);
			Assert.False(first.myRenderers[0].enabled);
			Play.Frames(3);
			Assert.False(PlayerControl.dead);
			Assert.Equal(1, PlayerControl.health);
			Assert.Equal(life - 1, first.numberOfRespawns);
		}
		PlayerControl.health = 0;
		Play.Frames(1);
		Assert.True(PlayerControl.fullyDead);
		Assert.True(Play.Drew("GAME OVER"));
		Play.Frames(3);
		Assert.NotSame(first, Play.Player);
		Assert.False(PlayerControl.dead);
	}

	/// <summary>The camera is sent down first: rows below the live ones count as solid.</summary>
	static void GoToTheBottom(int coins)
	{
		Play.Load();
		Play.Frames(0.1f);
		PlayerControl.coins = coins;
		GameManager.cameraDepth = 345;
		Play.Player.position = new Vector2(5.5f, 345);
		Play.Frames(1);
		// 350, less the resting 0.4 above the floor, gives the standing height at the bottom,
		// 349.6.
		Assert.Equal(349.6f, Play.Player.position.y, 2);
	}

	[Fact]
	public void WithLessThan50DollarsTheBottomIsPurgatoryAndTheGameEnds()
	{
		GoToTheBottom(49);
		Assert.False(PlayerControl.victory);
		Play.Frames(6);
		Assert.True(PlayerControl.purgatory);
		Assert.True(Play.Drew("YOU\nNEED\n$50!\n\n- PURGATORY -"));
		Play.Frames(10.5f);
		Assert.Equal("game", Host.loadedLevel);
		Assert.False(PlayerControl.purgatory);
		Assert.Equal(0, PlayerControl.coins);
	}

	[Fact]
	public void With50DollarsTheDoorOpensTheScoreIsSentAndTheEndingLoads()
	{
		GoToTheBottom(52);
		Assert.False(Play.Manager.hellLock.enabled);
		Assert.True(PlayerControl.victory);
		Play.Frames(3);
		Assert.True(Play.Manager.hellDoor.animation.IsPlaying("Open"));
		Play.Frames(3.2f);
		Assert.Equal(52, Globals.score);
		Assert.Equal("ending", Host.loadedLevel);
		Play.Frames(0.5f);
		Assert.Contains("$52", Play.Output(() => Play.Press(new Vector2(120, 160))));
	}
}
