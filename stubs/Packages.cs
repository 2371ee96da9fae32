// Stand-in for the Unity packages that src/ names (UnityEngine.Events, .UI, .Audio, .EventSystems,
// .Rendering.Universal, TMPro, Cinemachine): called members only, keeping the values the scripts set.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        public class SliderEvent : Events.UnityEvent<float> { }
        public float minValue = 0, maxValue = 1;
        public SliderEvent onValueChanged = new SliderEvent();
        float value_;

        /// <summary>Clamped to the range; raises onValueChanged only on a change.</summary>
        public float value
        {
            get => value_;
            set
            {
                float old = value_;
                SetValueWithoutNotify(value);
                if (value_ != old) onValueChanged.Invoke(value_);
            }
        }

        public void SetValueWithoutNotify(float input) => value_ = Mathf.Clamp(input, minValue, maxValue);
    }

    public class InputField : MonoBehaviour
    {
        public class SubmitEvent : Events.UnityEvent<string> { }
        /// <summary>The host raises it when editing ends.</summary>
        public SubmitEvent onEndEdit = new SubmitEvent();
        /// <summary>
        /// This is a plain field, so assigning it raises nothing, unlike Unity's InputField, whose
        /// text setter raises onValueChanged.
        /// </summary>
        public string text = "";
        public void SetTextWithoutNotify(string input) => text = input;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        /// <summary>
        /// This stub stores any name and returns true. In Unity, SetFloat and GetFloat return false
        /// for a name that is not an exposed parameter. GetFloat here fails only for a name that
        /// was never set.
        /// </summary>
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour { }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float intensity = 1, pointLightOuterRadius = 1;
    }
}

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
    }
}

namespace Cinemachine
{
    public class CinemachineComponentBase : MonoBehaviour { }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        /// <summary>The pipeline stage of that type, kept on the camera's own object.</summary>
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponent<T>();
    }
}
