/*
 * Plays the assigned sparks particle system on request.
 */
using UnityEngine;

public class GemsRewardButton : MonoBehaviour {
    [SerializeField] private ParticleSystem gemsSparks;

    public void PlaySparks() {
    	gemsSparks.Play();
    }
}
