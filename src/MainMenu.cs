/*
 * Main menu. Start shows the saved highscore and checks achievements. A signed-in user sees their
 * name and the highscore is reported; otherwise the sign-in button is shown. loadLevel routes play
 * buttons, and other methods open the leaderboard, achievements, sign-in and cloud-save picker.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {


    public GameObject loggedOutGoogle;
    public GameObject loggedOutIos;
    public GameObject playServices;
    public GameObject gameCenter;

    public Text highscoreText;

    public GameObject cloudSavePanel;

    public GameObject tutorial;

    void Awake() {
        gameObject.GetComponent<AudioSource>().mute = SaveManager.IsEffectMute();
    }

    void Start () {
        highscoreText.text = string.Empty + SaveManager.GetHighscore();
        AchievementService.checkEndlessScore(SaveManager.GetHighscore());
        AchievementService.checkLevelAchievements();
        AchievementService.checkAllStagesComplete();
     
        if (Social.localUser.authenticated) {
            playServices.transform.GetChild(0).GetComponent<Text>().text = Social.localUser.userName;
            playServices.SetActive(true);

            Social.ReportScore(SaveManager.GetHighscore(), "LEADERBOARD_ID_PLACEHOLDER", (bool success) => {
            });
        }
        else {
            loggedOutGoogle.SetActive(true);
        }
    }

    public void loadLevel(int levelId) {
        // Play time is saved whenever GameController ends a game. A value of 0 means no game has
        // ended yet, so the tutorial opens with the requested id instead.
        if(SaveManager.GetPlayTime() > 0) {
            // Index 3 is the endless scene. Going through GameLoader shows the loading scene first
            // instead of loading it directly.
            if (levelId != 3) {
                SceneManager.LoadScene(levelId);
            }
            else {
                GameLoader.LoadEndless();
            }
        }
        else {
            tutorial.GetComponent<Tutorial>().levelId = levelId;
            tutorial.SetActive(true);
        }
        
    }

    public void ShowLeaderboard() {
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
    }

    public void ShowAchievements() {

           Social.ShowAchievementsUI();
        }
   

    public void AuthUser() {
        // A failed sign-in leaves the menu unchanged.
        Social.localUser.Authenticate((bool success) => {
            if (success) {
                loggedOutGoogle.SetActive(false);
                playServices.transform.GetChild(0).GetComponent<Text>().text = Social.localUser.userName;
                playServices.SetActive(true);
            }
        });
    }

    public void ShowSelectUI() {
        // loadingFilesComplete is handed over as the callback for when the cloud UI finishes.
        SaveManager.ShowCloudUI(cloudSavePanel, new System.Action(loadingFilesComplete));
    }


    public void loadingFilesComplete() {
        // The panel is hidden, but its first two children are reactivated so it opens complete
        // next time.
        cloudSavePanel.SetActive(false);

        cloudSavePanel.transform.GetChild(0).gameObject.SetActive(true);
        cloudSavePanel.transform.GetChild(1).gameObject.SetActive(true);
    }
}
