/*
 * Animates an object that has broken apart. Start tints every piece's main material with a palette
 * colour chosen by `color`, and keeps the first base-material colour it finds. Update measures
 * time from the first frame and removes the second child after half a second. After
 * `startFadeTime` it swaps every material for the break materials once. It then lerps both colours
 * toward copies with faded alpha and destroys the whole object when the fade ends. Update depends
 * on Start having filled `fragRenderers` and the start and fade colours.
 */
using UnityEngine;

public class Fragment : MonoBehaviour {
    AudioSource myAudio;

    public Material breakMat;
    public Material breakMatColor;
    public int color;
    public float fadeSpeed;
    bool fade;
    bool destroy;

    Color startColor1;
    Color startColor2;

    Color fadeColor1;
    Color fadeColor2;

    Color tempColor1;
    Color tempColor2;

    float time;
    float timer;

    public float startFadeTime;
    public float deleteTime;

    Renderer[] fragRenderers;
    bool baseColorset;

    void Awake() {
        // The effect sound follows the saved effects-mute setting from the moment the object
        // wakes.
        myAudio = gameObject.GetComponent<AudioSource>();
        myAudio.mute = SaveManager.IsEffectMute();
    }

    void Start () {
        // Only renderers under the first child are gathered. ChangeRenderMode and the fade loop
        // both work on this same array.
        fragRenderers = gameObject.transform.GetChild(0).GetComponentsInChildren<Renderer>();

        foreach (Renderer rend in fragRenderers) {
            foreach (Material mat in rend.materials) {
                if (mat.name == "maincolourship (Instance)") {
                    mat.SetColor("_Color", ColorService.GetColor(color));
                }
                else if (!baseColorset) {
                    if (mat.name == "basecolourship (Instance)") {
                        startColor2 = mat.GetColor("_Color");
                        baseColorset = true;
                    }
                }
            }
           
        }

        startColor1 = ColorService.GetColor(color);
      
        // The fade targets keep the start RGB and take only the alpha from
        // ColorService.GetFadeColor, so the pieces fade out without changing hue.
        fadeColor1 = new Color(startColor1.r, startColor1.g, startColor1.b, ColorService.GetFadeColor().a);
        fadeColor2 = new Color(startColor2.r, startColor2.g, startColor2.b, ColorService.GetFadeColor().a);
    }

    void Update() {
        time += Time.deltaTime;

        // The `destroy` flag makes the second child go away once, on the first frame past 0.5
        // seconds.
        if (time > 0.5 && !destroy) {
            destroy = true;
            Destroy(gameObject.transform.GetChild(1).gameObject);
        }

        if (time > startFadeTime) {
            // The `fade` flag swaps materials once, on the first frame past `startFadeTime`. Every
            // later frame only recolours.
            if (!fade) {
                ChangeRenderMode(fragRenderers);

                fade = true;
            }

            // `timer` is the lerp fraction. It starts at 0 when the fade begins, and Color.Lerp
            // clamps it at 1.
            tempColor1 = Color.Lerp(startColor1, fadeColor1, timer);
            tempColor2 = Color.Lerp(startColor2, fadeColor2, timer);

            foreach (Renderer rend in fragRenderers) {
                foreach (Material mat in rend.materials) {
                    // After the swap, materials named like the break colour material get the
                    // palette fade. Every other material gets the base-colour fade.
                    if (mat.name == "breakColor (Instance)") {
                        mat.SetColor("_Color", tempColor1);
                    }
                    else {
                        mat.SetColor("_Color", tempColor2);
                    }
                }
            }


            // Each frame adds deltaTime / fadeSpeed. With fadeSpeed 2 at 60 fps that is about
            // 0.0083 per frame, so the colour reaches its target after about 120 frames and the
            // object is then destroyed.
            if (tempColor1 != fadeColor1) {
                timer += Time.deltaTime / fadeSpeed;
            }
            else {
                Destroy(gameObject);
            }
        }
    }

    void ChangeRenderMode(Renderer[] renderers) {
        int i = 0;
        foreach(Renderer rend in renderers) {
            // The new array has the same length as the old one. `i` indexes it and is reset to 0
            // for each renderer.
            Material[] tempMats = new Material[rend.materials.Length];

            foreach (Material mat in rend.materials) {
                // The main-colour material is replaced by `breakMatColor` and all others by
                // `breakMat`. Assigning `rend.materials` replaces the whole array at once.
                if (mat.name == "maincolourship (Instance)") {
                    tempMats[i] = breakMatColor;
                }
                else {
                    tempMats[i] = breakMat;
                }
                i++;
            }

            i = 0;

            rend.materials = tempMats;
        }
    }
}
