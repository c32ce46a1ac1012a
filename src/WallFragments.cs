/*
 * Fades out and removes a spawned broken-wall object. Start records the main and dark base colors
 * from the first matching materials, with fade targets that keep those colors but take the alpha
 * of ColorService's fade color. Update removes the first child after half a second. After
 * startFadeTime it swaps every material once for the break materials, lerps their colors toward
 * the fade targets, and destroys the object when the lerp completes.
 */
using UnityEngine;

public class WallFragments : MonoBehaviour 
{
    public Material breakMat;
    public Material breakMatColor;
    public float fadeSpeed;
    private bool fade;
    private bool destroy;
    private Color startColor1;
    private Color startColor2;
    private Color fadeColor1;
    private Color fadeColor2;
    private Color tempColor1;
    private Color tempColor2;
    private float time;
    private float timer;
	public float startFadeTime;
	public float deleteTime;
	private Renderer[] fragRenderers;
    private bool baseColorset, mainColorset;

	void Start()
	{
        fragRenderers = gameObject.GetComponentsInChildren<Renderer>();
        
        foreach (Renderer rend in fragRenderers)
        {
            Material[] mats = rend.materials;
            foreach (Material mat in mats)
            {
                // Only the first match of each name is recorded; later renderers carrying the same
                // material are skipped.
                if (!mainColorset && mat.name == "MainColorWall (Instance)")
                {
                    startColor1 = mat.GetColor("_Color");
                    mainColorset = true;
                }
                else
                {
                    if (!baseColorset && mat.name == "DarkBaseColorWall (Instance)")
                    {
                        startColor2 = mat.GetColor("_Color");
                        baseColorset = true;
                    }
                }
            }
        }

		fadeColor1 = new Color (startColor1.r, startColor1.g, startColor1.b, ColorService.GetFadeColor().a);
		fadeColor2 = new Color (startColor2.r, startColor2.g, startColor2.b, ColorService.GetFadeColor().a);
	}

    void Update()
    {
        time += Time.deltaTime;
		if (time > 0.5 && !destroy)
        {
            destroy = true;
            // Runs only once because of the destroy flag.
            Destroy(transform.GetChild(0).gameObject);
        }

		if (time > startFadeTime)
		{
			if (!fade)
			{
				// The material swap happens once, on the first faded frame.
				ChangeRenderMode(fragRenderers);
				fade = true;
			}

            tempColor1 = Color.Lerp(startColor1, fadeColor1, timer);
            tempColor2 = Color.Lerp(startColor2, fadeColor2, timer);

            foreach (Renderer rend in fragRenderers)
            {
                foreach (Material mat in rend.materials)
                {
                    // Materials named breakColor get the main-color fade, and every other material
                    // gets the base-color fade.
                    if (mat.name == "breakColor (Instance)")
                    {
                        mat.SetColor("_Color", tempColor1);
                    }
                    else
                    {
                        mat.SetColor("_Color", tempColor2);
                    }
                }
            }

            // timer grows by fadeSpeed per second, so a fadeSpeed of 0.5 fades for about 2 seconds
            // before the object is destroyed.
            if (timer < 1.0f)
            {
                timer += Time.deltaTime * fadeSpeed;
            }
            else
            {
				Destroy(gameObject);
            }
		}
    }


    private void ChangeRenderMode(Renderer[] renderers)
    {
        int count = 0;
        foreach (Renderer rend in renderers)
        {
            // A new array is built and assigned, since editing the array returned by materials
            // would not change the renderer.
            Material[] tempMats = new Material[rend.materials.Length];
            //Change Materials to breakMat
            foreach (Material mat in rend.materials)
            {
                if (mat.name == "MainColorWall (Instance)")
                {
                    tempMats[count] = breakMatColor;
                }
                else
                {
                    tempMats[count] = breakMat;
                }
                count++;
            }

            // The index restarts for each renderer's array.
            count = 0;
            rend.materials = tempMats;
        }
    }
}
