using UnityEngine;

/// <summary>
/// The main menu's drop-down of sound, vibration and restore buttons.
/// </summary>
public class SettingsPanel : MonoBehaviour {
	[SerializeField] private GameObject panel;

	public void ChangeSate() {
		panel.SetActive(!panel.activeSelf);
	}

	public void ForceHide() {
		panel.SetActive(false);
	}
}
