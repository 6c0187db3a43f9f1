// Menu: the main menu, options, level select and credits panels, music, button sounds and the screen fade.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        public static void Menu()
        {
            // Menu takes master on start, as Intro and each level do.
            Obj("SceneConfig").Add<SceneConfig>("takeMasterOnStart", true);
            // The EventSystem is what the click and hover commands act through here.
            Obj("EventSystem").Add<EventSystem>();
            Obj("Music").Add<MusicPlayer>("m_music", Clip("MenuMusic", 120f));
            GameObject home = Obj("Home", null, 0, 0, 5);
            home.Add<Animator>();
            // Dance is given a start of 5 and a duration of 2, and Taunt a start of 10 and a
            // duration of 1.
            home.Add<Player.HomeController>("List_Anim", new List<Player.AnimData>
            {
                Set(Set(Set(new Player.AnimData(), "name", Player.NameAnim.Dance), "timesStart", 5f), "duration", 2f),
                Set(Set(Set(new Player.AnimData(), "name", Player.NameAnim.Taunt), "timesStart", 10f), "duration", 1f),
            });
            HomePlayerController dolly = Obj("HomeDolly", null, 0, 2, -5).Add<Cinemachine.CinemachineDollyCart>().gameObject.Add<HomePlayerController>();
            var onStart = new UnityEngine.Events.UnityEvent();
            // Both listeners run in the order added, setting the dolly speed to 0.5 and then the
            // look-at target to Home.
            onStart.AddListener(() => dolly.SetSpeedDolly(0.5f));
            onStart.AddListener(() => dolly.SetLookAt(home.transform));
            Obj("CameraEvent").Add<CameraEvent>("m_camEvent", onStart);
            // The level button template lives under an inactive holder and carries a
            // RectTransform, Image, Button and a Text child.
            GameObject prefabs = Obj("Prefabs", active: false);
            GameObject levelButton = Obj("LevelButton", prefabs);
            levelButton.Add<RectTransform>();
            levelButton.Add<Image>();
            levelButton.Add<Button>();
            Tmp(levelButton, "Text");

            GameObject canvas = Obj("Canvas");
            canvas.Add<GlobalButtonSounds>("m_pass", Clip("ButtonPass"), "m_click", Clip("ButtonClick"));
            GameObject menuPanel = Obj("Menu", canvas);
            GameObject options = Obj("Options", canvas, active: false);
            GameObject levels = Obj("Levels", canvas, active: false);
            GameObject credits = Obj("Credits", canvas, active: false);
            // The fade delay here is 0.5, against 0.2 in InGame.
            ScreenImage(canvas).Add<FadeScreen>("color", Color.black).gameObject.Add<FadeOutOnStart>("speed", 1f, "delay", 0.5f);

            // UIMenu is given "Opening" as its scene to launch.
            UIMenu menu = menuPanel.Add<UIMenu>("m_optionPanel", options, "m_levelPanel", levels, "m_creditsPanel", credits, "m_sceneToLauch", "Opening");
            // The Play button becomes the menu's first selected object.
            Set(menu, "m_firstSelected", Button(menuPanel, "Play", menu.Play).gameObject);
            Button(menuPanel, "Options", menu.Options);
            Button(menuPanel, "Levels", menu.Level);
            Button(menuPanel, "Credits", menu.Credits);
            Button(menuPanel, "Quit", menu.Quit);

            OptionsPanel(options, menuPanel);

            // Buttons start at (-200, 100) with a step of (200, -150). Level2 alone uses a manual
            // position of (0, -300).
            levels.Add<UILevel>("m_previousPanel", menuPanel, "m_parentPanel", Obj("Grid", levels), "m_levelButtonPrefab", levelButton,
                "m_firstPosition", new Vector3(-200, 100, 0), "m_decalVector", new Vector3(200, -150, 0),
                "m_levelButtonList", LevelButtons(("Level1", false, Vector2.zero), ("Level2", true, new Vector2(0, -300))));

            credits.Add<UICredits>("m_menuPanel", menuPanel);
            Tmp(credits, "Text", "Interlude");
        }

        /// <summary>UILevel's list of LevelButton (a struct internal to the scripts).</summary>
        static object LevelButtons(params (string name, bool manual, Vector2 pos)[] entries)
        {
            System.Type type = typeof(UILevel).Assembly.GetType("LevelButton");
            // The list is created as a List of the reflected type, so it matches UILevel's field
            // type exactly.
            var list = (System.Collections.IList)System.Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
            foreach (var e in entries)
            {
                object button = System.Activator.CreateInstance(type);
                // Fields are set on the boxed instance before list.Add, which stores a copy of the
                // value. For Level1 the sprites are named "Level1" and "Level1Highlighted".
                foreach (var (field, value) in new (string, object)[] { ("m_name", e.name), ("m_sourceImage", new Sprite(e.name)),
                    ("m_highlighted", new Sprite(e.name + "Highlighted")), ("m_useManualPos", e.manual), ("m_pos", e.pos) })
                    type.GetField(field).SetValue(button, value);
                list.Add(button);
            }
            return list;
        }

        /// <summary>
        /// These two sprites are shared by every choice, slider and control button built below.
        /// </summary>
        static readonly Sprite s_selected = new Sprite("Selected"), s_unselected = new Sprite("Unselected");

        /// <summary>The options panel (Menu and InGame's pause): selector and the four sub-panels, wired to UIOptions.</summary>
        public static UIOptions OptionsPanel(GameObject options, GameObject back)
        {
            // The options panel returns to the given back panel: the main menu here, the pause
            // panel in InGame.
            UIOptions ui = options.Add<UIOptions>("m_menuPanel", back);
            GameObject selector = Obj("Selector", options);
            // The selector's four entries, in order, are Graphic, Audio, Control and Gameplay.
            Set(ui, "m_selectorPanel", selector.Add<SelectorPanel>(
                "m_previous", Tmp(selector, "Previous"), "m_current", Tmp(selector, "Current"), "m_next", Tmp(selector, "Next"),
                "m_nextButton", Button(selector, "NextButton", ui.NextSubPanel), "m_previousButton", Button(selector, "PreviousButton", ui.PreviousSubPanel),
                "m_data", new List<string> { "Graphic", "Audio", "Control", "Gameplay" }));

            GameObject graphic = Obj("Graphic", options);
            Set(ui, "m_graphicSubPanel", graphic.Add<GraphicSubPanel>("m_selectorButtonList", new List<CustomButton>
            {
                Choice(graphic, "ScreenMode", ui.NextScreenMode, ui.PreviousScreenMode),
                Choice(graphic, "Quality", ui.NextQualityLevel, ui.PreviousQualityLevel),
            }));

            // Graphic is the only sub-panel left active, matching the first selector entry.
            GameObject audio = Obj("Audio", options, active: false);
            var sliders = new List<CustomSlider>();
            // Each iteration captures its own name, so every slider reports its own audio name.
            // The slider value v is ignored.
            foreach (string name in AudioNames) sliders.Add(Slider(audio, name, v => ui.VolumeChange(name)));
            Set(ui, "m_audioSubPanel", audio.Add<AudioSubPanel>("m_selectorSliderList", sliders));

            GameObject control = Obj("Control", options, active: false);
            ControlSubPanel controls = control.Add<ControlSubPanel>("m_controllerPanel", Obj("Controller", control), "m_keyboardPanel", Obj("Keyboard", control, active: false),
                "m_unselectedSprite", s_unselected, "m_selectedSprite", s_selected);
            // controls is assigned before either button can be clicked, so the lambdas reach the
            // built ControlSubPanel.
            Set(controls, "m_controllerButton", Button(control, "ControllerButton", () => controls.SwitchPanel(true)).GetComponent<Image>());
            Set(controls, "m_keyboardButton", Button(control, "KeyboardButton", () => controls.SwitchPanel(false)).GetComponent<Image>());
            // The control sub-panel is stored as its GameObject, while the other sub-panels are
            // stored as components.
            Set(ui, "m_controlSubPanel", control);

            GameObject gameplay = Obj("Gameplay", options, active: false);
            Set(ui, "m_gameplaySubPanel", gameplay.Add<GameplaySubPanel>("m_selectorSliderList", new List<CustomSlider>
            {
                Slider(gameplay, "Mouse", v => ui.SensitivityChange("Mouse")),
                Slider(gameplay, "Joystick", v => ui.SensitivityChange("Joystick")),
            }));
            return ui;
        }

        static CustomButton Choice(GameObject parent, string name, UnityEngine.Events.UnityAction next, UnityEngine.Events.UnityAction previous)
        {
            GameObject go = Obj(name, parent);
            // The title text shows the choice's own name, and a separate Current text holds its
            // value.
            return go.Add<CustomButton>("m_titleText", Tmp(go, "Title", name), "m_currentText", Tmp(go, "Current"),
                "m_nextButton", Button(go, "Next", next), "m_previousButton", Button(go, "Previous", previous),
                "m_image", go.Add<Image>(), "m_unselectSprite", s_unselected, "m_selectSprite", s_selected);
        }

        static CustomSlider Slider(GameObject parent, string name, UnityEngine.Events.UnityAction<float> changed)
        {
            GameObject go = Obj(name, parent);
            Slider slider = Obj("Slider", go).Add<Slider>();
            // The listener goes on the inner Slider child, while CustomSlider sits on the outer
            // object.
            slider.onValueChanged.AddListener(changed);
            return go.Add<CustomSlider>("m_titleText", Tmp(go, "Title", name), "m_currentPercent", Tmp(go, "Percent"), "m_slider", slider,
                "m_image", go.Add<Image>(), "m_unselectSprite", s_unselected, "m_selectSprite", s_selected);
        }
    }
}
