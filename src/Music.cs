/*
 * Mutes its AudioSource on wake when the saved music setting says muted.
 */
using UnityEngine;

public class Music : MonoBehaviour {
    AudioSource myAudio;

    void Awake() {

        myAudio = GetComponent<AudioSource>();
        myAudio.mute = SaveManager.IsMusicMute();
    }

}
