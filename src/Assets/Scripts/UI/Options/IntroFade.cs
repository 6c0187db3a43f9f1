/*
 * Runs the intro as a small state machine driven from Update: after startDelay it fades out from
 * an opaque screen image, holds for displayTime seconds, fades in from transparent, then loads
 * "Menu" as the master scene. Each fade state waits until TheScreenEffect reports no fade in
 * progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IntroFade : MonoBehaviour
{
    public Color color;

    private float m_time;
    public float displayTime = -1f;
    public float fadeOutSpeed = 1f;
    public float fadeInSpeed = 1f;
    public float startDelay = 0.5f;

    enum State
    {
        FadeIn,
        FadeOut,
        Display,
        End
    }
    /// <summary>
    /// Starting in End keeps Update idle until the delayed coroutine enters FadeOut.
    /// </summary>
    State m_state = State.End;
    
    
    void Awake()
    {
        ToolBox.screenImg = GetComponent<Image>();
    }

	void Start()
	{
        // WaitForSeconds and the Display timer use scaled time, so a time scale left at 0 would
        // stall the intro.
        Time.timeScale = 1f;
        StartCoroutine( WaitAndStart( startDelay ) );        
	}

    IEnumerator WaitAndStart( float seconds )
    {
        yield return new WaitForSeconds( seconds );
        
        StateFadeOut();
    }

	void Update () 
	{
		switch(m_state)
        {
            case State.FadeIn  : UpdateFadeIn(); break;
            case State.FadeOut : UpdateFadeOut(); break;
            case State.Display : UpdateDisplay(); break;
            case State.End     : UpdateEnd(); break;
        }
	}

    void StateFadeOut()
    {
        m_state = State.FadeOut;

        color.a = 1f;
        ToolBox.screenImg.color = color;

        TheScreenEffect.FadeOut( ToolBox.screenImg, fadeOutSpeed );
    }

    void StateFadeIn()
    {
        m_state = State.FadeIn;
        
        color.a = 0f;
        ToolBox.screenImg.color = color;
     
        TheScreenEffect.FadeIn( ToolBox.screenImg, fadeInSpeed );
    }
    
    void StateDisplay()
    {
        m_state = State.Display;
        
        m_time = 0f;
    }

    void StateEnd()
    {
        m_state = State.End;

        TheScenes.LoadMaster( "Menu" );
    }

    void UpdateFadeOut()
    {
        if (!TheScreenEffect.IsFading()) 
        {
            StateDisplay();
        }
    }

    void UpdateFadeIn()
    {
        if (!TheScreenEffect.IsFading()) 
        {
            StateEnd();
        }
    }

    void UpdateDisplay()
    {
        m_time += Time.deltaTime;        
        // With the default displayTime of -1, any positive frame time exceeds it, so fading in
        // starts on the first Display update.
        if (m_time > displayTime)
        {
            StateFadeIn();
        }
    }

    void UpdateEnd()
    {
        
    }
}
