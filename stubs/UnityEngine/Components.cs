// Stand-in for the engine's time, input, screen, camera and the built-in components the scripts
// use (sprites, sound, particles, trails, colliders). Nothing is drawn or heard: a sound that plays
// is written to the log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Fakes the engine's frame clock, input and built-in components. Every frame lasts exactly
    /// 1/60 s of unscaled time, where Unity's frame time varies, and deltaTime is that value times
    /// timeScale.
    /// </summary>
    public static class Time
    {
        internal static double timeValue, unscaledValue;
        internal static int frameCount;
        public static float timeScale = 1f;

        public static float deltaTime { get { return timeScale / 60f; } }
        public static float unscaledDeltaTime { get { return 1f / 60f; } }
        public static float time { get { return (float)timeValue; } }
        public static float unscaledTime { get { return (float)unscaledValue; } }

        internal static void Advance() { frameCount++; timeValue += deltaTime; unscaledValue += unscaledDeltaTime; }
        internal static void Reset() { timeValue = unscaledValue = 0; frameCount = 0; timeScale = 1f; }
    }

    public enum KeyCode { None, Escape }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Touch[] next = new Touch[0], touches = new Touch[0];
        internal static bool nextOverUI, overUI;
        internal static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        static bool down, held, up;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        /// <summary>
        /// Only finger 0 drives the mouse state, and only button 0 ever answers, where Unity also
        /// reports the real mouse's other buttons.
        /// </summary>
        internal static void BeginFrame()
        {
            touches = next; overUI = nextOverUI;
            next = new Touch[0]; nextOverUI = false;
            HashSet<KeyCode> k = keys; keys = nextKeys; nextKeys = k; nextKeys.Clear();
            down = held = up = false;
            foreach (Touch t in touches)
            {
                if (t.fingerId != 0) continue;
                mousePosition = t.position;
                down = t.phase == TouchPhase.Began;
                up = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
                held = !up;
            }
        }

        internal static void Reset() { next = touches = new Touch[0]; nextOverUI = overUI = down = held = up = false; keys.Clear(); nextKeys.Clear(); mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        /// <summary>
        /// This always maps as an orthographic camera looking along +z, while Unity also handles
        /// perspective cameras.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 world = transform.position + new Vector3((position.x / Screen.width * 2f - 1f) * orthographicSize * aspect, (position.y / Screen.height * 2f - 1f) * orthographicSize, 0f);
            return new Ray(world, new Vector3(0f, 0f, 1f));
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    // No colliders are simulated, so a ray never hits.
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit) { hit = new RaycastHit(); return false; }
    }

    public class Collider : Behaviour { }

    public class TrailRenderer : Component
    {
        public float time = 5f;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public int sortingOrder;
        [NonSerialized] Material materialValue;

        public Material material { get { if (materialValue == null) materialValue = new Material(); return materialValue; } }
        public Vector2 size { get { return sprite == null ? Vector2.zero : sprite.size; } }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, mute;
        [NonSerialized] double playingUntil;

        public bool isPlaying { get { return Time.unscaledValue < playingUntil; } }

        public void Play()
        {
            if (clip == null) return;
            playingUntil = loop ? double.MaxValue : Time.unscaledValue + clip.length;
            if (!mute) Debug.Log("sound: " + clip.name + (loop ? " (loop)" : ""));
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            playingUntil = Math.Max(playingUntil, Time.unscaledValue + oneShot.length);
            if (!mute) Debug.Log("sound: " + oneShot.name);
        }
    }

    // Plays when enabled; after its duration the object gets OnParticleSystemStopped.
    public class ParticleSystem : Behaviour
    {
        public float duration = 1f;
        [NonSerialized] float elapsed;

        void OnEnable() { elapsed = 0f; }

        void Update()
        {
            if (elapsed >= duration) return;
            elapsed += Time.deltaTime;
            if (elapsed >= duration) gameObject.SendMessage("OnParticleSystemStopped", null, SendMessageOptions.DontRequireReceiver);
        }
    }
}
