// The tests' helpers: they load the scenes that the example builds and run frames as its host does.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game keeps its state in statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	public static PlayerControl Player { get { return PlayerControl.instance; } }
	public static GameManager Manager { get { return GameManager.instance; } }

	public static void Load(string scene = "game", RuntimePlatform platform = RuntimePlatform.LinuxPlayer, int width = 480, int height = 800)
	{
		Screen.width = width;
		Screen.height = height;
		Application.platform = platform;
		UnityEngine.Random.seed = 1;
		foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
			Host.Key(key, false);
		Scenes.Register();
		Application.LoadLevel(scene);
		Host.Frame(0);
	}

	public static void Frames(float seconds)
	{
		for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++)
			Host.Frame(1 / 60f);
	}

	public static void Hold(KeyCode key, float seconds)
	{
		Host.Key(key, true);
		Frames(seconds);
		Host.Key(key, false);
	}

	/// <summary>A click, or on a phone a tap, at a screen point.</summary>
	public static void Press(Vector2 point)
	{
		if (Application.platform == RuntimePlatform.Android) {
			Host.Touch(0, point, TouchPhase.Began);
			Frames(1 / 60f);
			Host.Touch(0, point, TouchPhase.Ended);
		}
		else
			Host.Click(point);
		Frames(1 / 60f);
	}

	public static Tile At(int x, int y) { return GameManager.GetTileAtPosition(new Vector3(x, y)); }

	public static void Air(params int[] xy)
	{
		for (int i = 0; i < xy.Length; i += 2)
			At(xy[i], xy[i + 1]).type = TileType.Air;
	}

	/// <summary>Every live row from 0 down is dirt, with no props or water, and the player stands
	/// on row 0 in column 5.</summary>
	public static void Solid()
	{
		Frames(1 / 60f);
		foreach (GameObject g in Host.objects.ToArray())
			if (g.GetComponent<DestroyOnScrollOut>() != null) g.SetActive(false);
		for (int row = 0; row < GameManager.currentMap.Count; row++)
			foreach (Tile tile in GameManager.currentMap[row]) {
				tile.waterParticles.ForEach(WaterManager.DespawnWaterParticle);
				tile.waterParticles.Clear();
				tile.type = GameManager.firstLiveTileY + row < 0 ? TileType.Air : TileType.Dirt;
				tile.containsGoodie = false;
			}
		Player.position = new Vector2(5.5f, -0.4004f);
		Frames(0.1f);
	}

	public static GameObject Spawn(string prop, int x, int y)
	{
		return GameManager.SpawnProp(Manager.propPrefabs.First(p => p.name == prop), x, y);
	}

	public static void Water(int x, int y, int count)
	{
		for (int i = 0; i < count; i++)
			WaterManager.SpawnWaterParticle(x, y);
	}

	public static bool Drew(string text) { return Host.drawn.Any(b => b.text == text); }

	public static string Output(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			action();
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}
}
