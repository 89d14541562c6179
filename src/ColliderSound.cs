/*
 * Plays the configured sound whenever an object tagged Player starts touching this collider.
 */
using UnityEngine;

public class ColliderSound : MonoBehaviour {
    [SerializeField] string soundOnCollide;

	void OnCollisionEnter (Collision collision) {
        if (collision.gameObject.CompareTag ("Player"))
            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget (soundOnCollide);

	}
}
