// Stand-in for Unity's assets and engine components (Sprite, Texture, Texture2D, RenderTexture, AudioClip, AudioSource,
// ParticleSystem, Camera, Canvas, Renderer, LineRenderer) and the scripting attributes: plain C# replacement for the
// engine. Nothing is drawn or heard: each keeps the state the scripts set and read (names, sizes, play state by time).
using System;
using System.Linq;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        internal Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            this.texture = texture;
            this.rect = rect;
            this.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            this.pixelsPerUnit = pixelsPerUnit;
            name = "";
        }

        public Texture2D texture { get; }
        public Rect rect { get; }
        public Vector2 pivot { get; }
        public float pixelsPerUnit { get; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite(texture, rect, pivot, pixelsPerUnit);
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    /// <summary>Keeps its size only; no pixels.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; name = ""; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public static class ImageConversion
    {
        /// <summary>Takes the size from a PNG header; other data fails and gives Unity's 8x8 error texture size.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data) => LoadImage(tex, data, false);
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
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
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays nothing: isPlaying and time follow the clock from Play() to the clip's end (or forever when looping).</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        float _start = -1f, _pausedAt = -1f;

        float Elapsed => (_pausedAt >= 0 ? _pausedAt : Time.unscaledTime - _start) * pitch;
        public bool isPlaying => _start >= 0 && _pausedAt < 0 && clip != null && (loop || Elapsed < clip.length);
        public float time => _start < 0 || clip == null || clip.length <= 0 ? 0f : loop ? Elapsed % clip.length : Math.Min(Elapsed, clip.length);

        public void Play()
        {
            if (clip == null) return;
            _start = Time.unscaledTime;
            _pausedAt = -1f;
            if (Runtime.Verbose) Runtime.Log("[audio] play " + clip.name);
        }
        public void Stop() { _start = _pausedAt = -1f; }
        public void Pause() { if (isPlaying) _pausedAt = Time.unscaledTime - _start; }
        public void UnPause() { if (_pausedAt >= 0) { _start = Time.unscaledTime - _pausedAt; _pausedAt = -1f; } }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (Runtime.Verbose && clip != null) Runtime.Log("[audio] play one shot " + clip.name); }
    }

    /// <summary>Emits nothing: isPlaying follows the clock from Play() for main.duration (or forever when looping).</summary>
    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem _system;
            public float duration { get => _system._duration; set => _system._duration = value; }
            public bool loop { get => _system._loop; set => _system._loop = value; }
        }

        float _duration = 5f, _start = -1f;
        bool _loop = true;

        public MainModule main => new MainModule { _system = this };
        public bool isPlaying => _start >= 0 && (_loop || Time.time - _start < _duration);
        public bool isStopped => !isPlaying;

        public void Play(bool withChildren = true)
        {
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
                if (!p.isPlaying) p._start = Time.time;
        }
        public void Stop(bool withChildren = true)
        {
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) p._start = -1f;
        }
    }

    /// <summary>Screen and world coordinates are the same (ScreenToWorldPoint is the identity).</summary>
    public class Camera : Behaviour
    {
        public static Camera main => Runtime.Find(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.enabled);
        public RenderTexture targetTexture { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public void Render() { }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public Camera worldCamera { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[0];

        public bool useWorldSpace { get; set; } = true;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public int positionCount { get => _positions.Length; set => Array.Resize(ref _positions, value); }

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
        public Vector3 GetPosition(int index) => _positions[index];
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
        public int GetPositions(Vector3[] positions)
        {
            var n = Math.Min(positions.Length, _positions.Length);
            Array.Copy(_positions, positions, n);
            return n;
        }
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
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute { }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) => this.header = header;
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;
        public SpaceAttribute() : this(8f) { }
        public SpaceAttribute(float height) => this.height = height;
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) => this.tooltip = tooltip;
    }

    public class TextAreaAttribute : PropertyAttribute
    {
        public readonly int minLines, maxLines;
        public TextAreaAttribute() : this(3, 3) { }
        public TextAreaAttribute(int minLines, int maxLines) { this.minLines = minLines; this.maxLines = maxLines; }
    }
}
