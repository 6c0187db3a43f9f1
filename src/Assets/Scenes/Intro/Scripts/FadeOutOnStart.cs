/*
 * Forces the shared screen image fully opaque at start, then after delay seconds of real time,
 * unaffected by the time scale, starts a fade out at speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeOutOnStart : MonoBehaviour
{
    public float speed = 1f;
    public float delay = 0.5f;

    void Start()
    {        
        var color = ToolBox.screenImg.color;
        color.a = 1f;
        ToolBox.screenImg.color = color;
        
        StartCoroutine(WaitAndStart());
    }

    IEnumerator WaitAndStart()
    {
        yield return new WaitForSecondsRealtime(delay);
        TheScreenEffect.FadeOut( ToolBox.screenImg, speed );
    }
}
