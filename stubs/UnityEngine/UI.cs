// Stand-in for Unity's UI, events, scene manager, XR, audio mixer and event-system namespaces, with only the members
// the game and the host call. Nothing is drawn: the host clicks buttons, sets sliders and reads texts.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> _calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => _calls.Add(call);
        public void Invoke()
        {
            foreach (UnityAction call in _calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => _calls.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in _calls.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        [SerializeField] private string m_Text = "";
        public string text { get => m_Text; set => m_Text = value; }
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : MonoBehaviour
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] private float m_MinValue, m_MaxValue = 1f, m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public float value { get => m_Value; set => Set(value); }
        public void SetValueWithoutNotify(float input) => m_Value = Mathf.Clamp(input, m_MinValue, m_MaxValue);

        private void Set(float input)
        {
            float clamped = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (clamped == m_Value) return;
            m_Value = clamped;
            onValueChanged.Invoke(clamped);
        }
    }

    public class Dropdown : MonoBehaviour
    {
        [SerializeField] private List<string> m_Options = new List<string>();
        /// <summary>
        /// Plain field in this stub: setting it neither clamps nor raises onValueChanged, unlike
        /// Unity's Dropdown.
        /// </summary>
        public int value;
        /// <summary>Host: the option texts, as the opened list shows them.</summary>
        public List<string> options => m_Options;
        public void ClearOptions() => m_Options.Clear();
        public void AddOptions(List<string> options) => m_Options.AddRange(options);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Destroys every object of the scene and builds the one registered under the name, at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.Load(sceneName.StartsWith("Scenes/") ? sceneName.Substring(7) : sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
        /// <summary>Host: the code that builds a scene, as Unity's scene file would.</summary>
        public static void Register(string sceneName, Action build) => Engine.Scenes[sceneName] = build;
    }
}

namespace UnityEngine.XR
{
    // No headset here.
    public static class XRDevice
    {
        /// <summary>
        /// Always false in this stub, unlike Unity, which reports a connected headset.
        /// </summary>
        public static bool isPresent => false;
    }

    public static class XRSettings
    {
        public static bool enabled;
        /// <summary>
        /// Empty in this stub; Unity loads the first listed device it can.
        /// </summary>
        public static void LoadDeviceByName(string[] prioritizedDeviceNameList) { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
}
