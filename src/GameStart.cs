/*
 * Runs the startup screen. It enables the gyroscope, checks saves and keeps the screen awake. A
 * genuine copy then waits `minTimeToShow` seconds, sets up Google Play Games with saved games and
 * signs the user in. A successful sign-in loads the cloud save and only then loads scene 1. A
 * failed sign-in shows the warning object instead.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

public class GameStart : MonoBehaviour {

    public float minTimeToShow;
    public GameObject warning;

    private void Start() {
        Input.gyro.enabled = true;
        SaveManager.CheckSaves();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // A copy that is not genuine only shows a dialog and never reaches the menu.
        if (Application.genuine) {
            StartCoroutine("Run");
        }
        else {
            GetComponent<AndroidDialog>().showDialog("This copy is not genuine", false, "OK");
        }
    }

    IEnumerator Run() {
       
        yield return new WaitForSeconds(minTimeToShow);
       
        connectGoogle();
    }

    private void connectGoogle() {

        // Saved games are enabled in the configuration before InitializeInstance, which the later
        // cloud load relies on.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        AuthUser();

    }

    public void AuthUser() {
       // An already signed-in user skips authentication and goes straight to loading the cloud
       // save.
       if(!Social.localUser.authenticated) {
            Social.localUser.Authenticate((bool success) => {
                if (success) {
                   
                    // GoToMenu is passed as the callback, so the menu scene loads only after the
                    // cloud load finishes.
                    SaveManager.LoadGame("CloudSave", new System.Action(GoToMenu), false);
                    
                }
                else {
                    ShowConnectingFailure();
                }
            });
        }
        else {
            
            SaveManager.LoadGame("CloudSave", new System.Action(GoToMenu), false);
        }
    }

    private void ShowConnectingFailure() {
        warning.SetActive(true);

    }

    public void GoToMenu () {
        SceneManager.LoadScene(1);
    }
}
