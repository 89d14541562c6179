using UnityEngine;

/// <summary>
/// Vibrates on game events while the player has vibration on.
/// </summary>
public static class HapticFeedback {
	public enum HapticForce {
		Light,
		Medium,
		Heavy
	}

	// Handheld.Vibrate has one strength, so every force vibrates the same.
	public static void DoHaptic(HapticForce force) {
		if (GameData.Instance.vibroIsOn) {
			Handheld.Vibrate();
		}
	}
}
