/*
 * Stores the level id to load, with 0 meaning endless, and loads the scene at build index 5, which
 * reads the id back through getLevel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameLoader {
    static int level;

  public static void LoadEndless() {

       level = 0;
       SceneManager.LoadScene(5);
  }
  public static void LoadLevel(int id) {

      level = id;
      SceneManager.LoadScene(5);
  }
    public static int getLevel() {
        return level;
    }
}
