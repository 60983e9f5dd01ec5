/*
 * Enumerates three boulder states: idle, being pushed, or falling.
 */
using System;

[Serializable]
public enum BoulderState
{
	Idle,
	Pushing,
	Falling
}
