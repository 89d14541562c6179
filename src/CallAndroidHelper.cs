using UnityEngine;

/// <summary>
/// The component on "UnityObjzzz", the object the Android side sends messages to by name.
/// </summary>
public class CallAndroidHelper : MonoBehaviour {
}
