using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds each level from room prefabs laid end to end and keeps the checkpoint the bottle
/// respawns at.
/// </summary>
public class WorldControl : MonoBehaviour {
	[SerializeField] private GameObject checkpointPrefab;
	[SerializeField] private RoomDef[] roomPrefabs;
	[SerializeField] private int roomsPerLevel = 3;
	[SerializeField] private int randomLevelsCount = 100;

	private List<RoomDef> rooms = new List<RoomDef>();

	public static WorldControl Instance { get; private set; }

	public GameObject CheckpointPrefab {
		get { return checkpointPrefab; }
	}

	public int RandomLevelsCount {
		get { return randomLevelsCount; }
	}

	public Vector3 LastCheckpoint { get; private set; }

	/// <summary>
	/// From the first checkpoint to the near edge of the last room's last table.
	/// </summary>
	public float LevelLength { get; private set; }

	void Awake () {
		Instance = this;
	}

	public void SetupScene() {
		foreach (RoomDef oldRoom in rooms) {
			Destroy(oldRoom.gameObject);
		}
		rooms.Clear();

		int level = GameData.Instance.CurrentLevel;
		// Seeded with the level so a level is the same rooms every time it is played.
		System.Random random = new System.Random(level);
		LevelColor[] themes = GameManager.Instance.levelColors.configColors;
		LevelColor colors = themes[level % themes.Length];
		float x = 0f;
		for (int i = 0; i < roomsPerLevel; i++) {
			RoomDef room = Instantiate(roomPrefabs[random.Next(roomPrefabs.Length)], transform);
			room.transform.localPosition = new Vector3(x, 0f, 0f);
			x += room.length;
			foreach (Renderer wall in room.walls) {
				wall.material.color = colors.wallColor;
			}
			foreach (Renderer floor in room.floors) {
				floor.material.color = colors.floorColor;
			}
			rooms.Add(room);
		}

		RestartLevel();
		LevelLength = rooms[rooms.Count - 1].finishPoint.position.x - LastCheckpoint.x;
	}

	public void RestartLevel() {
		LastCheckpoint = rooms[0].CheckpointPosition;
	}

	public void ReviveLevel() {
		float bottleX = BottleControl.Instance.transform.position.x;
		LastCheckpoint = rooms[0].CheckpointPosition;
		// Rooms are in order along x, so the last one passed is the furthest.
		foreach (RoomDef room in rooms) {
			if (room.CheckpointPosition.x <= bottleX) {
				LastCheckpoint = room.CheckpointPosition;
			}
		}
	}
}
