/*
 * Serializable lists of wall and floor color pairs for levels.
 */
using UnityEngine;


[System.Serializable]
public class LevelColor
{
	public Color wallColor = Color.blue;
	public Color floorColor = Color.white;
}

[System.Serializable]
public class LevelColorData {
	public LevelColor[] configColors;
}
