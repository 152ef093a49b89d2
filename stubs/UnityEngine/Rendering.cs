// Stand-in for Unity's engine (UnityEngine.dll): rendering and sound as plain data: nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Material(string name) => this.name = name;
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public int sortingOrder;
    }

    /// <summary>Keeps the values it is given; nothing animates.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public string state { get; private set; }

        public void SetBool(string name, bool value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetTrigger(string name) => values[name] = true;
        public void Play(string stateName) => state = stateName;
        public bool GetBool(string name) => values.TryGetValue(name, out var v) && v is bool b && b;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    /// <summary>A played clip is written to the log and counts as playing for its length.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float endTime;

        public bool isPlaying => clip != null && Time.unscaledTime < endTime;

        public void Play()
        {
            if (clip == null)
                return;
            endTime = Time.unscaledTime + clip.length;
            Debug.Log("Sound: " + clip.name);
        }
    }
}
