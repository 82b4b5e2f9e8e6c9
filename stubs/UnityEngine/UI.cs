// Stand-in for the Unity engine, not Unity itself: UI texts, images, buttons, toggles and input
// fields, events, pointer handlers, and silent audio, animator and particle state.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// A blank placeholder picture with a name.
    /// </summary>
    public class Sprite : Object
    {
    }

    /// <summary>
    /// A silent placeholder clip; only its length counts.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        private bool _playing;
        private float _startTime;

        /// <summary>
        /// True from Play until Stop or until the clip's length has passed in unscaled time.
        /// </summary>
        public bool isPlaying => _playing && clip != null && Time.unscaledTime - _startTime < clip.length;

        public void Play()
        {
            _playing = true;
            _startTime = Time.unscaledTime;
        }

        public void Stop()
        {
            _playing = false;
        }
    }

    public class Animator : Behaviour
    {
        private HashSet<string> _triggers;

        public void SetTrigger(string name)
        {
            (_triggers ??= new HashSet<string>()).Add(name);
        }

        public void ResetTrigger(string name)
        {
            _triggers?.Remove(name);
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        public bool IsInteractable()
        {
            return interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // Unity's Button also ignores the click when the button is not active or the pointer
            // button is not the left one; this stub checks only interactable.
            if (interactable)
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        /// <summary>
        /// A plain field here, so setting isOn from code raises no onValueChanged; Unity's isOn
        /// property raises it when the value changes.
        /// </summary>
        public bool isOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable)
            {
                isOn = !isOn;
                onValueChanged.Invoke(isOn);
            }
        }
    }

    public class InputField : Selectable
    {
        public Text textComponent;

        /// <summary>
        /// Unity's InputField keeps its own text; here the text lives only in textComponent, so a
        /// missing textComponent throws on get or set.
        /// </summary>
        public string text
        {
            get => textComponent.text;
            set => textComponent.text = value;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private UnityAction _calls;

        public void AddListener(UnityAction call)
        {
            _calls += call;
        }

        public void Invoke()
        {
            _calls?.Invoke();
        }
    }

    public class UnityEvent<T0>
    {
        private UnityAction<T0> _calls;

        public void AddListener(UnityAction<T0> call)
        {
            _calls += call;
        }

        public void Invoke(T0 arg0)
        {
            _calls?.Invoke(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }
}
