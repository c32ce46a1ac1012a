/*
 * Ends a round when the core object is gone. Update disables touch input, stops score counting and
 * shuts down all towers, then chooses an end type by whether the wave controller is endless.
 * EndGame records play time. It then either starts slow motion and invokes a lose or endless panel
 * one second later, or opens the campaign win panel at once. The panel methods take a screenshot
 * and update saved highscores, medals and level unlocks. When the user is signed in they also
 * report to the leaderboard or cloud-save, and they fill EndPanel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameController : MonoBehaviour {
    public int levelId;
    public GameObject hexCore;
    public GameObject endPanel;

    public bool gameEnd;

    WaveController waveController;
    public float slowMoSpeed;
    TowerControll towerControll;
    GameObject mainCam;

    public void Awake() {
        // EndSlowMo leaves `timeScale` at 0, and that value carries across scene loads, so each
        // level starts by restoring normal speed.
        Time.timeScale = 1;
        waveController = gameObject.GetComponent<WaveController>();
        towerControll = GameObject.FindGameObjectWithTag("TowerControll").GetComponent<TowerControll>();
        mainCam = GameObject.FindGameObjectWithTag("MainCamera");
    }

    void Update () {
        // `hexCore` compares equal to null once Unity has destroyed it. `gameEnd` keeps this block
        // from running more than once, including after EndGameCampaign has already ended the game.
        if(hexCore == null && !gameEnd) {

            gameEnd = true;
            mainCam.GetComponent<Touch>().enabled = false;
            ScoreController.stopCounting = true;
            towerControll.ShutDownAllTowers();


            // Losing the core in endless mode is end type 0. In a campaign level it is a defeat,
            // end type 1.
            if (waveController.endless) {
                EndGame(0);
            }
            else {
                EndGame(1);
            }
        }
	}
    /// <summary>
    /// Reached only by name through Invoke in EndGame, so renaming it breaks the call without a
    /// compile error.
    /// </summary>
    private void EndGameEndless() {
        
        Screenshot.MakeScreen();
        endPanel.SetActive(true);

        if (Social.localUser.authenticated) {
           
            Social.ReportScore(ScoreController.GetScore(), "LEADERBOARD_ID_PLACEHOLDER", (bool success) => {
            });
        }
        // CheckSetNewHighscore both stores the score if it is higher and returns the flag the
        // panel shows.
        endPanel.GetComponent<EndPanel>().showEndless(ScoreController.GetScore(), SaveManager.CheckSetNewHighscore(ScoreController.GetScore()), Screenshot.tempScreenDestination);
        if (Social.localUser.authenticated) {
            SaveManager.SaveGame("CloudSave");
        }
    }
    /// <summary>
    /// Entry point for winning a campaign level, called from outside this class. It sets `gameEnd`
    /// first so a later loss of the core is not treated as a defeat.
    /// </summary>
    public void EndGameCampaign() {
        gameEnd = true;
        mainCam.GetComponent<Touch>().enabled = false;
        EndGame(2);
    }
    private void EndCampaingOpenPanel() {
        Screenshot.MakeScreen();
        int score = ScoreController.GetScore();
        int medal = MedalController.getReachedMedal(score);
        // Any medal, meaning a score at least at the lowest threshold, unlocks the next level.
        if (medal > 0) {
            SaveManager.ReleaseNextLevel(levelId);
        }
        
        bool newHighscore = SaveManager.CheckSetNewLevelHighscore(levelId, score);
        // The medal is stored only with a new level highscore. Otherwise the panel shows the
        // stored medal, so an earlier gold survives a later bronze run.
        if(newHighscore) {
         
            SaveManager.SetMedal(levelId, medal);
        }
        else {
            medal = SaveManager.GetLevelMedal(levelId);
        }

        if (Social.localUser.authenticated) {
            SaveManager.SaveGame("CloudSave");
        }

        endPanel.SetActive(true);
        endPanel.GetComponent<EndPanel>().showLevel(score, newHighscore, medal, levelId, Screenshot.tempScreenDestination);
    }
    private void LoseGameCampaign() {
        Screenshot.MakeScreen();
        endPanel.SetActive(true);
        int score = ScoreController.GetScore();
        endPanel.GetComponent<EndPanel>().showLevelLose(score);
    }

    private void EndGame(int endType) {
        // Play time is saved for every end type. MainMenu reads it to decide whether to show the
        // tutorial.
        SaveManager.SetPlayTime(Time.timeSinceLevelLoad);
        switch (endType) {
            case 0:
                // Invoke calls the panel method by name one second later, while the slow-motion
                // coroutine runs alongside it.
                Invoke("EndGameEndless", 1f);
                StartCoroutine(EndSlowMo());

                break;
            case 1:
                Invoke("LoseGameCampaign", 1f);
                StartCoroutine(EndSlowMo());

                break;
            case 2:
                EndCampaingOpenPanel();

                break;
            default:
                Invoke("EndGameEndless", 1f);
                StartCoroutine(EndSlowMo());
                break;
        }
    }

    /// <summary>
    /// `time` advances by deltaTime * slowMoSpeed, and deltaTime is itself scaled, so the slowdown
    /// decelerates as it goes. At time 0.5 the scale is 0.5. The loop ends at 0.8, at scale 0.2,
    /// and then the game is frozen at 0.
    /// </summary>
    IEnumerator EndSlowMo() {
        float time = 0f;
        while (time < 0.8) {
            Time.timeScale = Mathf.Lerp(1f, 0f, time);

            time += Time.deltaTime * slowMoSpeed;
            yield return null;
        }
        Time.timeScale = 0;
    }
}
