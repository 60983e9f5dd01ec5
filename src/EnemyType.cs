/*
 * Lists three enemy kinds: bat, worm and spider.
 */
using System;

[Serializable]
public enum EnemyType
{
	Bat,
	Worm,
	Spider
}
