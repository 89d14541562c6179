/*
 * On Awake, adds the world's shared checkpoint prefab to the assigned room.
 */
using UnityEngine;

public class CheckpointCreator : MonoBehaviour 
{
    [SerializeField]
    private RoomDef room = null;

	// Use this for initialization
	void Awake () 
    {
        room.AddCheckpoint(WorldControl.Instance.CheckpointPrefab);
	}

}
