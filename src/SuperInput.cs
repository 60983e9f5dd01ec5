/*
 * Merges keyboard, gamepad and on-screen touch controls into the key queries GetKey and
 * GetKeyDown. Each Update rebuilds the touch state: the d-pad direction, a jump flag for taps on
 * the right half, and the finger holding the virtual joystick on the left half. The static queries
 * read that state, so they reflect the last Update. The touch mode is stored in PlayerPrefs, and
 * OnGUI draws the active control while Update eases its size and position.
 */
using UnityEngine;

public class SuperInput : MonoBehaviour {
    public float minJoystickMovement;
	public float thumbCircleTime;
	public GUIStyle thumbCircleStyle;
	public GUIStyle dPadStyle;
	public float thumbCircleSize;
	public float baseDPadSize;
	public float smallDPadSize;
	public Vector2 largeDPadTargetPosition;
	public Vector2 smallDPadTargetPosition;
	
    public static SuperInput instance;
	
	public static Vector2 joystickPosition;
    public static Vector2 oldJoystickPosition;
	/// <summary>
	/// -1 means no finger holds the joystick; otherwise it is the fingerId that claimed it.
	/// </summary>
	public static int joystickID = -1;
	
	/// <summary>
	/// True only in a frame in which a touch began on the right half.
	/// </summary>
	public static bool touchJump = false;
	
	/// <summary>
	/// Rebuilt each Update from d-pad touches: x is -1, 0 or 1, and y is 0 or -1.
	/// </summary>
	public static Vector2 dPadVector;
	private Vector2 dPadPosition;
	private float dPadSize;
	
	private float thumbCircleTimer;
	private float dPadAlpha = 1;
	
	public static TouchMode touchMode;
	
	/// <summary>
	/// Joystick input is the finger's movement since the last frame, with y scaled by the aspect
	/// ratio. It counts only past minJoystickMovement * Screen.width and is then normalized. A
	/// component above 0.606 presses that arrow, so a 45 degree drag (0.707 on each axis) presses
	/// two. A d-pad direction overrides one component, with down first. Otherwise the query falls
	/// back to Input.GetKey.
	/// </summary>
	public static bool GetKey(KeyCode keyCode) {
	    Vector2 movement = Vector2.zero;
	     if(joystickID != -1) {
	        Vector2 movementNonScaled = joystickPosition - oldJoystickPosition;
            movementNonScaled.y = movementNonScaled.y * (Screen.width * 1f / Screen.height);
            if(movementNonScaled.magnitude > instance.minJoystickMovement * Screen.width)
                movement = movementNonScaled.normalized;
            print(movement + " " + movementNonScaled);
        }
		
		if(touchMode != TouchMode.Joystick) {
			if(dPadVector.y < -0.5f)
				movement.y = -1;
			else if(dPadVector.x > 0.5f)
				movement.x = 1;
			else if(dPadVector.x < -0.5f)
				movement.x = -1;
		}
		
		switch(keyCode) {
			case KeyCode.RightArrow:
				if(Input.GetAxisRaw("Horizontal") > 0.25f || movement.x > 1 - 0.394f)
					return true;		
				break;
			case KeyCode.LeftArrow:
				if(Input.GetAxisRaw("Horizontal") < -0.25f || movement.x < -1 + 0.394f)
					return true;
				break;
			case KeyCode.DownArrow:
				if(Input.GetAxisRaw("Vertical") < -0.25f || movement.y < -1 + 0.394f)
					return true;
				break;
			case KeyCode.UpArrow:
				if(Input.GetAxisRaw("Vertical") > 0.25f || movement.y > 1 - 0.394f)
					return true;
				break;
			case KeyCode.Space:
				if(Input.GetKey(KeyCode.JoystickButton0) || touchJump)
					return true;
				 break;
		}
			
		return Input.GetKey(keyCode);
	}
	
