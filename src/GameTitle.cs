using UnityEngine;

/// <summary>
/// The title shown over the first menu, hidden once play starts.
/// </summary>
public class GameTitle : MonoBehaviour {
	public static GameTitle Instance { get; private set; }

	void Awake () {
		Instance = this;
	}

	public void Hide() {
		gameObject.SetActive(false);
	}
}
