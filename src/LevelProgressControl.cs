using System;

/// <summary>
/// How far the bottle is through the current level; reaching the end wins it.
/// </summary>
public class LevelProgressControl {
	private float levelLength;

	public int CurrentLevel {
		get { return GameData.Instance.CurrentLevel; }
	}

	public float CurrentProgressNormalized { get; private set; }

	public void Init() {
		CurrentProgressNormalized = 0f;
		levelLength = WorldControl.Instance.LevelLength;
	}

	public void UpdateDistance(float distance) {
		CurrentProgressNormalized = Math.Min(distance / levelLength, 1f);
		if (CurrentProgressNormalized >= 1f) {
			GamePlayControl.Instance.FinishLevel();
		}
	}
}
