/*
 * On touching a Toaster-tagged collider, calls ResetJumps then Kick on the bottle.
 */
using UnityEngine;

public class ToasterKick : MonoBehaviour {
    [SerializeField] private BottleControl bottle;

	private void OnTriggerEnter(Collider other) {
		if (other.CompareTag("Toaster")) {
			bottle.ResetJumps();
			bottle.Kick();
		}
	}
}
