// Stand-in for UnityEngine.Events, UnityEngine.UI, UnityEngine.EventSystems and TextMesh Pro: components that keep
// their values and call their listeners; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> m_listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_listeners.Add(call);
        public void Invoke() { foreach (UnityAction a in m_listeners.ToArray()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_listeners.Add(call);
        public void Invoke(T0 arg) { foreach (UnityAction<T0> a in m_listeners.ToArray()) a(arg); }
    }
}

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public override string ToString() => $"{GetType().Name} enabled={enabled} color={color}";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public void SetNativeSize() { }
        public override string ToString() => base.ToString() + $" sprite={sprite?.name}";
    }

    public class Text : Graphic
    {
        public string text = "";
        public override string ToString() => base.ToString() + $" text=\"{text}\"";
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public SpriteState spriteState;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public override string ToString() => $"Button interactable={interactable} highlighted={spriteState.highlightedSprite?.name}";
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : Events.UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float m_value;
        public float value
        {
            get { return m_value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == m_value) return;
                m_value = v;
                onValueChanged.Invoke(v);
            }
        }
        public override string ToString() => $"Slider value={m_value:0.00}";
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public class EventSystem : MonoBehaviour
    {
        static readonly List<(GameObject target, string path, Action act)> s_pointer = new List<(GameObject, string, Action)>();

        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        void Awake() { current = this; }

        /// <summary>The host's pointer: acts on the target in the next frame, after the Start of every script enabled before it,
        /// if the target is active in the hierarchy.</summary>
        public static void Point(GameObject target, string path, Action act) => s_pointer.Add((target, path, act));

        internal static void Reset()
        {
            current = null;
            s_pointer.Clear();
        }

        internal static void Process()
        {
            if (s_pointer.Count > 0) Engine.RunStarts(true);
            var pending = new List<(GameObject target, string path, Action act)>(s_pointer);
            s_pointer.Clear();
            foreach (var (target, path, act) in pending)
                if (!target || !target.activeInHierarchy) Engine.Print(path + " is not active: the pointer can't reach it");
                else Engine.Guard(current, "pointer", act);
        }

        public override string ToString() => $"EventSystem selected={(currentSelectedGameObject ? currentSelectedGameObject.name : "none")}";
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
        public override string ToString() => base.ToString() + $" text=\"{text}\"";
    }
}
