/*
 * Plays the tracks array in order on the attached AudioSource and wraps back to the first clip
 * after the last. counter always holds the index of the next track.
 */
using UnityEngine;

public class Playlist : MonoBehaviour {


	public AudioClip[] tracks;
	AudioSource source;

	int counter;

	// Use this for initialization
	void Awake () {

		source=this.gameObject.GetComponent<AudioSource>();
		counter=0;

		// Requires at least one clip in tracks.
		source.clip=tracks[counter];
		source.Play();
		counter+=1;
	
	}
	
	// Update is called once per frame
	void Update () {

		if(!source.isPlaying)
		{

			if(counter<tracks.Length)
			{
				source.clip=tracks[counter];
				source.Play();
				counter+=1;
			}
			else
			{
				counter =0;
				source.clip=tracks[counter];
				source.Play();
				counter+=1;
			}
		}
	
	}
}
