// Stand-in for Unity's engine (UnityEngine, UnityEngine.Audio): renderers with materials whose
// texture offsets are kept by property name, audio sources and clips, and an audio mixer's named
// values. Nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

        public Material(string name)
        {
            this.name = name;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 offset;
            return _offsets.TryGetValue(propertyName, out offset) ? offset : Vector2.zero;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            _offsets[propertyName] = offset;
        }
    }

    public class MeshRenderer : Component
    {
        [SerializeField]
        private Material[] _sharedMaterials = new Material[0];
        private Material[] _materials;

        public Material[] sharedMaterials { get { return _sharedMaterials; } set { _sharedMaterials = value; _materials = null; } }

        /// <summary>
        /// As in Unity, the first read gives this renderer its own copies of the shared materials.
        /// </summary>
        public Material[] materials
        {
            get
            {
                if (_materials == null)
                    _materials = _sharedMaterials.Select(m => new Material(m.name + " (Instance)")).ToArray();
                return _materials;
            }
        }

        public Material material { get { return materials[0]; } }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip { get; set; }

        public void Play()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        public bool GetFloat(string name, out float value)
        {
            return _values.TryGetValue(name, out value);
        }

        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }
    }
}
