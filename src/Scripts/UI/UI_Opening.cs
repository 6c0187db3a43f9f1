/*
 * Plays an opening story by typing three fixed pages into the child Text named "Text", one
 * character per 0.01 s wait, then showing the "Input" prompt and waiting for a key. A key press
 * during typing completes the current page at once. After the third page, it fades in and loads
 * sceneToLaunch. Update rewrites the any-key flag every frame, and FillText reads and clears it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UI_Opening : MonoBehaviour
{
    public string sceneToLaunch;
    private Text m_text;
    private Text m_input;

    private bool anyK;
    private string opening0 = "Nobody saw how life began, where or when the first breath witnessed life. The elder wise men told there was a time when human beings were fully alive, their body were fully linked to their soul and their life was about discovering themselves by meeting the other ones. Gods were at the heart of  human culture and their celebrations were defining the pace of  human beings' life. ";
    private string opening1 = "Now that new powerful energy is everywhere. People see through it, children grow with it, humanity belong to it. Once they found that energy, they lost their soul and turn away from Gods.";
    private string opening2 = "Gods are fainting, and you, Inari, the last Kami able to stop that disaster, has to incarn yourself as a human-being, climb the tower and destroy the core of the harmful enregy !";

    void Awake()
    {
        // Restores normal time so that the WaitForSeconds typing delays advance.
        Time.timeScale = 1f;
        foreach (Text text in GetComponentsInChildren<Text>())
        {
            // Children are matched by GameObject name, so they must be named exactly "Text" and
            // "Input".
            if (text.name == "Text")
                m_text = text;
            else if (text.name == "Input")
                m_input = text;
        }
        anyK = false;
        m_text.text = string.Empty;
        m_input.enabled = false;

        StartCoroutine(FillText(0));
    }

    IEnumerator FillText(int _page)
    {
        /* Widget Text */
        int index = 0;
        m_text.text = string.Empty;
        m_input.enabled = false;

        string opening;
        switch (_page)
        {
            case (0):
                opening = opening0;
                break;
            case (1):
                opening = opening1;
                break;
            case (2):
                opening = opening2;
                break;
            default:
                opening = opening0;
                break;
        }
        // The loop ends early when a key goes down, leaving a partial page on screen.
        while (!anyK)
        {
            m_text.text += opening[index];
            yield return new WaitForSeconds(0.01f);
            if (++index >= opening.Length)
                break;
        }

        // A partial page is replaced by the full text, and the flag is cleared so the same key
        // press does not also skip the prompt.
        if(m_text.text.Length != opening.Length)
        {
            anyK = false;
            m_text.text = opening;
        }

        // Widget Input "Press any key ..."
        m_input.enabled = true;

        yield return new WaitUntil(() => anyK);
        anyK = false;
        // Pages 0 and 1 chain to the next page in a new coroutine; page 2 ends the sequence with
        // the fade and scene load.
        if(_page < 2)
        {
            StartCoroutine(FillText(_page+1));
        }
        else
            StartCoroutine(TheScreenEffect.PlayAfterFadeIn(sceneToLaunch));
    }

    void Update()
    {
        // Overwritten every frame, so it is true only on frames where a key went down.
        anyK = Input.anyKeyDown;
    }
}
