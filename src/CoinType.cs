/*
 * Lists three pickup kinds: coin, food and health.
 */
using System;

[Serializable]
public enum CoinType
{
	Coin,
	Food,
	Health
}
