/*
 * Fires the animator's "Use" trigger whenever a collider tagged "Player" enters this trigger.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour 
{
    [SerializeField]
    private Animator thisAnimator = null;

	private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            thisAnimator.SetTrigger("Use");
        }
    }
}
