/*
 * Level-select screen. It unlocks stage buttons from the saved progress, checks the level
 * achievements, and returns to scene 1 on escape.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

public class LevelMenu : MonoBehaviour {

    public StageMenu[] levels;


    void Awake() {  
        gameObject.GetComponent<AudioSource>().mute = SaveManager.IsEffectMute();
    }

    void Start() {
        OpenLevels();
        AchievementService.checkLevelAchievements();
        AchievementService.checkAllStagesComplete();
    }

    void Update() {
        // GetKey is true every frame the key is held, so Back can run on several frames.
        if (Input.GetKey("escape")) {
            Back();
        }
    }

    void OpenLevels() {

        int actLevel = SaveManager.GetActualLevel();
        // Progress is stored as stage * 10 + level. For 23, stageCount is 2: stage 1 opens 6
        // levels and stage 2 opens 23 % 10 = 3. Any value below 10 opens nothing.
        int stageCount = actLevel / 10;

        for(int i = 1; i <= stageCount; i++) {
            if (i != stageCount) {
                levels[i-1].OpenStages(6, i);
            }
            else {
                levels[i - 1].OpenStages(actLevel % 10, i);
            }
            
        }
    }

    public void Back() {
        SceneManager.LoadScene(1);
    }
}
