/*
 * Holds a level's bronze, silver and gold thresholds in a static array filled in Start.
 * getReachedMedal counts the thresholds the score meets.
 */
using UnityEngine;

public class MedalController : MonoBehaviour {
    public int goldScore;
    public int silverScore;
    public int bronzeScore;

    static int[] medalScores;

    void Start () {
        // The order is bronze, silver, gold. Until Start runs the array is null.
        medalScores = new int[] { bronzeScore, silverScore, goldScore };
    }

    public static int[] getMedalScores() {
        return medalScores;
    }

    public static int getReachedMedal(int score) {
        int medalId = 0;
        // With thresholds 100, 200 and 300, a score of 250 returns 2, a score of 50 returns 0, and
        // a score of 300 returns 3.
        for(int i=0;i<medalScores.Length; i++) {
            if(score >= medalScores[i]) {
                medalId = i+1;
            }
        }
        return medalId;

    }
}
