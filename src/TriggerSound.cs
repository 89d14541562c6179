/*
 * Plays the configured sound through MasterAudio without keeping a handle when a Player-tagged
 * collider enters.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
public class TriggerSound : MonoBehaviour {
    [SerializeField] private string soundOnTrigger;

	private void OnTriggerEnter(Collider other) {
		if (other.CompareTag("Player")) {
			MasterAudio.PlaySoundAndForget(soundOnTrigger);
		}
	}
}
