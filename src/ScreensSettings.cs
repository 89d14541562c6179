using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screen prefabs UIManager creates, by type, and the HUD prefab.
/// </summary>
public class ScreensSettings : ScriptableObject {
	public List<ScreenData> screensPrefabs = new List<ScreenData>();
	public GameObject hudPrefab;
}

/// <summary>
/// One screen type and its prefab.
/// </summary>
[Serializable]
public class ScreenData {
	public EScreenType screenType;
	public GameObject screenPrefab;
}

public enum EScreenType {
	First,
	MainMenuScreen,
	ShopScreen,
	GameOverScreen,
	SecondChanceScreen,
	GdprScreen,
	VipScreen,
	WaitingScreen
}
