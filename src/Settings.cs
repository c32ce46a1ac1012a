/*
 * Runs the settings panel. Each Change method flips a pair of on/off indicator objects, stores the
 * choice through SaveManager and applies it: a vibration, muting this object's AudioSource,
 * MenuMusic on the camera tagged MainCameraMenu, or the Unity quality level. ActivateSettings
 * shows the back button and one indicator from each pair to match the saved state, and deactivate
 * hides them all again. StartAnimation and Back fire the Settings and Menu animator triggers.
 * Awake must run first, because it caches the animator and the camera.
 */
using UnityEngine;

public class Settings : MonoBehaviour {

	public GameObject rumbleTrue;
	public GameObject rumbleFalse;
	public GameObject effectTrue;
	public GameObject effectFalse;
	public GameObject musicTrue;
	public GameObject musicFalse;
	public GameObject qualityHi;
	public GameObject qualityLow;
	public GameObject backButton;
	/// <summary>
	/// Found by tag in Awake. ChangeMusic needs it to carry a MenuMusic component.
	/// </summary>
	GameObject mainCameraMenu;

	public GameObject panel;
	Animator myAnimator;

	void Awake () {
		mainCameraMenu = GameObject.FindGameObjectWithTag("MainCameraMenu");
		myAnimator = gameObject.GetComponent<Animator> ();
	}
	public void StartAnimation(){
		myAnimator.SetTrigger ("Settings");
	}
	

	/// <summary>
	/// Only activates one indicator of each pair and never hides the other one, so every indicator
	/// is expected to start hidden, as deactivate leaves them.
	/// </summary>
	private void ActivateSettings(){
		backButton.SetActive (true);
		if (SaveManager.IsRumble ()) {
			rumbleTrue.SetActive(true); 
		}else{
			rumbleFalse.SetActive(true); 
		}
		// The effect and music flags are mute flags, so a true value shows the False indicator.
		if (SaveManager.IsEffectMute ()) {
			effectFalse.SetActive (true);
		} else {
			effectTrue.SetActive(true); 
		}
		if (SaveManager.IsMusicMute ()) {
			musicFalse.SetActive (true);
		} else {
			musicTrue.SetActive(true); 
		}
		// Only level 0 counts as low. Any other level shows the high indicator, while
		// ChangeQuality itself sets only 0 or 5.
		if (QualitySettings.GetQualityLevel() == 0) {
			qualityLow.SetActive (true);
		} else {
			qualityHi.SetActive (true);
		}
	}
	public void ChangeRumble(bool status){
		if (status) {
			Handheld.Vibrate ();
			rumbleTrue.SetActive (true);
			rumbleFalse.SetActive (false);
		} else {
			rumbleTrue.SetActive (false);
			rumbleFalse.SetActive (true);
		}
		SaveManager.SetRumble (status);
	}
	/// <summary>
	/// status is the mute flag: true hides effectTrue and shows effectFalse. The AudioSource mute
	/// is then read back from SaveManager rather than taken from status.
	/// </summary>
	public void ChangeEffect(bool status){
		if(status){
			effectTrue.SetActive (false);
			effectFalse.SetActive (true);
		}else{
			effectFalse.SetActive (false);
			effectTrue.SetActive (true);
		}
		SaveManager.SetEffectMute (status);
		gameObject.GetComponent<AudioSource> ().mute = SaveManager.IsEffectMute ();
	}
	/// <summary>
	/// true means the music is muted. The value is stored before enableOrDisable is called on the
	/// menu camera's MenuMusic.
	/// </summary>
	public void ChangeMusic(bool status){
		if(status){
			musicTrue.SetActive (false);
			musicFalse.SetActive (true);
		}else{
			musicTrue.SetActive (true);
			musicFalse.SetActive (false);
		}
		SaveManager.SetMusicMute (status);
		mainCameraMenu.GetComponent<MenuMusic> ().enableOrDisable ();
	}
	/// <summary>
	/// true selects level 5 and false selects level 0. The second argument tells Unity to also
	/// apply expensive changes such as anti-aliasing.
	/// </summary>
	public void ChangeQuality(bool status){
		if(status){
			qualityLow.SetActive (false);
			qualityHi.SetActive (true);
			QualitySettings.SetQualityLevel (5,true);
		}else{
			qualityHi.SetActive (false);
			qualityLow.SetActive (true);
			QualitySettings.SetQualityLevel (0,true);
		}
	}

	public void Back(){
		myAnimator.SetTrigger ("Menu");
	}
	/// <summary>
	/// Hides every indicator and the back button, which is the state ActivateSettings builds on.
	/// </summary>
	private void deactivate(){
		rumbleTrue.SetActive (false);
		rumbleFalse.SetActive (false);
		effectTrue.SetActive (false);
		effectFalse.SetActive (false);
		musicTrue.SetActive (false);
		musicFalse.SetActive (false);
		backButton.SetActive (false);
		qualityHi.SetActive (false);
		qualityLow.SetActive (false);
	}
}
