using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the app does (GameScene on a reset host, PlayerPrefs in memory) and drives it
/// as a player would: taps, keys and time. What the stand-ins print is kept in Output.
/// </summary>
public abstract class Play : IDisposable
{
	/// <summary>The tables' pitch in the scene: one kick's reach.</summary>
	protected const float Pitch = 2.32f;

	readonly TextWriter console = Console.Out;
	readonly StringWriter output = new StringWriter();

	protected Play()
	{
		Console.SetOut(output);
		EngineHost.Reset();
	}

	public void Dispose()
	{
		Console.SetOut(console);
	}

	protected string Output { get { return output.ToString(); } }

	protected static int Count(string text, string part)
	{
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	/// <summary>An earlier session's save, made through GameData itself.</summary>
	protected static void Saved(Action<GameData> change)
	{
		GameData data = GameData.Load();
		change(data);
		data.Save();
	}

	protected static void Launch()
	{
		GameScene.Start();
		EngineHost.Run(0.5f);
	}

	/// <summary>Quits and starts the app again, keeping PlayerPrefs.</summary>
	protected static void Relaunch()
	{
		EngineHost.Reset(keepPrefs: true);
		Launch();
	}

	protected static void Tap(string name)
	{
		Assert.True(EngineHost.Click(name), "nothing to tap named " + name);
		EngineHost.Frame();
	}

	protected static bool Shown(string name)
	{
		return EngineHost.Find(name) != null;
	}

	protected static string Text(string name)
	{
		return EngineHost.Find(name).GetComponent<Text>().text;
	}

	protected static BottleControl Bottle { get { return BottleControl.Instance; } }

	/// <summary>Runs until the bottle rests again (a toaster may kick it on).</summary>
	protected static void Settle()
	{
		EngineHost.Run(0.3f);
		for (int i = 0; i < 300 && Bottle.IsInAir; i++) EngineHost.Frame();
		EngineHost.Run(0.1f);
	}

	protected static void Flip()
	{
		Tap("TapArea");
		Settle();
	}

	/// <summary>A second tap in the air overshoots the next table into the floor.</summary>
	protected static void Crash()
	{
		Tap("TapArea");
		EngineHost.Run(0.25f);
		Tap("TapArea");
		EngineHost.Run(2f);
	}

	/// <summary>The first tap of a level, then a second in the air: game over before any landing.</summary>
	protected static void CrashAtStart()
	{
		Tap("TapToPlay");
		EngineHost.Run(0.25f);
		Tap("TapArea");
		EngineHost.Run(2f);
	}

	/// <summary>Plays from the menu to five landings, then crashes.</summary>
	protected static void ReachSecondChance()
	{
		Tap("TapToPlay");
		Settle();
		while (Bottle.TotalLanded < 5) Flip();
		Crash();
	}
}
