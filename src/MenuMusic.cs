/*
 * Keeps one menu music object alive across scene loads. It disables its audio when the saved music
 * setting is non-zero, and enableOrDisable reapplies that setting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuMusic : MonoBehaviour {

    public static GameObject instance = null;

    void Awake() {
        if (SaveManager.GetMusicMute() != 0) {
            gameObject.GetComponent<AudioSource>().enabled = false;
        }

        // A second copy arriving with a later scene destroys itself, so the first copy keeps
        // playing without restarting.
        if (instance != null && instance != this) {
            Destroy(gameObject);
            return;
        }


        instance = gameObject;

        DontDestroyOnLoad(gameObject);
    }

    public void destroy() {
        Destroy(gameObject);
    }

    public void enableOrDisable() {
        if (SaveManager.GetMusicMute() != 0) {
            gameObject.GetComponent<AudioSource>().enabled = false;
        }
        else {
            gameObject.GetComponent<AudioSource>().enabled = true;
        }
    }
}
