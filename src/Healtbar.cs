/*
 * Shows core health on a slider. It first fills from 0 to the starting life over about 1 /
 * fillSpeed seconds. After that it eases the slider toward the current life each frame, and
 * switches the fill to `warningColor` once life drops below 50.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Healtbar : MonoBehaviour {


    public HealthManager coreHealth;

    Slider mySlider;
    public Image fill;
    public Color warningColor;

    bool colored;
    bool start;

    float starthealth;
    public float fillSpeed;

    void Awake() {
        mySlider = GetComponent<Slider>();
    }

    private void Start() {
        starthealth = coreHealth.life;
        // The slider maximum is fixed at the life read in Start. Later changes to life do not
        // rescale it.
        mySlider.maxValue = starthealth;
        StartCoroutine("loadHealth");
    }

    void Update () {
        if (start) {
            // The factor deltaTime * 2 closes about 3% of the gap per frame at 60 fps, so damage
            // drains the slider smoothly.
            mySlider.value = Mathf.Lerp(mySlider.value, coreHealth.life, Time.deltaTime * 2f);

            if (coreHealth.life < 50 && !colored) {
                // The `colored` flag makes the warning colour apply once, and it never switches
                // back.
                colored = true;
                fill.color = warningColor;
            }
        }
	}

    IEnumerator loadHealth() {
        float time = 0;
        while (time < 1f) {
            mySlider.value = Mathf.Lerp(0f, starthealth, time);
            time += Time.deltaTime * fillSpeed;
            yield return null;
        }
        mySlider.value = starthealth;
        start = true;
    }
}
