// Stand-in for Unity's engine (UnityEngine.UI, UnityEngine.Events): graphics with colour and a
// renderer alpha that CrossFadeAlpha moves over time, images, texts, buttons, dropdowns and events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// The rect and pivot arguments are ignored here; the sprite only takes the texture's name.
        /// In Unity the sprite keeps the given rect and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture.name };
        }
    }

    /// <summary>
    /// Here this is a plain class owned by the Graphic. In Unity CanvasRenderer is a Component on
    /// the same GameObject.
    /// </summary>
    public class CanvasRenderer
    {
        private float _alpha = 1f;

        public float GetAlpha() { return _alpha; }
        public void SetAlpha(float alpha) { _alpha = alpha; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private UnityAction _calls;

        public void AddListener(UnityAction call) { _calls += call; }

        public void Invoke()
        {
            if (_calls != null)
                _calls();
        }
    }

    public class UnityEvent<T0>
    {
        private UnityAction<T0> _calls;

        public void AddListener(UnityAction<T0> call) { _calls += call; }

        public void Invoke(T0 arg0)
        {
            if (_calls != null)
                _calls(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField]
        private Color _color = Color.white;
        [SerializeField]
        private bool _raycastTarget = true;

        private readonly CanvasRenderer _canvasRenderer = new CanvasRenderer();
        private float _fadeFrom, _fadeTo, _fadeTime, _fadeElapsed;
        private bool _fadeUnscaled;

        public Color color { get { return _color; } set { _color = value; } }
        public bool raycastTarget { get { return _raycastTarget; } set { _raycastTarget = value; } }
        public CanvasRenderer canvasRenderer { get { return _canvasRenderer; } }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            _fadeFrom = _canvasRenderer.GetAlpha();
            _fadeTo = alpha;
            _fadeTime = duration;
            _fadeElapsed = 0f;
            _fadeUnscaled = ignoreTimeScale;
            if (duration <= 0f)
                _canvasRenderer.SetAlpha(alpha);
        }

        private void Update()
        {
            if (_fadeElapsed >= _fadeTime)
                return;
            _fadeElapsed += _fadeUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            _canvasRenderer.SetAlpha(Mathf.Lerp(_fadeFrom, _fadeTo, _fadeElapsed / _fadeTime));
        }
    }

    public class Image : Graphic
    {
        [SerializeField]
        private Sprite _sprite;
        [SerializeField]
        private float _fillAmount = 1f;

        public Sprite sprite { get { return _sprite; } set { _sprite = value; } }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Text : Graphic
    {
        [SerializeField]
        private string _text = string.Empty;
        [SerializeField]
        private int _fontSize = 14;

        public string text { get { return _text; } set { _text = value ?? string.Empty; } }
        public int fontSize { get { return _fontSize; } set { _fontSize = value; } }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private bool _interactable = true;
        private readonly ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public bool interactable { get { return _interactable; } set { _interactable = value; } }
        /// <summary>
        /// Nothing in this stub invokes onClick or reads interactable. Unity's Button invokes
        /// onClick on a pointer click or submit, and only while it is active and interactable.
        /// </summary>
        public ButtonClickedEvent onClick { get { return _onClick; } }
    }

    public class Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public OptionData(string text, Sprite image)
            {
                this.text = text;
                this.image = image;
            }

            public string text { get; set; }
            public Sprite image { get; set; }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        private int _value;
        private readonly List<OptionData> _options = new List<OptionData>();
        private readonly DropdownEvent _onValueChanged = new DropdownEvent();

        public List<OptionData> options { get { return _options; } }
        public DropdownEvent onValueChanged { get { return _onValueChanged; } }

        /// <summary>
        /// A new value, kept within the options, raises onValueChanged.
        /// </summary>
        public int value
        {
            get { return _value; }
            set
            {
                int clamped = Math.Max(0, Math.Min(value, _options.Count - 1));
                if (clamped == _value)
                    return;
                _value = clamped;
                _onValueChanged.Invoke(_value);
            }
        }
    }
}
