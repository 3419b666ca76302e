// Stand-in for Unity's UI (UnityEngine.UI, the TextPic of UnityEngine.UI.Extensions) and
// UnityEngine.Events: components keep their state in serialized fields so Instantiate copies it;
// events hold persistent calls (wired as a scene would) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A call wired in the scene: a method of a target, with no argument or the event's one.</summary>
    [Serializable]
    public class PersistentCall
    {
        [SerializeField] internal Object target;
        [SerializeField] internal string method;

        internal void Invoke(object[] args)
        {
            MethodInfo m = Player.FindMethod(target.GetType(), method);
            // The argument is chosen by the method's parameter count, whereas Unity uses a
            // serialized argument mode stored with each persistent call.
            Player.Call(target, m, m.GetParameters().Length == 0 ? null : args);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_Calls = new List<PersistentCall>();
        internal List<Delegate> listeners = new List<Delegate>();

        /// <summary>Wires a call as the scene would: the public method of a target.</summary>
        public void AddPersistentListener(Object target, string method)
        {
            m_Calls.Add(new PersistentCall { target = target, method = method });
        }

        protected void Fire(params object[] args)
        {
            foreach (PersistentCall call in m_Calls.ToList())
                if (call.target != null) call.Invoke(args);
            foreach (Delegate d in listeners.ToList()) d.DynamicInvoke(args);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        /// <summary>
        /// Removes only the first equal delegate, whereas Unity's RemoveListener removes every
        /// runtime call with the same target and method.
        /// </summary>
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke() { Fire(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0) { Fire(arg0); }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        /// <summary>
        /// Empty in this stub, so no layout is rebuilt; Unity's version makes every canvas update
        /// its layout at once.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] TextAnchor m_Alignment;
        [SerializeField] bool m_BestFit;
        [SerializeField] int m_MaxSize = 40;

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
        public int resizeTextMaxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1;
        [SerializeField] bool m_PreserveAspect;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
    }

    public class Selectable : Behaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1;
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; } }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } }

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (m_Value == v) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } }

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                m_OnValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public string text { get { return m_Text; } set { m_Text = value; } }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] Text m_CaptionText;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; } }
        public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } }

        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || m_Options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void AddOptions(List<string> names)
        {
            m_Options.AddRange(names.Select(n => new OptionData(n)));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        void RefreshShownValue()
        {
            // Reads m_Options[m_Value] without clamping the index, unlike Unity, which clamps it
            // to the list first, so a value left past a shorter options list throws here.
            if (m_CaptionText != null) m_CaptionText.text = m_Options.Count > 0 ? m_Options[m_Value].text : "";
        }
    }

    public class ScrollRect : Behaviour
    {
        [SerializeField] float m_Vertical = 1;

        public float verticalNormalizedPosition { get { return m_Vertical; } set { m_Vertical = Mathf.Clamp01(value); } }
    }

    public class ContentSizeFitter : Behaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        [SerializeField] FitMode m_VerticalFit;

        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }
    }
}

namespace UnityEngine.UI.Extensions
{
    /// <summary>A Text whose &lt;a=WORD&gt; links the host can tap.</summary>
    public class TextPic : UnityEngine.UI.Text
    {
        [Serializable]
        public class HrefClickEvent : UnityEvent<string> { }

        [SerializeField] HrefClickEvent m_OnHrefClick = new HrefClickEvent();

        public HrefClickEvent onHrefClick { get { return m_OnHrefClick; } }

        /// <summary>Host side: taps the link to WORD when the text holds one.</summary>
        public bool Tap(string word)
        {
            if (!text.Contains("<a=" + word + ">")) return false;
            m_OnHrefClick.Invoke(word);
            return true;
        }
    }
}
