/*
 * Loading screen. It reads the level id from GameLoader, shows a text by stage, and loads the
 * target scene asynchronously without activating it while spinning the `loading` image. Campaign
 * levels then show a start button that calls StartLevel. Endless mode waits for a tap in Ready.
 * Both destroy the menu camera just before the new scene activates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour {
    int level;
    int stage;

    AsyncOperation async;

    public GameObject startButton;

    public GameObject tapToStart;
    public GameObject[] texts;

    public RectTransform loading;
    public float loadingSpeed;
    public float tempLoadingSpeed;

    GameObject mainCameraMenu;

    void Awake() {
        mainCameraMenu = GameObject.FindGameObjectWithTag("MainCameraMenu");
        level = GameLoader.getLevel();
    }

    void Start () {
        // The stage is id / 10. Level 23 gives stage 2 and `texts[2]`. Id 0 is endless. Ids of 70
        // and above fall to the default, which loads endless without any text.
        stage = level/10;
        switch (stage) {
            case 0:
                texts[0].SetActive(true);
                StartCoroutine("LoadEndless");
                
                break;       
            case 1:
                texts[1].SetActive(true);
                // The string form of StartCoroutine passes `level` as the coroutine's single
                // argument.
                StartCoroutine("LoadLevel", level);
                break;
            case 2:
                texts[2].SetActive(true);
                StartCoroutine("LoadLevel", level);
                break;
            case 3:
                texts[3].SetActive(true);
                StartCoroutine("LoadLevel", level);
                break;
            case 4:
                texts[4].SetActive(true);
                StartCoroutine("LoadLevel", level);
                break;
            case 5:
                texts[5].SetActive(true);
                StartCoroutine("LoadLevel", level);
                break;
            case 6:
                texts[6].SetActive(true);
                StartCoroutine("LoadLevel", level);
                break;
            default:
                StartCoroutine("LoadEndless");
                break;
        }
	}

    IEnumerator LoadLevel(int level) {
        // The scene is looked up by name, so level 23 loads "Level23".
        async = SceneManager.LoadSceneAsync("Level" + level);
        async.allowSceneActivation = false;

        // With activation held back, Unity stops progress at 0.9 once loading is done, so this
        // loop is the wait for loading.
        while (async.progress < 0.9f) {
            // The angle keeps growing by `loadingSpeed` each frame, which spins the indicator at a
            // per-frame rate.
            tempLoadingSpeed += loadingSpeed;
            loading.rotation = Quaternion.Euler(0, 0, tempLoadingSpeed);
            yield return null;
        }

        startButton.SetActive(true);
    }

    IEnumerator LoadEndless() {
        async = SceneManager.LoadSceneAsync(3);
        async.allowSceneActivation = false;

        while (async.progress < 0.9f) {
            tempLoadingSpeed += loadingSpeed;
            loading.rotation = Quaternion.Euler(0, 0, tempLoadingSpeed);
            yield return null; 
        }
        texts[0].SetActive(false);

        StartCoroutine("Ready");
    }

    IEnumerator Ready() {
        bool start = false;
        tapToStart.SetActive(true);
        while (!start) {
            if (Input.GetMouseButtonDown(0)) {
                start = true;
            }
            yield return null;
        }
        // The menu camera is removed just before activation, so it is gone when the loaded scene
        // starts.
        Destroy(mainCameraMenu);
        async.allowSceneActivation = true;

    }

    public void StartLevel() {
        Destroy(mainCameraMenu);
        async.allowSceneActivation = true;
    }
}
