// Stand-in for the rest of Unity's core module that the scripts use: time, input, camera, logging,
// prefs, attributes, and the audio, particle, animator and renderer components, kept as plain state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }

        internal static void Reset()
        {
            timeScale = 1;
            fixedDeltaTime = 0.02f;
            deltaTime = time = timeSinceLevelLoad = 0;
        }
    }

    public enum KeyCode
    {
        Escape,
        E,
        H,
        Q,
        T
    }

    // Down and Up hold for the one frame after the host's press or release.
    public static class Input
    {
        internal static readonly HashSet<int> buttonsDown = new HashSet<int>();
        internal static readonly HashSet<int> buttonsUp = new HashSet<int>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);

        public static bool GetMouseButtonUp(int button) => buttonsUp.Contains(button);

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        internal static void Clear()
        {
            buttonsDown.Clear();
            buttonsUp.Clear();
            keysDown.Clear();
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Host.Live<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        /// <summary>
        /// Fixed at 1920 by 1080 here; Unity reports the real screen size.
        /// </summary>
        public int pixelWidth => 1920;

        public int pixelHeight => 1080;

        // Orthographic: the screen's centre is the camera's position.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2 * orthographicSize / pixelHeight;
            Vector3 world = transform.position + new Vector3(position.x - pixelWidth / 2f, position.y - pixelHeight / 2f, 0) * unitsPerPixel;
            // Here world z is the input z and rotation is ignored; Unity places the point the
            // input z in front of the camera, so a camera at z -10 with input z 0 gives -10, not
            // 0.
            return new Vector3(world.x, world.y, position.z);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// Only raises quitting; the run goes on, while a Unity player would shut down.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public static float GetFloat(string key, float defaultValue) => floats.TryGetValue(key, out float value) ? value : defaultValue;

        public static void SetFloat(string key, float value) => floats[key] = value;

        public static void Save()
        {
        }

        internal static void Reset() => floats.Clear();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class AudioSource : Component
    {
        public float volume = 1;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true for good; Unity clears it when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    // Nothing is drawn.
    public class ParticleSystem : Component
    {
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public bool useWorldSpace;

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }
}
