/*
 * Runs the ending screen. Each frame it rewrites the final score text and turns a tap or left
 * click on the share or retry button into a ShareScore message or a load of the "game" level. It
 * starts the music once and sets the global listener volume from the transition value.
 */
using UnityEngine;

public class EndingControl : MonoBehaviour
{
	public float endingTime = 0f;
	public AudioSource musicPlayer = null;
	public AudioListener audioListener = null;
	private float endingTimer = 0f;
	private bool startedMusic = false;
	public GameObject facebookButton = null;
	public GUITexture retryButton = null;
	public GameObject facebook = null;
	public GameObject endingText = null;
	public Globals globalScript = null;
	public GUIText finishText = null;
	public virtual void Start()
	{
		// Global volume starts silent; from the first Update on it follows 1 minus
		// TransitionControl.transitionValue.
		AudioListener.volume = 0;
	}
	
	public virtual void Awake()
	{
		globalScript = GameObject.Find("Global").GetComponent<Globals>();
		facebook = GameObject.Find("FacebookStuff");
	}
	
	public virtual void Update()
	{
		finishText.text = "You made it to hell with:\n $" + Globals.score + "!";
		// Phones read only the first touch, in the frame it begins; other platforms read the left
		// button's press frame. Both hit tests run, so a point over both buttons triggers both.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
			{
				if (facebookButton.GetComponent<GUITexture>().HitTest(Input.GetTouch(0).position))
				{
					// ShareScore is sent by name to the component looked up by string on the
					// object found in Awake.
					facebook.GetComponent("FacebookMediator").SendMessage("ShareScore");
				}
				if (retryButton.HitTest(Input.GetTouch(0).position))
				{
					TransitionControl.LoadLevel("game");
				}
			}
		}
		else
		{
			if (Input.GetMouseButtonDown(0))
			{
				if (facebookButton.GetComponent<GUITexture>().HitTest(Input.mousePosition))
				{
					facebook.GetComponent("FacebookMediator").SendMessage("ShareScore");
				}
				if (retryButton.HitTest(Input.mousePosition))
				{
					TransitionControl.LoadLevel("game");
				}
			}
		}
		// startedMusic limits Play to the first Update.
		if (!startedMusic)
		{
			musicPlayer.Play();
			startedMusic = true;
		}
		// Example: a transitionValue of 0.25 gives volume 0.75.
		AudioListener.volume = 1f - TransitionControl.transitionValue;
		endingTimer += Time.deltaTime;
	}
	
}
