/*
 * Drives the Unity game headlessly through the Play helper. Each test loads a scene, advances
 * simulated seconds of frames, presses screen points or holds keys, and then checks what Host
 * recorded (drawn labels, the loaded level, objects) or the state held by the components.
 * Play.Load comes before any frames or presses. Static fields such as PlayerControl.coins,
 * GameManager.cameraDepth and Globals.score are set directly to force a state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests
{
	[Theory]
	[InlineData(RuntimePlatform.LinuxPlayer)]
	[InlineData(RuntimePlatform.Android)]
	public void TheStartButtonScrollsDownToTheGameAndTheStoreButtonsOpenTheirPagesAndFade(RuntimePlatform platform)
	{
		// Runs once per platform, so the start screen and the store buttons are checked on both
		// desktop and mobile.
		Play.Load(platform: platform);
		Play.Frames(0.5f);
		Transform cameraContainer = Play.Manager.cameraContainer;
		Assert.Equal(10, cameraContainer.position.y);
		// Play.Output collects the text written during the block. Both store presses must write
		// their page addresses into it.
		string opened = Play.Output(() => {
			Play.Press(new Vector2(87, 63));
			Play.Press(new Vector2(392, 63));
		});
		Assert.Contains("https://play.google.com/", opened);
		Assert.Contains("https://itunes.apple.com/", opened);
		Play.Frames(0.5f);
		// The store presses leave the camera at its starting height of 10. Only the start button
		// moves it.
		Assert.Equal(10, cameraContainer.position.y);
		Play.Press(new Vector2(240, 283));
		// The start object is hidden as soon as it is pressed, before the scroll begins.
		Assert.False(Play.Manager.startGameObj.activeSelf);
		Play.Frames(1);
		// One second after the press, the camera is partway from 10 toward -2 and the store
		// buttons are fading. Their alpha is between 0.3 and 0.5 at one second and reaches 0 by
		// two.
		Assert.InRange(cameraContainer.position.y, 5, 8);
		Assert.InRange(Play.Manager.playStoreBut.GetComponent<GUITexture>().color.a, 0.3f, 0.5f);
		Play.Frames(1);
		Assert.True(Play.Manager.appStoreBut.GetComponent<GUITexture>().color.a <= 0);
		Play.Frames(30);
		// Thirty more seconds let the scroll settle at -2, checked to three decimals.
		Assert.Equal(-2, cameraContainer.position.y, 3);
	}

	[Fact]
	public void TheTitleAndLogoFadeOutOnceTheFirstTileIsDug()
	{
		Play.Load();
		Play.Frames(1);
		Assert.True(Play.Drew("DIG DOWN"));
		Assert.True(Play.Drew("1) Dig 666 meters\n2) Use water against enemies\n3) Gather $50 for admission"));
		// Holding for 0.3 seconds does not clear the first tile, so the title stays. The second
		// hold digs it, and the next frame hides the title and fades the logo.
		Play.Hold(KeyCode.DownArrow, 0.3f);
		Assert.True(Play.Drew("DIG DOWN"));
		Play.Hold(KeyCode.DownArrow, 0.3f);
		Play.Frames(1);
		Assert.False(Play.Drew("DIG DOWN"));
		Assert.True(GameObject.Find("Logo").GetComponent<GUITexture>().color.a < 0.01f);
	}

	[Fact]
	public void TheHudShowsBarsMoneyAndDepthOnceDiggingStartsAndTheGameOverMessage()
	{
		Play.Load();
		Play.Solid();
		HUDControl hud = GameObject.Find("HUD").GetComponent<HUDControl>();
		Assert.False(Play.Drew("$0"));
		Play.Hold(KeyCode.DownArrow, 0.6f);
		// Coins are set only after digging starts. Since $0 was not drawn before, money shows only
		// once digging has begun.
		PlayerControl.coins = 7;
		Play.Frames(1.5f);
		Assert.True(Play.Drew("$7"));
		Assert.True(Play.Drew("1m"));
		// A width over 100 shows that the health bar is drawn at a non-empty length.
		Assert.Contains(Host.drawn, b => b.style == hud.healthBarStyle && b.rect.width > 100);
		Assert.Contains(Host.drawn, b => b.style == hud.hungerBarStyle);
		Assert.Contains(Host.drawn, b => b.style == hud.airBarStyle);
		Assert.False(Play.Drew("GAME OVER"));
		// Setting fullyDead directly is enough for the HUD to show the game-over text within half
		// a second.
		PlayerControl.fullyDead = true;
		Play.Frames(0.5f);
		Assert.True(Play.Drew("GAME OVER"));
	}

	[Fact]
	public void TheAirMarkerIsDrawnUnderWaterAndNotOnDryGround()
	{
		Play.Load();
		Play.Solid();
		Play.Air(5, 0);
		Play.Frames(1);
		Assert.False(Play.Drew("AIR"));
		Play.Water(5, 0, 12);
		Play.Frames(1);
		Assert.True(Play.Drew("AIR"));
		Play.Solid();
		Play.Frames(1);
		Assert.False(Play.Drew("AIR"));
	}

	[Fact]
	public void AFadeCoversEachSceneLoadAndTheListenerVolumeFollowsIt()
	{
		Play.Load();
		Play.Frames(1);
		Assert.Equal(0, TransitionControl.transitionValue);
		Assert.Equal(1, AudioListener.volume);
		TransitionControl.LoadLevel("ending");
		Play.Frames(0.25f);
		// A quarter second into the fade, the transition value and the listener volume are both at
		// half. The volume follows 1 minus the transition value, and the scene has not yet
		// switched.
		Assert.Equal(0.5f, TransitionControl.transitionValue, 2);
		Assert.Equal(0.5f, AudioListener.volume, 2);
		Assert.Equal("game", Host.loadedLevel);
		Play.Frames(0.35f);
		// By 0.6 seconds the scene has switched. The fade then reverses, and about half a second
		// later it is back at 0 with full volume.
		Assert.Equal("ending", Host.loadedLevel);
		Play.Frames(0.25f);
		Assert.InRange(TransitionControl.transitionValue, 0.4f, 1);
		Play.Frames(0.5f);
		Assert.Equal(0, TransitionControl.transitionValue);
		Assert.Equal(1, AudioListener.volume);
	}

	[Fact]
	public void TheScoreHolderOutlivesSceneLoadsAndLaterCopiesRemoveThemselves()
	{
		Play.Load();
		Globals first = Globals.instance;
		Assert.True(first);
		Globals.score = 17;
		// Reloading creates new Global copies. Only the first instance survives, and the score is
		// kept.
		Play.Load("ending");
		Play.Load();
		Play.Frames(0.1f);
		Assert.Same(first, Globals.instance);
		Assert.True(first);
		Assert.Equal(17, Globals.score);
		Assert.Single(Host.objects, g => g.name == "Global");
	}

	[Fact]
	public void TheLightTurnsFromTheSurfaceToHellWithDepth()
	{
		Play.Load();
		Play.Frames(0.1f);
		LightControl control = GameObject.Find("Light").GetComponent<LightControl>();
		Assert.Equal(control.surfaceLightColor, control.light.color);
		GameManager.cameraDepth = 333;
		Play.Frames(1 / 60f);
		// Depth 333 is half of 666, so the green channel is the midpoint of the two colours. At
		// 700 it stays at the hell colour.
		Assert.Equal((control.surfaceLightColor.g + control.hellLightColor.g) / 2, control.light.color.g, 3);
		GameManager.cameraDepth = 700;
		Play.Frames(1 / 60f);
		Assert.Equal(control.hellLightColor.g, control.light.color.g, 3);
		Vector3 down = control.transform.rotation * Vector3.forward;
		Assert.True(down.y < 0 && down.x < 0);
	}

	[Fact]
	public void TheInterstitialAdIsLoadedAtStart()
	{
		string output = Play.Output(() => {
			Play.Load();
			Play.Frames(0.1f);
		});
		Assert.Contains("Ads: interstitial ad loaded", output);
	}

	[Fact]
	public void TheEndingShowsTheScoreSharesItRetriesAndFlashesWithTheMusic()
	{
		Play.Load();
		GameObject.Find("FacebookStuff").GetComponent("FacebookMediator").SendMessage("SetScore", 23);
		Globals.score = 23;
		Play.Load("ending");
		EndingControl ending = GameObject.Find("Ending").GetComponent<EndingControl>();
		EndingLightControl flash = GameObject.Find("Disco Light").GetComponent<EndingLightControl>();
		Color[] colors = new Color[90];
		// Samples 90 frames, which is 1.5 seconds. The camera background matches the light, and
		// the sign's red is twice the light's red.
		for (int i = 0; i < colors.Length; i++) {
			Play.Frames(1 / 60f);
			colors[i] = flash.light.color;
			Assert.Equal(flash.light.color, Camera.main.backgroundColor);
			Assert.Equal(flash.light.color.r * 2, flash.signMaterial.color.r, 3);
		}
		Assert.True(colors.Distinct().Count() > 10);
		Assert.Equal("You made it to hell with:\n $23!", ending.finishText.text);
		Assert.True(ending.musicPlayer.isPlaying);
		Assert.InRange(ending.musicPlayer.time, 1.4f, 1.5f);
		Assert.Contains("$23", Play.Output(() => Play.Press(new Vector2(120, 160))));
		// The right-hand button retries, loading the game scene within a second.
		Play.Press(new Vector2(360, 160));
		Play.Frames(1);
		Assert.Equal("game", Host.loadedLevel);
	}

	[Fact]
	public void ButtonsAndTextsLaidOutForTheReferenceScreenAreScaled()
	{
		Play.Load(width: 1536, height: 2048);
		Play.Frames(0.1f);
		Rect start = Play.Manager.startGameObj.GetComponent<GUITexture>().pixelInset;
		// On a 1536-wide screen the start button is centred: 568 + 400/2 = 768, which is half the
		// width, the same as the label's x offset.
		Assert.Equal(new Rect(568, 625, 400, 200), start);
		Assert.Equal(new Rect(80, 81, 400, 160), Play.Manager.playStoreBut.GetComponent<GUITexture>().pixelInset);
		GUIText label = GameObject.Find("Start Label").GetComponent<GUIText>();
		Assert.Equal(64, label.fontSize);
		Assert.Equal(new Vector2(768, 724), label.pixelOffset);
	}
}