	public static bool GetKeyDown(KeyCode keyCode) {
		switch(keyCode) {
			// Jump also fires on an Up arrow press, gamepad button 0, or a touch that began on the
			// right half this frame.
			case KeyCode.Space:
				if(Input.GetKeyDown(KeyCode.UpArrow))
					return true;
				if(Input.GetKeyDown(KeyCode.JoystickButton0) || touchJump)
					return true;
				break;
		}
			
		return Input.GetKeyDown(keyCode);
	}
	
	public void Awake() {
		instance = this;
	
		// On first run the default is stored, and on later runs the saved touch mode is read
		// back.
		if(!PlayerPrefs.HasKey("Touch Mode"))
			PlayerPrefs.SetInt("Touch Mode", (int)touchMode);
		else
			touchMode = (TouchMode)PlayerPrefs.GetInt("Touch Mode");
		
		// Joystick mode leaves dPadPosition unset, and dPadSize starts at 0, so the chosen d-pad
		// grows in.
		switch(touchMode) {
			case TouchMode.DPadLarge:
				dPadPosition = largeDPadTargetPosition;
				break;
			case TouchMode.DPadSmall:
				dPadPosition = smallDPadTargetPosition;
				break;
		}
	}
	
    public void Update ()
    {
        // Saved before the touches are read, so GetKey sees exactly one frame of finger movement.
        oldJoystickPosition = joystickPosition;
		
		dPadVector = Vector2.zero;
		touchJump = false;
        for (int i=0; i<Input.touches.Length; i++)
		{
            Touch touch = Input.touches[i];
			
			if(touchMode != TouchMode.Joystick) {
				// The d-pad centre is stored as screen fractions with y from the top, so y is
				// flipped into touch space.
				float realDPadSize = baseDPadSize * dPadSize * Screen.width;
				Vector2 realDPadPosition = new Vector2(Screen.width, Screen.height);
				realDPadPosition.x = realDPadPosition.x * dPadPosition.x;
				realDPadPosition.y = realDPadPosition.y * dPadPosition.y;
				realDPadPosition.y = Screen.height - realDPadPosition.y;
				
				Vector2 vector = touch.position - realDPadPosition;
				float magnitude = vector.magnitude;
				
				// Only touches in a ring from 0.1 to 1.2 times the d-pad radius count. With a 100
				// pixel radius, a touch at (+30, -50) from the centre is 58 away and gives x = 1;
				// since 50 > 30 it also gives y = -1, and GetKey then reports only down.
				if(magnitude > realDPadSize * 0.1f && magnitude < realDPadSize * 1.2f) {
					if(vector.x > realDPadSize * 0.1f)
						dPadVector.x = 1;
					else if(vector.x < realDPadSize * -0.1f)
						dPadVector.x = -1;
					if(vector.y < realDPadSize * -0.2f && Mathf.Abs(vector.y) > Mathf.Abs(vector.x))
						dPadVector.y = -1;
				}
			}
			
			switch (touch.phase) 
			{
				case TouchPhase.Began:
				bool allowJoystick = true;
				if(!GameManager.dugFirstTile) {
					// Before the first dig, a tap high on the screen cycles the touch mode and is
					// not counted as a jump. The test compares y with 5/6 of the height.
					if(touch.position.y > (Screen.height * 5f) / 6) {
						// The last enum value, Joystick, wraps back to DPadLarge, so cycling
						// goes through all three modes.
						if(touchMode == (TouchMode)(System.Enum.GetNames(typeof(TouchMode)).Length - 1))
							touchMode = TouchMode.DPadLarge;
						else
							touchMode = (TouchMode)((int)touchMode + 1);
						
						PlayerPrefs.SetInt("Touch Mode", (int)touchMode);
						allowJoystick = false;
					}
				}
				
				// In joystick mode a left-half touch claims the joystick if it is free; in d-pad
				// modes it does nothing here.
				if(touch.position.x <= Screen.width / 2f) {
					if(touchMode == TouchMode.Joystick) {
						if(joystickID == -1) {
							joystickID = touch.fingerId;
							joystickPosition = touch.position;
							oldJoystickPosition = touch.position;
							thumbCircleTimer = 0;
						}
					}
				}
				else if(allowJoystick)
					touchJump = true;
                break;
				
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					// Lifting that finger frees the joystick for the next left-half touch.
					if(touchMode == TouchMode.Joystick)
						if(touch.fingerId == joystickID) {
							joystickID = -1;
						}
				break;
			
			case TouchPhase.Stationary:
				case TouchPhase.Moved:
					if(touchMode == TouchMode.Joystick)
						if(touch.fingerId == joystickID) {
							Vector2 movement = touch.position - joystickPosition;
							movement.y = movement.y * (Screen.width * 1f / Screen.height);
							joystickPosition = touch.position;
						}
				break;
			}
        }
		
			// The thumb circle scales in over thumbCircleTime seconds while held and scales out
			// once released.
			if(touchMode == TouchMode.Joystick) {
				if(joystickID != -1)
					thumbCircleTimer += Time.deltaTime / thumbCircleTime;
				else
					thumbCircleTimer -= Time.deltaTime / thumbCircleTime;
				
				thumbCircleTimer = Mathf.Clamp01(thumbCircleTimer);
			}
			// After the first dig the d-pad fades toward 0.2 alpha and settles at 0.21.
			if(GameManager.dugFirstTile)
				if(dPadAlpha > 0.21f)
					dPadAlpha = Mathf.Lerp(dPadAlpha, 0.2f, 1f * Time.deltaTime);
				else
					dPadAlpha = 0.21f;
			
			// Size and position ease toward the mode's targets at rate 3 per second and snap once
			// within 0.0001; joystick mode shrinks the d-pad to nothing.
			switch(touchMode) {
				case TouchMode.DPadLarge:
					if(Mathf.Abs(dPadSize - 1) > 0.0001f)
						dPadSize = Mathf.Lerp(dPadSize, 1, 3 * Time.deltaTime);
					else
						dPadSize = 1;
					
					if((dPadPosition - largeDPadTargetPosition).magnitude > 0.0001f)
						dPadPosition = Vector2.Lerp(dPadPosition, largeDPadTargetPosition, 3 * Time.deltaTime);
					else
						dPadPosition = largeDPadTargetPosition;
					break;
				case TouchMode.DPadSmall:
					if(Mathf.Abs(dPadSize - smallDPadSize) > 0.0001f)
						dPadSize = Mathf.Lerp(dPadSize, smallDPadSize, 3 * Time.deltaTime);
					else
						dPadSize = smallDPadSize;
					
					if((dPadPosition - smallDPadTargetPosition).magnitude > 0.0001f)
						dPadPosition = Vector2.Lerp(dPadPosition, smallDPadTargetPosition, 3 * Time.deltaTime);
					else
						dPadPosition = smallDPadTargetPosition;
					break;
				case TouchMode.Joystick:
					if(dPadSize > 0.01f)
						dPadSize = Mathf.Lerp(dPadSize, 0, 3 * Time.deltaTime);
					else
						dPadSize = 0;
					break;
			}
    }
	
	public void OnGUI() {
		// A higher GUI depth draws behind, so these controls sit under other GUI.
		GUI.depth = 100;
		
		Color color = GUI.color;
		if(touchMode != TouchMode.Joystick) {
			// Where and how large Update's touch test takes the d-pad to be; GUI y runs from the
			// top, as dPadPosition does.
			float realDPadSize = baseDPadSize * dPadSize * Screen.width;
			color.a = dPadAlpha;
			GUI.color = color;
			GUI.Box(new Rect(Screen.width * dPadPosition.x - realDPadSize, Screen.height * dPadPosition.y - realDPadSize, realDPadSize * 2, realDPadSize * 2), string.Empty, dPadStyle);
		}
		else {
			// The thumb circle grows in while the joystick is held; touch y runs from the bottom.
			float circleSize = thumbCircleSize * Screen.width * thumbCircleTimer;
			GUI.Box(new Rect(joystickPosition.x - circleSize * 0.5f, Screen.height - joystickPosition.y - circleSize * 0.5f, circleSize, circleSize), string.Empty, thumbCircleStyle);
		}
		// Restores full alpha so later GUI calls are not faded.
		color.a = 1;
		GUI.color = color;
	}
}
