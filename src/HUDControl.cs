/*
 * Draws the in-game HUD with immediate-mode GUI from PlayerControl state. Update smooths health,
 * hunger and air toward the player's values, or toward empty after death. It also advances the
 * fade and flash timers and tracks a point above the player for the air marker. OnGUI draws the
 * three bars, the coin and depth readouts, the AIR marker and the game-over or purgatory message
 * from those fields. The bars and readouts fade in once GameManager.dugFirstTile is set.
 */
using UnityEngine;

public class HUDControl : MonoBehaviour
{
	public float interfaceFadeInTime;
	public float airFadeTime;
	public float minAirFlashSpeed;
	public float maxAirFlashSpeed;
	public float airSize;
	public Color airColor;
	public Color airShadowColor;
	public float coinSize;
	public float coinFlashDuration;
	public Color coinColor;
	public Color coinShadowColor;
	public Color depthColor;
	public Color depthShadowColor;
	public GUIStyle airStyle = null;
	public GUIStyle coinStyle = null;
	public float gameOverSize;
	public float purgatorySize;
	public GUIStyle gameOverStyle = null;
	public float damageSmooth;
	public GUIStyle damageStyle = null;
	public GUIStyle healthBarStyle = null;
	public GUIStyle healthBarBackgroundStyle = null;
	public GUIStyle hungerBarStyle = null;
	public GUIStyle hungerBarBackgroundStyle = null;
	public GUIStyle hungerBarFlashingBackgroundStyle = null;
	public GUIStyle airBarStyle = null;
	public GUIStyle airBarBackgroundStyle = null;
	public GUIStyle airBarFlashingBackgroundStyle = null;
	private float airFadeTimer = 0f;
	private float airFlashTimer = 0f;
	private Vector2 airPos = new Vector2();
	private float damageValue = 0;
	private float hungerValue = 1f;
	private float airValue = 1f;
	private float coinFlash = 0f;
	private int oldCoins = 0;
	private float gameOverTimer = 0f;
	private float interfaceStrength = 0f;
	public virtual void Start()
	{
		airPos = Vector2.zero;
	}
	
	public virtual void Update()
	{
		if (PlayerControl.instance.underwater && !PlayerControl.dead)
		{
			// The clamp below keeps airFadeTimer in [0,1], reached after airFadeTime seconds under
			// water.
			airFadeTimer += Time.deltaTime / airFadeTime;
		}
		else
		{
			airFadeTimer -= Time.deltaTime / airFadeTime;
		}
		airFadeTimer = Mathf.Clamp01(airFadeTimer);
		// Flash speed runs from maxAirFlashSpeed at empty air to minAirFlashSpeed at full. The 1.5
		// power lowers the weight, so air 0.25 gives 0.125, only 12.5% of the way from max toward
		// min.
		airFlashTimer += Mathf.Lerp(maxAirFlashSpeed, minAirFlashSpeed, Mathf.Pow(PlayerControl.air, 1.5f)) * Time.deltaTime;
		// Wrapping at 2π keeps the sine phase bounded.
		airFlashTimer %= Mathf.PI * 2;
		Vector3 airDisplacement = Vector3.up * 0.8f;
		// This shifts the marker toward the level's centre: with 20 tiles and the player at x 15,
		// (10 - 15) / 10 = -0.5.
		airDisplacement.x += (GameManager.instance.horizontalTileCount * 0.5f - PlayerControl.instance.transform.position.x) / (GameManager.instance.horizontalTileCount * 0.5f);
		Vector2 airScreenPos = Camera.main.WorldToScreenPoint(PlayerControl.instance.transform.position + airDisplacement);
		// Screen points count y up from the bottom; GUI counts down from the top.
		airScreenPos.y = Screen.height - airScreenPos.y;
		airPos = Vector2.Lerp(airPos, airScreenPos, 6f * Time.deltaTime);
		if (!PlayerControl.dead)
		{
			// damageValue is the missing fraction of health, not health itself.
			damageValue = Mathf.Lerp(damageValue, 1f - PlayerControl.health, damageSmooth * Time.deltaTime);
			hungerValue = Mathf.Lerp(hungerValue, PlayerControl.hunger, damageSmooth * Time.deltaTime);
			airValue = Mathf.Lerp(airValue, PlayerControl.air, damageSmooth * Time.deltaTime);
		}
		else
		{
			damageValue = Mathf.Lerp(damageValue, 1f, damageSmooth * Time.deltaTime);
			hungerValue = Mathf.Lerp(hungerValue, 0, damageSmooth * Time.deltaTime);
			airValue = Mathf.Lerp(airValue, 0, damageSmooth * Time.deltaTime);
		}
		// The snap ends the slow tail of the lerp, so the bar shows full at full health.
		if (damageValue < 0.01f && PlayerControl.health >= 1f)
		{
			damageValue = 0;
		}
		// Any coin gain restarts the flash, which then decays over coinFlashDuration.
		if (oldCoins < PlayerControl.coins)
		{
			coinFlash = 1f;
		}
		oldCoins = PlayerControl.coins;
		if (coinFlash > 0)
		{
			coinFlash -= Time.deltaTime / coinFlashDuration;
			coinFlash = Mathf.Clamp01(coinFlash);
		}
		if (GameManager.dugFirstTile)
		{
			interfaceStrength += Time.deltaTime / interfaceFadeInTime;
			interfaceStrength = Mathf.Clamp01(interfaceStrength);
		}
		if (PlayerControl.fullyDead || PlayerControl.purgatory)
		{
			gameOverTimer += Time.deltaTime;
			// The timer saturates after one second.
			gameOverTimer = Mathf.Clamp01(gameOverTimer);
		}
	}
	
