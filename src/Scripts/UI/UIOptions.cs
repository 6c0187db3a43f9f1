/*
 * Options screen that cycles four sub-panels (graphics, audio, controls, gameplay) in a ring and
 * edits the settings held in TheData.OptionSetting. Graphics handlers step the stored value,
 * relabel the matching button with the enum name and apply the change at once. Volume and
 * sensitivity handlers read a slider, store the converted value and refresh the slider text. Start
 * fills the sub-panels from the stored settings, applies them all and then deactivates the object.
 * Cancel returns to the menu panel, and the previous/next option inputs page through the selector
 * panel.
 */
using Interlude;
using UnityEngine;

public class UIOptions : MonoBehaviour
{
    [Header("Reference")]
    [SerializeField] GameObject m_menuPanel;
    [SerializeField] SelectorPanel m_selectorPanel;

    /// <summary>
    /// The sub-panel currently shown; its integer value is passed to the selector panel as the tab
    /// index.
    /// </summary>
    [SerializeField] SubPanel m_currentSubPanel = SubPanel.GraphicSubPanel;
    [SerializeField] GraphicSubPanel m_graphicSubPanel;
    [SerializeField] AudioSubPanel m_audioSubPanel;
    [SerializeField] GameObject m_controlSubPanel;
    [SerializeField] GameplaySubPanel m_gameplaySubPanel;

    /// <summary>
    /// The forward ring is Graphic → Audio → Control → Gameplay → Graphic; each case hides the
    /// current panel, shows the next one and records it.
    /// </summary>
    public void NextSubPanel()
    {
        switch (m_currentSubPanel)
        {
            case SubPanel.GraphicSubPanel:
                m_graphicSubPanel.gameObject.SetActive(false);
                m_audioSubPanel.gameObject.SetActive(true);
                m_currentSubPanel = SubPanel.AudioSubPanel;
                break;
            case SubPanel.AudioSubPanel:
                m_audioSubPanel.gameObject.SetActive(false);
                m_controlSubPanel.SetActive(true);
                m_currentSubPanel = SubPanel.ControlSubPanel;
                break;
            case SubPanel.ControlSubPanel:
                m_controlSubPanel.SetActive(false);
                m_gameplaySubPanel.gameObject.SetActive(true);
                m_currentSubPanel = SubPanel.GameplaySubPanel;
                break;
            case SubPanel.GameplaySubPanel:
                m_gameplaySubPanel.gameObject.SetActive(false);
                m_graphicSubPanel.gameObject.SetActive(true);
                m_currentSubPanel = SubPanel.GraphicSubPanel;
                break;
        }
        // Keeps the selector's highlighted tab in step with the panel just shown.
        m_selectorPanel.SetCurrent((int)m_currentSubPanel);
    }

    /// <summary>
    /// Walks the same ring as NextSubPanel in reverse.
    /// </summary>
    public void PreviousSubPanel()
    {
        switch (m_currentSubPanel)
        {
            case SubPanel.GraphicSubPanel:
                m_graphicSubPanel.gameObject.SetActive(false);
                m_gameplaySubPanel.gameObject.SetActive(true);
                m_currentSubPanel = SubPanel.GameplaySubPanel;
                break;
            case SubPanel.AudioSubPanel:
                m_audioSubPanel.gameObject.SetActive(false);
                m_graphicSubPanel.gameObject.SetActive(true);
                m_currentSubPanel = SubPanel.GraphicSubPanel;
                break;
            case SubPanel.ControlSubPanel:
                m_controlSubPanel.SetActive(false);
                m_audioSubPanel.gameObject.SetActive(true);
                m_currentSubPanel = SubPanel.AudioSubPanel;
                break;
            case SubPanel.GameplaySubPanel:
                m_gameplaySubPanel.gameObject.SetActive(false);
                m_controlSubPanel.gameObject.SetActive(true);
                m_currentSubPanel = SubPanel.ControlSubPanel;
                break;
        }
        m_selectorPanel.SetCurrent((int)m_currentSubPanel);
    }

