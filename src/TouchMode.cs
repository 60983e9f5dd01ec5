/*
 * Lists touch control layouts: large or small d-pad, or joystick.
 */
using System;

[Serializable]
public enum TouchMode
{
	DPadLarge,
	DPadSmall,
	Joystick
}
