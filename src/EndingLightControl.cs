/*
 * Drives a beat-synced light show. The music's playback time, offset by 0.2 s and scaled by
 * 1.166667 beats per second, gives a phase in [0,1) per flash period. Near each period's wrap
 * point the light swings toward a random rotation and colour; otherwise it eases back to its
 * starting pose. After whenIsTheDrop seconds the rate doubles and easing speeds up. The phase also
 * tilts the camera through a curve, and the light colour tints the sign and the background.
 */
using UnityEngine;

public class EndingLightControl : MonoBehaviour
{
	public float flashDuration;
	public float whenIsTheDrop;
	public Material signMaterial = null;
	public AudioSource musicPlayer = null;
	public Transform theCamera = null;
	public AnimationCurve cameraSwayCurve = null;
	private float flashTimer = 0f;
	private float dropTimer = 0f;
	private Color startingColor = new Color();
	private Quaternion startingRotation = new Quaternion();
	private float startingCamRot = 0f;
	public virtual void Start()
	{
		// These starting values are what the light eases back to; the camera pitch is the base the
		// sway curve adds to.
		startingRotation = transform.rotation;
		startingColor = light.color;
		startingCamRot = theCamera.eulerAngles.x;
	}
	
	public virtual void Update()
	{
		dropTimer += Time.deltaTime;
		float lightStrength = 0f;
		float beatsPerSecond = 1.166667f;
		if (dropTimer <= whenIsTheDrop)
		{
			lightStrength = 5f;
			// Example: music at 0.8 s with flashDuration 1 gives 1.0 × 1.166667 = 1.166667, which
			// the modulo turns into about 0.167.
			flashTimer = (musicPlayer.time + 0.2f) * beatsPerSecond / flashDuration;
		}
		else
		{
			lightStrength = 12f;
			flashTimer = (musicPlayer.time + 0.2f) * beatsPerSecond * 2f / flashDuration;
		}
		flashTimer %= 1f;
		// The flash window is the 20% of each period centred on the wrap point.
		if (flashTimer > 0.9f || flashTimer < 0.1f)
		{
			// A new random target is drawn each frame, so the light jitters; 5 or 12 times
			// deltaTime is the easing fraction.
			transform.rotation = Quaternion.Slerp(transform.rotation, Random.rotation, lightStrength * Time.deltaTime);
			light.color = Color.Lerp(light.color, new Color(Random.value, Random.value, Random.value), lightStrength * Time.deltaTime);
		}
		else
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, startingRotation, lightStrength * Time.deltaTime);
			light.color = Color.Lerp(light.color, startingColor, lightStrength * Time.deltaTime);
		}
		// The curve's output is added in degrees to the starting pitch.
		float camRotX = startingCamRot + cameraSwayCurve.Evaluate(flashTimer);
		Vector3 camAngles = theCamera.eulerAngles;
		camAngles.x = camRotX;
		theCamera.eulerAngles = camAngles;
		signMaterial.color = light.color * 2f;
		Camera.main.backgroundColor = light.color;
	}
	
}