	private static void SetGuiAlpha(float alpha)
	{
		Color guiColor = GUI.color;
		guiColor.a = alpha;
		GUI.color = guiColor;
	}
	
	public virtual void OnGUI()
	{
		float anim = 0f;
		// Sizes scale against a 480-pixel-wide screen: at 960 wide, scale is 2 and a bar is 512 ×
		// 32.
		float scale = Screen.width / 480f;
		SetGuiAlpha(interfaceStrength);
		Rect barArea = new Rect(10, 10, 256 * scale, 16 * scale);
		if (barArea.width > 512)
		{
			barArea.width = 512;
			barArea.height = 32;
		}
		GUI.Box(barArea, string.Empty, healthBarBackgroundStyle);
		SetGuiAlpha(interfaceStrength * 0.6f);
		Rect damageArea = barArea;
		// Example: damageValue 0.25 on a 512-wide bar leaves 384. The group clips the full-size
		// box to that width.
		damageArea.width -= barArea.width * damageValue;
		// Inside a group, coordinates are relative to its corner.
		barArea.x = 0;
		barArea.y = 0;
		GUI.BeginGroup(damageArea);
		GUI.Box(barArea, string.Empty, healthBarStyle);
		GUI.EndGroup();
		GUIStyle hungerBackgroundStyle = hungerBarBackgroundStyle;
		// Below 0.1 hunger, about 30% of frames pick the flashing background at random.
		if (PlayerControl.hunger < 0.1f && !PlayerControl.dead && Random.value < 0.3f)
		{
			hungerBackgroundStyle = hungerBarFlashingBackgroundStyle;
		}
		SetGuiAlpha(interfaceStrength);
		Rect hungerBarArea = new Rect(10, 10 + 20 * scale, 256 * scale, 16 * scale);
		if (hungerBarArea.width > 512)
		{
			hungerBarArea.width = 512;
			hungerBarArea.height = 32;
		}
		GUI.Box(hungerBarArea, string.Empty, hungerBackgroundStyle);
		GUI.color = Color.white;
		SetGuiAlpha(interfaceStrength * 0.6f);
		Rect hungerDamageArea = hungerBarArea;
		// Hunger and air fill by value, unlike health, which shrinks by damage.
		hungerDamageArea.width *= hungerValue;
		hungerBarArea.x = 0;
		hungerBarArea.y = 0;
		GUI.BeginGroup(hungerDamageArea);
		GUI.Box(hungerBarArea, string.Empty, hungerBarStyle);
		GUI.EndGroup();
		GUIStyle airBackgroundStyle = airBarBackgroundStyle;
		if (PlayerControl.air < 0.1f && !PlayerControl.dead && Random.value < 0.3f)
		{
			airBackgroundStyle = airBarFlashingBackgroundStyle;
		}
		SetGuiAlpha(interfaceStrength);
		Rect airBarArea = new Rect(10, 10 + 40 * scale, 256 * scale, 16 * scale);
		if (airBarArea.width > 512)
		{
			airBarArea.width = 512;
			airBarArea.height = 32;
		}
		GUI.Box(airBarArea, string.Empty, airBackgroundStyle);
		GUI.color = Color.white;
		SetGuiAlpha(interfaceStrength * 0.6f);
		Rect airDamageArea = airBarArea;
		airDamageArea.width *= airValue;
		airBarArea.x = 0;
		airBarArea.y = 0;
		GUI.BeginGroup(airDamageArea);
		GUI.Box(airBarArea, string.Empty, airBarStyle);
		GUI.EndGroup();
		SetGuiAlpha(interfaceStrength);
		coinStyle.fontSize = (int)(coinSize * scale);
		// Font sizes under 2 skip the text entirely.
		if (coinStyle.fontSize >= 2)
		{
			coinStyle.normal.textColor = Color.Lerp(coinShadowColor, Color.white, coinFlash);
			coinStyle.padding.right = 10;
			// Shadow first, offset 2 scaled pixels, then the main text; both blend toward white
			// while coinFlash is high.
			GUI.Box(new Rect(Screen.width * 0.5f + 2 * scale, 2 * scale, Screen.width * 0.5f, Screen.height * 0.1f), "$" + PlayerControl.coins, coinStyle);
			coinStyle.normal.textColor = Color.Lerp(coinColor, Color.white, coinFlash);
			GUI.Box(new Rect(Screen.width * 0.5f, 0, Screen.width * 0.5f, Screen.height * 0.1f), "$" + PlayerControl.coins, coinStyle);
			// Depth is twice the player's y, clamped to 0..666 and rounded: y 10.3 shows "21m".
			string depthString = Mathf.RoundToInt(Mathf.Clamp(PlayerControl.instance.position.y * 2, 0, 666)) + "m";
			coinStyle.normal.textColor = depthShadowColor;
			coinStyle.padding.right = 10;
			GUI.Box(new Rect(Screen.width * 0.5f + 2 * scale, Screen.height * 0.1f + 2 * scale, Screen.width * 0.5f, Screen.height * 0.1f), depthString, coinStyle);
			coinStyle.normal.textColor = depthColor;
			GUI.Box(new Rect(Screen.width * 0.5f, Screen.height * 0.1f, Screen.width * 0.5f, Screen.height * 0.1f), depthString, coinStyle);
		}
		airStyle.fontSize = (int)(airSize * scale);
		// The air marker fades in under water and flashes with airFlashTimer; its shadow goes 2
		// scaled pixels down and right, as the coin readout's does.
		if (airStyle.fontSize >= 2)
		{
			// The sine keeps the pulse between 0.2 and 1.0 of the fade value.
			SetGuiAlpha(airFadeTimer * (0.6f + 0.4f * Mathf.Sin(airFlashTimer)));
			airStyle.normal.textColor = airShadowColor;
			GUI.Box(new Rect(airPos.x - 1 + 2 * scale, airPos.y - 1 + 2 * scale, 2, 2), "AIR", airStyle);
			airStyle.normal.textColor = airColor;
			GUI.Box(new Rect(airPos.x - 1, airPos.y - 1, 2, 2), "AIR", airStyle);
		}
		SetGuiAlpha(1f);
		if (gameOverTimer > 0)
		{
			anim = gameOverTimer;
			// Smoothstep easing: t 0.25 gives 0.15625, and t 0.5 gives 0.5.
			anim = 3f * anim * anim - 2f * anim * anim * anim;
			SetGuiAlpha(anim);
			string message = null;
			if (PlayerControl.purgatory)
			{
				message = "YOU\nNEED\n$50!\n\n- PURGATORY -";
				gameOverStyle.fontSize = (int)(purgatorySize * scale);
			}
			else
			{
				message = "GAME OVER";
				gameOverStyle.fontSize = (int)(gameOverSize * scale);
			}
			// A 2 × 2 rect at screen centre anchors the message.
			GUI.Box(new Rect(Screen.width / 2 - 1, Screen.height / 2 - 1, 2, 2), message, gameOverStyle);
			SetGuiAlpha(1f);
		}
	}
	
}
