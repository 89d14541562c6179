// The host that plays Unity's part for a person typing on stdin: it builds the scene, keeps
// PlayerPrefs in ./playerprefs.json, runs the frame loop and reads one command a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	const string Help = "commands: wait SECONDS | click NAME | key KEYCODE [SECONDS] | scroll PAGE | screen";

	public static void Main()
	{
		EngineHost.Reset("playerprefs.json");
		GameScene.Start();
		EngineHost.Run(0.5f);
		Console.WriteLine(Help);
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			string argument = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0])
			{
				case "wait":
					EngineHost.Run(Number(argument, 1f));
					break;
				case "click":
					if (!EngineHost.Click(argument)) Console.WriteLine("> nothing to click named " + argument);
					EngineHost.Frame();
					break;
				case "key":
					string[] parts = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					if (parts.Length > 0 && Enum.TryParse(parts[0], true, out KeyCode key))
						EngineHost.Press(key, parts.Length > 1 ? Number(parts[1], 0f) : 0f);
					else
						Console.WriteLine("> keys: " + string.Join(", ", Enum.GetNames(typeof(KeyCode))));
					break;
				case "scroll":
					if (!EngineHost.Scroll((int)Number(argument, 0f))) Console.WriteLine("> no scroller on screen");
					EngineHost.Frame();
					break;
				case "screen":
					PrintScreen();
					break;
				default:
					Console.WriteLine("> " + Help);
					break;
			}
		}
		PlayerPrefs.Save();
	}

	static float Number(string text, float fallback)
	{
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : fallback;
	}

	/// <summary>What the screen shows: active texts, buttons and toggles, shop slots, and the bottle.</summary>
	static void PrintScreen()
	{
		Console.WriteLine("> ---- screen ----");
		GameObject[] shown = EngineHost.Objects.ToArray();
		foreach (Text text in shown.Select(g => g.GetComponent<Text>()).Where(t => t != null))
			Console.WriteLine("> " + text.name + ": " + text.text.Replace("\n", " / "));
		foreach (GameObject go in shown)
		{
			Button button = go.GetComponent<Button>();
			Toggle toggle = go.GetComponent<Toggle>();
			Image image = go.GetComponent<Image>();
			string sprite = image != null && image.sprite != null ? " " + image.sprite.name : "";
			if (button != null) Console.WriteLine("> [" + go.name + "]" + (button.interactable ? "" : " disabled") + sprite);
			if (toggle != null) Console.WriteLine("> [" + go.name + "] " + (toggle.isOn ? "on" : "off"));
			ShopBottleItemView item = go.GetComponent<ShopBottleItemView>();
			if (item != null && item.BottleData != null)
				Console.WriteLine("> " + go.name + ": " + item.BottleData.bottleType
					+ (GameData.Instance.IsBottleUnlocked(item.BottleData.bottleType) ? " unlocked" : " locked")
					+ (item.BottleData.isInstagram ? " instagram" : "")
					+ (GameData.Instance.CurrentBottle == item.BottleData.bottleType ? " selected" : ""));
		}
		BottleControl bottle = BottleControl.Instance;
		Vector3 position = bottle.transform.position;
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "> Bottle: x={0:F2} y={1:F2} angle={2:F0} {3}, landings {4}, model {5}",
			position.x, position.y, bottle.transform.rotation.eulerAngles.z, bottle.IsInAir ? "in the air" : "landed",
			bottle.TotalLanded, GameData.Instance.CurrentBottle));
	}
}
