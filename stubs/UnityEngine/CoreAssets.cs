// Stand-in for Unity's assets and engine components (Sprite, Texture, Texture2D, RenderTexture, AudioClip, AudioSource,
// ParticleSystem, Camera, Canvas, LineRenderer) and the scripting attributes: plain C# replacement for the
// engine. Nothing is drawn or heard: each keeps the state the scripts set and read (names, sizes, an audio source's play state by time).
using System;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        internal Sprite(Rect rect)
        {
            this.rect = rect;
            name = "";
        }

        public Rect rect { get; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite(rect);
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>Keeps its size only; no pixels.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; name = ""; }

        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public static class ImageConversion
    {
        /// <summary>Takes the size from a PNG header; other data fails and gives Unity's 8x8 error texture size.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            var png = data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            tex.width = png ? data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19] : 8;
            tex.height = png ? data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23] : 8;
            return png;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; name = ""; }
        public static RenderTexture active { get; set; }
    }

    public sealed class AudioClip : Object
    {
        AudioClip() { }

        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays nothing: isPlaying follows the clock from Play() to the clip's end (or forever when looping).</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        float _start = -1f;

        public bool isPlaying => _start >= 0 && clip != null && (loop || Time.time - _start < clip.length);

        public void Play()
        {
            if (clip == null) return;
            _start = Time.time;
            if (Runtime.Verbose) Runtime.Log("[audio] play " + clip.name);
        }
        public void Stop() { _start = -1f; }
    }

    /// <summary>Emits nothing; one emission cycle (main.duration) lasts 5 s.</summary>
    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            public float duration { get; internal set; }
        }

        public MainModule main => new MainModule { duration = 5f };

        public void Play() { }
        public void Stop() { }
    }

    /// <summary>Screen and world coordinates are the same (ScreenToWorldPoint is the identity).</summary>
    public class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public void Render() { }
    }

    public class Canvas : Behaviour { }

    public class LineRenderer : Component
    {
        public bool useWorldSpace { get; set; } = true;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public int positionCount { get; set; }

        public void SetPositions(Vector3[] positions) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) => m_Type1 = requiredComponent2;
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) => m_Type2 = requiredComponent3;
    }

    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
