/*
 * Builds an Android alert dialog through JNI from Unity's current activity, with a message, a
 * cancelable flag and one positive button, and shows it; it needs an Android player to run.
 */
using UnityEngine;

/// <summary>
/// Shows an Android alert dialog.
/// </summary>
public class AndroidDialog : MonoBehaviour {

	public void showDialog(string message, bool cancelable, string button)
	{
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject builder = new AndroidJavaObject("android.app.AlertDialog$Builder", currentActivity);
		builder.Call<AndroidJavaObject>("setMessage", message);
		builder.Call<AndroidJavaObject>("setCancelable", cancelable);
		// A null listener leaves the button only closing the dialog.
		builder.Call<AndroidJavaObject>("setPositiveButton", button, null);
		builder.Call<AndroidJavaObject>("create").Call("show");
	}
}
