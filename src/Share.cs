/*
 * Shares the game and the current score. ShareFb and PostOnTwitter build Facebook feed-dialog and
 * Twitter intent URLs, with the score from ScoreController and each query value URL-escaped, and
 * open them with Application.OpenURL. ShareGameText and ShareScore build an Android ACTION_SEND
 * intent through the JNI bridge classes and start it from the current Unity player activity; both
 * do nothing in the editor. The three Open methods open fixed pages.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


public class Share : MonoBehaviour {


	private const string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";
	private const string FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";
	private const string FACEBOOK_URL = "http://www.facebook.com/dialog/feed";

	public void ShareFb() {
		Application.OpenURL (FACEBOOK_URL + 
			"?app_id=" + FACEBOOK_APP_ID + 
			"&link=" + WWW.EscapeURL("http://www.madowlgames.example/") +
			"&name=" + WWW.EscapeURL("Hex Defender") +
			"&caption=" + WWW.EscapeURL("My Hex Defender score") +
			"&description=" + WWW.EscapeURL("Check out my new score in Hex Defender! Score: " + ScoreController.GetScore()) +
			"&picture=" + WWW.EscapeURL("http://i.imgur.com/placeholder.jpg") +
			"&redirect_uri=" + WWW.EscapeURL("http://www.facebook.com/"));  
	}

	public void ShareGameText (){

		if (!Application.isEditor) {
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			// The Call<AndroidJavaObject> form is used because Intent's setAction, setType and
			// putExtra each return the Intent.
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
			intentObject.Call<AndroidJavaObject>("setType", "text/plain");
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Hex Defender");
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "Check out this game! https://play.google.com/store/apps/details?id=com.solvotec.hexdefender");
			
			// currentActivity is the activity hosting the game. Starting the intent from it hands
			// the share off to Android.
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
			currentActivity.Call("startActivity",intentObject);
		}
	}

	public void OpenWebsite(){
		Application.OpenURL("http://www.madowlgames.example/");
	}
	public void OpenFacebook(){
		Application.OpenURL("https://www.facebook.com/Solvotec-Games/");
	}

	public void OpenTwitter(){
		Application.OpenURL("https://twitter.com/SolvotecGames");
	}


	/// <summary>
	/// The '#' characters in the text are escaped to %23, so they arrive as hashtags instead of
	/// starting a URL fragment.
	/// </summary>
	public void PostOnTwitter () {
		Application.OpenURL (TWITTER_ADDRESS + 
			"?text=" + WWW.EscapeURL("Check out my new #score in #HexDefender ! Score:"+ ScoreController.GetScore()) + "&" +
			"lang=" + WWW.EscapeURL("en"));
	}


	public void ShareScore(String destination){
		
		if (!Application.isEditor) {
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
			
			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse","file://"+destination);
			
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "Check out my new score in Hex Defender! Score: " + ScoreController.GetScore());
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"),"Game");
			intentObject.Call<AndroidJavaObject>("setType", "image/jpeg");
			
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
			
			// createChooser wraps the intent, so the user picks the target app from a chooser
			// titled with this string.
			AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "YO BRO! WANNA SHARE?");
			currentActivity.Call("startActivity",jChooser);
		}
		
	}
}
