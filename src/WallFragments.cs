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
	private Renderer[] fragMats;
    private bool baseColorset, mainColorset;

	void Start()
	{
        fragMats = gameObject.GetComponentsInChildren<Renderer>();
        
        foreach (Renderer fragMat in fragMats)
        {
            Material[] mats = fragMat.materials;
            foreach (Material mat in mats)
            {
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
            Destroy(transform.GetChild(0).gameObject);
        }

		if (time > startFadeTime)
		{
			if (!fade)
			{
				ChangeRenderMode(fragMats);
				fade = true;
			}

            tempColor1 = Color.Lerp(startColor1, fadeColor1, timer);
            tempColor2 = Color.Lerp(startColor2, fadeColor2, timer);

            foreach (Renderer mat in fragMats)
            {
                foreach (Material temp in mat.materials)
                {
                    if (temp.name == "breakColor (Instance)")
                    {
                        temp.SetColor("_Color", tempColor1);
                    }
                    else
                    {
                        temp.SetColor("_Color", tempColor2);
                    }
                }
            }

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


    private void ChangeRenderMode(Renderer[] mats)
    {
        int count = 0;
        foreach (Renderer mat in mats)
        {
            Material[] tempMats = new Material[mat.materials.Length];
            //Change Materials to breakMat
            foreach (Material tempMat in mat.materials)
            {
                if (tempMat.name == "MainColorWall (Instance)")
                {
                    tempMats[count] = breakMatColor;
                }
                else
                {
                    tempMats[count] = breakMat;
                }
                count++;
            }

            count = 0;
            mat.materials = tempMats;
        }
    }
}
