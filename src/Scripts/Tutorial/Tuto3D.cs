/*
 * Fades a tutorial panel's child images in while the player is inside the trigger and out when the
 * player leaves. Fading in happens only once every Tuto3D listed in conditions has itself been
 * activated. Start records each image's authored alpha and sets every image to zero. Both fade
 * coroutines then scale those alphas by a shared 0–100 percentage, so a reversed fade resumes from
 * wherever the other one stopped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Tuto3D : MonoBehaviour
{
    [SerializeField] GameObject tutoScreen;

    public Tuto3D[] conditions;

    public Image[] images;
    /// <summary>
    /// Authored alpha of each image, in the same order as images; the fades multiply it by the
    /// percentage.
    /// </summary>
    private float[] imgAlphas;


    public bool hasBeenActivated = false;
    /// <summary>
    /// Percentage from 0 to 100 of each image's authored alpha, carried over between fade-ins and
    /// fade-outs.
    /// </summary>
    int currentAlpha; // alpha of images

    private Coroutine m_FadeIn;
    private Coroutine m_FadeOut;

    // Start is called before the first frame update
    void Start()
    {
        // Overwrites whatever was assigned to images with the panel's child Images.
        images = tutoScreen.GetComponentsInChildren<Image>();

        imgAlphas = new float[images.Length];
        for (int i = 0; i < images.Length; ++i)
            imgAlphas[i] = images[i].color.a;

        foreach (Image img in images)
            img.color = new Color(img.color.r, img.color.g, img.color.b, 0); // alpha
    }

    // Update is called once per frame
    void Update()
    {
    }

    /* Tuto 1 */
    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player")
        {
            if(AreConditionsVerified())
            {
                hasBeenActivated = true;

                // Stops a running fade-out first, so only one coroutine writes the alpha.
                if (m_FadeOut != null)
                    StopCoroutine(m_FadeOut);

                m_FadeIn = StartCoroutine(FadeIn());
            }
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.tag == "Player")
        {
            if(hasBeenActivated)
            {
                // Stops a running fade-in, so the fade-out starts from its current percentage.
                if (m_FadeIn != null)
                    StopCoroutine(m_FadeIn);

                m_FadeOut = StartCoroutine(FadeOut());
            }
            
        }
    }

    IEnumerator FadeOut()
    {
        // Steps one percent per 0.01 s wait; for example, an image authored at alpha 0.8 shows 0.4
        // at 50%.
        for(int i = currentAlpha; i >= 0; --i)
        {
            for (int j = 0; j < images.Length; ++j)
            {
                currentAlpha = i;
                images[j].color = new Color(images[j].color.r, images[j].color.g, images[j].color.b, (currentAlpha * imgAlphas[j]) / 100); // alpha
            }
            yield return new WaitForSeconds(0.01f);
        }
    }


    IEnumerator FadeIn()
    {
        for (int i = currentAlpha; i <= 100; ++i)
        {
            for (int j = 0; j < images.Length; ++j)
            {
                currentAlpha = i;
                images[j].color = new Color(images[j].color.r, images[j].color.g, images[j].color.b, (currentAlpha * imgAlphas[j]) / 100); // alpha
            }
            yield return new WaitForSeconds(0.01f);
        }
    }

    private bool AreConditionsVerified()
    {
        // An empty conditions array means there are no prerequisites.
        if (conditions.Length == 0)
            return true;
        else
        {
            for (int i = 0; i < conditions.Length; ++i)
            {
                if (!conditions[i].hasBeenActivated)
                    return false;
            }
            return true;
        }
    }
}
