/*
 * Start gives every Button under this object, inactive ones included, a ButtonSound carrying this
 * component's pass and click clips.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlobalButtonSounds : MonoBehaviour
{
    [SerializeField]
    private AudioClip m_pass = null;

    [SerializeField]
    private AudioClip m_click = null;
    
	void Start()
    {
        var buttonArray = GetComponentsInChildren<Button>(true);
        
        foreach (var button in buttonArray)
        {
            ButtonSound sfx = button.gameObject.AddComponent<ButtonSound>();            
            sfx.pass = m_pass;
            sfx.click = m_click;
        }
	}
}
