// Stand-in for the Unity engine, not the engine: the values, statics and components that the
// game's scripts call. Nothing is drawn or heard: renderers keep their state, audio sources note
// the clips they play in Engine.Sounds.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 right => new Vector2(1, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 right => new Vector3(1, 0);
        public static Vector3 left => new Vector3(-1, 0);
        public static Vector3 up => new Vector3(0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Distance(Vector3 a, Vector3 b) { var d = a - b; return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
    }

    /// <summary>Only a turn about z, in degrees: the scripts turn objects in the plane.</summary>
    public struct Quaternion
    {
        internal float angle;
        public static Quaternion identity => default;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
    }

    public static class Input
    {
        public static bool GetButtonDown(string buttonName) => Engine.buttons.Contains(buttonName);
    }

    public static class Debug
    {
        // The player's log, not the screen.
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => Engine.Quit = true;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>Editor drawing: there is no editor here, so it draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main => Object.FindObjectOfType<Camera>();
    }

    public class Material : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Font : Object
    {
        public Material material;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        public Bounds bounds;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public enum TextAnchor { MiddleCenter }

    public class TextMesh : Component
    {
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color color;
        public string text;

        // A text mesh is drawn by a renderer of its own, added with it.
        internal override void Added() => gameObject.AddComponent<Renderer>();
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played or triggered.</summary>
        public string state;
        public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
        public void SetTrigger(string name) => state = name;
        public void SetFloat(string name, float value) { }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1, pitch = 1;
        public bool loop;
        public AudioClip clip;
        public void Play() => Engine.Sounds.Add(clip.name);
        public void PlayOneShot(AudioClip c) => Engine.Sounds.Add(c.name);
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Overlaps(Vector2 center, Vector2 boxSize) =>
            Math.Abs(transform.position.x - center.x) < (size.x + boxSize.x) / 2
            && Math.Abs(transform.position.y - center.y) < (size.y + boxSize.y) / 2;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public static class Physics2D
    {
        /// <summary>
        /// The boxes that a box of the given size touches on its way from origin along an axis
        /// direction, nearest first; angle is not used.
        /// </summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance)
        {
            var center = new Vector2(origin.x + direction.x * distance / 2, origin.y + direction.y * distance / 2);
            var swept = new Vector2(size.x + Math.Abs(direction.x) * distance, size.y + Math.Abs(direction.y) * distance);
            return Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.enabled && b.Overlaps(center, swept))
                .Select(b => new RaycastHit2D
                {
                    collider = b,
                    distance = Math.Max(0, (b.transform.position.x - origin.x) * direction.x + (b.transform.position.y - origin.y) * direction.y
                        - (Math.Abs(direction.x) * (b.size.x + size.x) + Math.Abs(direction.y) * (b.size.y + size.y)) / 2),
                })
                .OrderBy(h => h.distance).ToArray();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.nextScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.Scene };
    }
}
