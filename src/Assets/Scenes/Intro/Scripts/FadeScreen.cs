/*
 * Publishes this object's Image as ToolBox.screenImg in Awake and applies the configured color.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeScreen : MonoBehaviour
{
    public Color color;

	void Awake()
	{
		ToolBox.screenImg = GetComponent<Image>();        
        ToolBox.screenImg.color = color;
	}
}
