// Stand-in for the Unity engine's audio, sprite, text, animation and canvas components
// (UnityEngine): holders of the values the scripts set, with no sound or rendering.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool loop;
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play only sets the flag and no sound plays. Unlike Unity, isPlaying stays true after the
        /// point where a clip that does not loop would have ended.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
        public static bool pause;
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => _bools[name] = value;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public class RectTransform : Component
    {
        public Vector3 anchoredPosition3D;
    }
}
