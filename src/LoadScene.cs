/*
 * Loads the scene with the given build index, as a public method for UI events.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour {

    public void loadingScene(int id) {

        SceneManager.LoadScene(id);
    }
}
