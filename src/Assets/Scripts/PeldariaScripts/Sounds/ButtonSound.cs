/*
 * Plays UI sounds for the Button on this object through the UI mixer group via TheSounds. The pass
 * clip plays when the pointer enters the button and the click clip plays on each click; the
 * listener is added in Start, after Awake has fetched the Button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonSound : MonoBehaviour, IPointerEnterHandler
{
    public AudioClip pass;
    public AudioClip click;
    Button m_button;
    private void Awake()
    {
        m_button = GetComponent<Button>();
    }

    void Start()
    {
        m_button.onClick.AddListener(() => { TheSounds.PlayClip(click, "UI"); });
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        TheSounds.PlayClip(pass, "UI");
    }
}
