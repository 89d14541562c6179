using UnityEngine;

/// <summary>
/// Keeps the camera at a fixed offset from its target.
/// </summary>
public class CameraFollow : MonoBehaviour {
	[SerializeField] private Transform target;
	[SerializeField] private Vector3 offset = new Vector3(0f, 2f, -10f);

	public static CameraFollow Instance { get; private set; }

	void Awake () {
		Instance = this;
	}

	public void Align() {
		transform.position = target.position + offset;
	}

	void LateUpdate () {
		Align();
	}
}