    public void NextScreenMode()
    {
        TheData.OptionSetting.GraphicSetting.IncreaseScreenMode();
        // The label is read back after the step, so it shows the wrapped value.
        m_graphicSubPanel.GetGraphicButton("ScreenMode").SetCurrent(TheData.OptionSetting.GraphicSetting.GetFullScreenMode().ToString());
        // Applied at once, so each press changes the real screen mode.
        TheData.OptionSetting.GraphicSetting.Apply();
    }

    public void PreviousScreenMode()
    {
        TheData.OptionSetting.GraphicSetting.DecreaseScreenMode();
        m_graphicSubPanel.GetGraphicButton("ScreenMode").SetCurrent(TheData.OptionSetting.GraphicSetting.GetFullScreenMode().ToString());
        TheData.OptionSetting.GraphicSetting.Apply();
    }

    public void NextQualityLevel()
    {
        TheData.OptionSetting.GraphicSetting.IncreaseQualityLevel();
        m_graphicSubPanel.GetGraphicButton("Quality").SetCurrent(TheData.OptionSetting.GraphicSetting.GetQualityLevel().ToString());
        TheData.OptionSetting.GraphicSetting.Apply();
    }

    public void PreviousQualityLevel()
    {
        TheData.OptionSetting.GraphicSetting.DecreaseQualityLevel();
        m_graphicSubPanel.GetGraphicButton("Quality").SetCurrent(TheData.OptionSetting.GraphicSetting.GetQualityLevel().ToString());
        TheData.OptionSetting.GraphicSetting.Apply();
    }

    public void VolumeChange(string name)
    {
        AudioSetting audioSetting = TheData.OptionSetting.GetAudioSetting(name);
        CustomSlider audioSlider = m_audioSubPanel.GetAudioSlider(name);

        float positiveValue = audioSlider.GetValue();
        // Maps the 0–1 slider onto the range from -(80 + max volume) up to 0; for example, with a
        // max of 0, a slider at 0.5 gives -40 and a slider at 0 gives -80.
        float negativeValue = (1 - positiveValue) * -(80 + audioSetting.GetMaxVolume());
        audioSetting.SetVolume(negativeValue);

        audioSlider.SetValue(positiveValue);
        // Shows the slider as a rounded percentage; for example, 0.456 shows "46%".
        audioSlider.SetText(Mathf.RoundToInt(positiveValue * 100) + "%");

        audioSetting.Apply();
    }

    public void SensitivityChange(string name)
    {
        CustomSlider slider = m_gameplaySubPanel.GetSensitivitySlider(name);
        // Names other than "Mouse" and "Joystick" change nothing.
        if (name == "Mouse")
        {
            CameraFollowBehaviour.m_mouseSensitivity = slider.GetValue();
            // Truncates to two decimals for display; for example, 1.239 becomes 123 / 100 = 1.23.
            slider.SetText(((int)(CameraFollowBehaviour.m_mouseSensitivity * 100) / 100f).ToString());
        }
        else if (name == "Joystick")
        {
            CameraFollowBehaviour.m_joystickSensitivity = slider.GetValue();
            slider.SetText(((int)(CameraFollowBehaviour.m_joystickSensitivity * 100) / 100f).ToString());
        }
    }

    void Start()
    {
        m_graphicSubPanel.InitGraphics(TheData.OptionSetting.GraphicSetting);
        m_audioSubPanel.InitAudio(TheData.OptionSetting.AudioSettingList);
        // Applies every stored graphic and audio setting once at startup.
        TheData.OptionSetting.Apply();
        m_gameplaySubPanel.InitGameplay();

        // The panel is set up once here and then stays hidden until another panel activates it.
        gameObject.SetActive(false);
    }

    void Update()
    {
        // Paging inputs go through the selector panel's button invocation instead of calling
        // PreviousSubPanel or NextSubPanel directly.
        if (TheInput.PreviousOptionPanel())
        {
            m_selectorPanel.InvokePreviousButton();
        }

        if (TheInput.NextOptionPanel())
        {
            m_selectorPanel.InvokeNextButton();
        }

        /* Back */
        if (TheInput.CancelDown())
        {
            m_menuPanel.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
