/*
 * Runs alpha fades on UI Images as coroutines owned by the singleton instance and exposes a shared
 * flag that is true while a fade runs. PlayAfterFadeIn chains a fade-in on the toolbox screen
 * image with a scene load, polling that flag to know when the fade is over.
 */
using System.Collections;
using Interlude.Singleton;
using UnityEngine;
using UnityEngine.UI;

public sealed class TheScreenEffect : Singleton<TheScreenEffect>
{
    private TheScreenEffect() : base(CtorArg) { }


    /// <summary>
    /// Set by both fade coroutines; PlayAfterFadeIn polls it through IsFading.
    /// </summary>
    bool isFading;

    /* Getter */
    public static bool IsFading() => single.isFading;

    #region FadeOut
    public static void FadeOut(Image screen, float speed = 1) => single.StartCoroutine(single.FadeOutCo(screen, speed));

    private IEnumerator FadeOutCo(Image screen, float speed = 1)
    {
        /* getting the current alpha */
        Color fadeColor = screen.color;
        isFading = true;
        // The loop ends only once alpha reaches 0 or below, so the final value can step slightly
        // past zero.
        while (fadeColor.a > 0)
        {
            // Unscaled time keeps the fade moving while timeScale is 0; at speed 1 a full fade
            // takes about one second, and at 1.5 about 0.67 s.
            fadeColor.a -= Time.unscaledDeltaTime * speed;
            screen.color = fadeColor;
            yield return null;
        }
        isFading = false;
    }
    #endregion FadeOut

    #region FadeIn
    public static void FadeIn(Image screen, float speed = 1) => single.StartCoroutine(single.FadeInCo(screen, speed));

    private IEnumerator FadeInCo(Image screen, float speed = 1)
    {
        /* getting the current alpha */
        Color fadeColor = screen.color;
        isFading = true;
        while (fadeColor.a < 1)
        {
            fadeColor.a += Time.unscaledDeltaTime * speed;
            screen.color = fadeColor;
            yield return null;
        }
        isFading = false;
    }
    #endregion FadeIn

    public static IEnumerator PlayAfterFadeIn(string sceneToLoad)
    {
        FadeIn(ToolBox.screenImg, 1.5f);
        // Waits one frame at a time until the fade clears the flag, and only then loads the scene.
        while (IsFading())
            yield return null;
        TheScenes.LoadMaster(sceneToLoad);
        yield return null;
    }
}
