/*
 * Makes the lights tagged MusicLight and MusicLight2 pulse with this object's audio. Each frame it
 * reads a 1024-bin spectrum with a Hamming window, then sets the first light from bins between 80
 * and 100 Hz and the second from bins between 2000 and 3000 Hz.
 */
using UnityEngine;

public class Spectrum : MonoBehaviour {

	private float[] spectrum = new float[1024];
	private float deviceSampleRate;
	private AudioSource myAudio;
	private GameObject coreLight;
	private GameObject coreLight2;
	private bool stop = false;
	private int length;

	void Awake(){
		myAudio = GetComponent<AudioSource>();
		coreLight = GameObject.FindGameObjectWithTag("MusicLight");
		coreLight2 = GameObject.FindGameObjectWithTag("MusicLight2");
		deviceSampleRate = AudioSettings.outputSampleRate;
		// The last index, so the loop skips both bin 0 and the final bin.
		length = spectrum.Length-1;
	}

	void Update () {
		if ( myAudio != null && !stop ) {
			stop = true;
			CorePuls();
		}
	}
	void CorePuls(){
		myAudio.GetSpectrumData(spectrum, 0, FFTWindow.Hamming);
		for (int i = 1; i<length; i++){
			// At 48000 Hz each bin is about 23.4 Hz wide, so only bin 4 (93.75 Hz) falls in the
			// low band and bins 86 to 127 fall in the high band. Each matching bin overwrites the
			// intensity, so the band's highest bin decides it.
			float freq = ((i * deviceSampleRate / 2 / spectrum.Length));
			if(freq>80 && freq< 100){
				
				// Example: 0.05 becomes 5. Values above 8 become 7 and values below 2 become 2, so
				// the intensity stays between 2 and 8.
				float data = spectrum[i]*100;
				if(data>8) data = 7;
				if(data<2) data = 2;
				coreLight.GetComponent<Light>().intensity = (data);
			}
			if(freq>2000 && freq< 3000){
				float data = spectrum[i]*100;
				if(data>8) data = 7;
				if(data<2) data = 2;
				coreLight2.GetComponent<Light>().intensity = (data);
			}
		}
		stop = false;
	}
}
