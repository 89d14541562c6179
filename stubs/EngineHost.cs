// Not Unity's: the small host that example/ and tests/ share to play Unity's part, resetting the
// scene, running frames, pressing keys, clicking objects by name and swiping the visible scroller.
using System;
using System.Collections.Generic;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.EventSystems;

public static class EngineHost
{
	/// <summary>Destroys every object and resets time, keys, randomness and layers. PlayerPrefs come from
	/// prefsFile (memory when null), or stay as they are when keepPrefs.</summary>
	public static void Reset(string prefsFile = null, bool keepPrefs = false)
	{
		foreach (GameObject go in GameObject.all.ToArray()) UnityEngine.Object.Destroy(go);
		GameObject.all.Clear();
		Coroutine.running.Clear();
		Physics.Reset();
		Input.held.Clear();
		Input.down.Clear();
		Input.up.Clear();
		LayerMask.added.Clear();
		Time.timeScale = 1f;
		Time.time = 0f;
		Time.frameCount = 0;
		UnityEngine.Random.generator = new System.Random(1);
		Application.quitRequested = false;
		PlayerPrefs.Open(prefsFile, keepPrefs);
	}

	public static bool QuitRequested { get { return Application.quitRequested; } }

	/// <summary>One frame: Start where due, FixedUpdate, physics, Update, coroutines, LateUpdate.</summary>
	public static void Frame()
	{
		Time.frameCount++;
		Time.time += Time.deltaTime;
		Send("Start");
		Send("FixedUpdate");
		Physics.Step();
		Send("Update");
		Coroutine.Step(false);
		Send("LateUpdate");
		Coroutine.Step(true);
		Input.down.Clear();
		Input.up.Clear();
	}

	static void Send(string message)
	{
		foreach (MonoBehaviour mb in Objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
		{
			if (!mb.isActiveAndEnabled) continue;
			if (message == "Start")
			{
				if (mb.started) continue;
				mb.started = true;
			}
			else if (!mb.started) continue;
			Messages.Send(mb, message);
		}
	}

	/// <summary>Runs that many seconds at 60 frames a second (at least one frame).</summary>
	public static void Run(float seconds)
	{
		for (int i = Math.Max(1, (int)Math.Round(seconds * 60)); i > 0; i--) Frame();
	}

	/// <summary>Presses the key, holds it that long, then releases it for one more frame.</summary>
	public static void Press(KeyCode key, float seconds = 0f)
	{
		Input.held.Add(key);
		Input.down.Add(key);
		Run(seconds);
		Input.held.Remove(key);
		Input.up.Add(key);
		Frame();
	}

	/// <summary>Every object active in the scene, in the order made.</summary>
	public static IEnumerable<GameObject> Objects { get { return GameObject.all.Where(g => g.activeInHierarchy); } }

	/// <summary>The active object of that name (a copy's "(Clone)" may be left off), the newest first.</summary>
	public static GameObject Find(string name)
	{
		return GameObject.all.LastOrDefault(g => g.activeInHierarchy && (g.name == name || g.name == name + "(Clone)"));
	}

	/// <summary>Taps the object: the nearest IPointerClickHandler on it or above it gets the click.</summary>
	public static bool Click(string name)
	{
		GameObject go = Find(name);
		for (Transform t = go ? go.transform : null; t != null; t = t.parent)
		{
			var handler = t.gameObject.GetComponent<IPointerClickHandler>();
			if (handler == null) continue;
			try
			{
				handler.OnPointerClick(new PointerEventData());
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
			return true;
		}
		return false;
	}

	/// <summary>Swipes the visible scroller to that page (0 first).</summary>
	public static bool Scroll(int page)
	{
		EnhancedScroller scroller = Objects.Select(g => g.GetComponent<EnhancedScroller>()).LastOrDefault(s => s != null);
		if (scroller == null) return false;
		scroller.JumpToDataIndex(page);
		return true;
	}
}
