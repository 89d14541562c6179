using UnityEngine;

/// <summary>
/// The root of a room prefab: its length, the renderers a level's colours paint, and where its
/// checkpoint and finish are.
/// </summary>
public class RoomDef : MonoBehaviour {
	public float length;
	public Renderer[] walls;
	public Renderer[] floors;
	public Transform checkpointPoint;
	/// <summary>
	/// The near, left edge of the room's last table.
	/// </summary>
	public Transform finishPoint;

	public Vector3 CheckpointPosition {
		get { return checkpointPoint.position; }
	}

	public void AddCheckpoint(GameObject prefab) {
		GameObject checkpoint = Instantiate(prefab, checkpointPoint);
		checkpoint.transform.localPosition = Vector3.zero;
	}
}
