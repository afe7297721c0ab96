// Stand-in for the Unity engine: Input (set by the host), PlayerPrefs (JSON file), Debug, and data holders for screen, camera, rendering, movies, particles, gizmos and sound.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        /// <summary>
        /// These are fixed values; no touch is ever reported, since touchCount is always 0.
        /// </summary>
        public TouchPhase phase { get { return TouchPhase.Canceled; } }
        public Vector2 position { get { return Vector2.zero; } }
        public int fingerId { get { return 0; } }
    }

    public static class Input
    {
        static Dictionary<string, bool> buttons = new Dictionary<string, bool>();
        static Dictionary<string, int> downFrame = new Dictionary<string, int>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();

        // Host-side setters (not Unity API): a press becomes a GetButtonDown in the next frame stepped.
        public static void SetButton(string name, bool down)
        {
            bool was;
            buttons.TryGetValue(name, out was);
            if (down && !was) downFrame[name] = EngineLoop.frame + 1;
            buttons[name] = down;
        }
        public static void SetAxis(string name, float value) { axes[name] = value; }

        internal static void reset() { buttons.Clear(); downFrame.Clear(); axes.Clear(); }

        /// <summary>
        /// A name never set gives false here, unlike Unity, which throws an ArgumentException for a
        /// button that is not set up.
        /// </summary>
        public static bool GetButton(string buttonName) { bool b; return buttons.TryGetValue(buttonName, out b) && b; }
        public static bool GetButtonDown(string buttonName)
        {
            int f;
            return downFrame.TryGetValue(buttonName, out f) && f == EngineLoop.frame;
        }
        /// <summary>
        /// An axis never set reads 0 here, where Unity throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
        /// <summary>
        /// This is always zero, because no device is read.
        /// </summary>
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static int touchCount { get { return 0; } }
        /// <summary>
        /// Any index gives an empty Touch, unlike Unity, which throws when the index is out of
        /// range.
        /// </summary>
        public static Touch GetTouch(int index) { return new Touch(); }
    }

    // Kept as JSON in the file named by TOTO_PREFS, else ~/.config/unity3d/TotoTemple/prefs.json; read on first use, written on Save().
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;

        internal static void reset() { data = null; }

        static string path()
        {
            string p = Environment.GetEnvironmentVariable("TOTO_PREFS");
            if (!string.IsNullOrEmpty(p)) return p;
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "TotoTemple", "prefs.json");
        }

        static Dictionary<string, string> store()
        {
            if (data != null) return data;
            data = new Dictionary<string, string>();
            string p = path();
            if (File.Exists(p))
            {
                try { data = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(p)) ?? data; }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + p + ": " + e.Message); }
            }
            return data;
        }

        public static bool HasKey(string key) { return store().ContainsKey(key); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { string v; return store().TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetString(string key, string value) { store()[key] = value; }
        public static void DeleteKey(string key) { store().Remove(key); }
        public static void Save()
        {
            string p = path();
            string dir = Path.GetDirectoryName(p);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(p, System.Text.Json.JsonSerializer.Serialize(store()));
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        /// <summary>
        /// Neither method draws anything, unlike Unity, which shows the line or ray in the Scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static bool fullScreen = true;
        public static bool showCursor = true;
        /// <summary>
        /// The new size is visible at once, whereas Unity applies the switch when the current frame
        /// ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public static class Handheld
    {
        // No movie is shown: it ends at once.
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return true; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Nothing is drawn, where Unity shows the icon in the Scene view.
        /// </summary>
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        // Plain: a ray from the screen point, straight into the scene.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = transform.position;
            // Screen x and y are used as world x and y, with no projection through the camera as
            // Unity does.
            return new Ray(new Vector3(position.x, position.y, p.z), transform.forward);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public Material sharedMaterial;
        // No mesh: the bounds of a unit quad under the transform.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0f));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public float time;
        bool playing;
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        // No particles are made: a played system is dead once played.
        public bool IsAlive() { return false; }
        public bool isPlaying { get { return playing; } }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float time;
        public float pitch = 1f;
        public float volume = 1f;
        public bool loop;
    }

    public class AudioListener : Behaviour { }
}
