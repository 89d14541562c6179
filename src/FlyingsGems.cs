using UnityEngine;

/// <summary>
/// The gems effect shown when a reward is collected.
/// </summary>
public class FlyingsGems : MonoBehaviour {
	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}
}
