using UnityEngine;

/// <summary>
/// Sends messages to the Android side of the app.
/// </summary>
public class gmTerminator {
	public static gmTerminator gm = new gmTerminator();

	public void gmst_sendMsgToAndroid(string method, string message) {
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call(method, message);
	}
}
