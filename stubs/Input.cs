// Stands in for Unity's engine: input that the host sets each frame with Unity's default mapping,
// time without a wall clock, the screen, and the static services that the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine
{
    public enum KeyCode
    {
        None, Escape, Space, LeftShift, UpArrow, DownArrow, LeftArrow, RightArrow,
        Alpha1, Alpha2, Alpha3, Keypad1, Keypad2, Keypad3, W, A, S, D, Mouse0, Mouse1
    }

    public static class Input
    {
        /// <summary>Keys and mouse buttons held this frame; the host sets them.</summary>
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> before = new HashSet<KeyCode>();
        static Vector3 lastMouse;

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }

        internal static void Next()
        {
            before.Clear();
            before.UnionWith(held);
            lastMouse = mousePosition;
            mouseScrollDelta = Vector2.zero;
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !before.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

        public static bool GetButtonDown(string buttonName)
        {
            switch (buttonName)
            {
                case "Cancel": return GetKeyDown(KeyCode.Escape);
                case "Jump": return GetKeyDown(KeyCode.Space);
            }
            // Unity's other default buttons, such as Fire1 and Submit, throw in this stub, while
            // Unity maps them.
            throw new ArgumentException("Input Button " + buttonName + " is not setup.");
        }

        static float Pair(KeyCode minus, KeyCode plus, KeyCode altMinus, KeyCode altPlus)
        {
            return (GetKey(plus) || GetKey(altPlus) ? 1 : 0) - (GetKey(minus) || GetKey(altMinus) ? 1 : 0);
        }

        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Pair(KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.A, KeyCode.D);
                case "Vertical": return Pair(KeyCode.DownArrow, KeyCode.UpArrow, KeyCode.S, KeyCode.W);
                case "Mouse X": return (mousePosition.x - lastMouse.x) * 0.1f;
                case "Mouse Y": return (mousePosition.y - lastMouse.y) * 0.1f;
                case "Mouse ScrollWheel": return mouseScrollDelta.y * 0.1f;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        public static float GetAxis(string axisName)
        {
            // No smoothing is applied in this stub, unlike Unity, where keyboard axes ease toward
            // their target through the axis gravity and sensitivity settings.
            return GetAxisRaw(axisName);
        }
    }

    public static class Time
    {
        /// <summary>The unscaled length of a frame; the host sets it.</summary>
        public static float step = 1f / 30;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        internal static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; }
        internal static int frameCount { get; private set; }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
            timeScale = 1;
            frameCount = 0;
        }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }
    }

    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.quit = true;
        }

        public static void OpenURL(string url)
        {
            // Prints the URL instead of opening it, unlike Unity, which hands it to the system.
            Console.WriteLine("OpenURL " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        /// <summary>
        /// Nothing is drawn, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }

    /// <summary>Nothing is drawn: the calls are taken and dropped.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Registers an asset under a path. A GameObject becomes a prefab: it leaves the
        /// scene, is active, and gets no messages until it is instantiated.</summary>
        public static void Register(string path, Object asset)
        {
            var go = asset as GameObject;
            if (go != null)
            {
                go.MarkAsset(true);
                go.activeSelf = true;
            }
            assets[path] = asset;
        }

        public static Object Load(string path)
        {
            Object asset;
            return assets.TryGetValue(path, out asset) ? asset : null;
        }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        DontSave = 52
    }

    public class Shader : Object
    {
        /// <summary>The shaders that the project holds; the host names them.</summary>
        public static readonly List<string> names = new List<string>();

        public static Shader Find(string name)
        {
            // Each call gives a new Shader object, unlike Unity, which returns the same loaded
            // shader.
            return names.Contains(name) ? new Shader { name = name } : null;
        }

        public static int PropertyToID(string name)
        {
            return name.GetHashCode();
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public Material(Shader shader)
        {
            name = shader.name;
            color = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            floats = new Dictionary<int, float>(source.floats);
        }

        public Color color { get; set; }

        public void SetFloat(int nameID, float value)
        {
            floats[nameID] = value;
        }

        public float GetFloat(int nameID)
        {
            float value;
            floats.TryGetValue(nameID, out value);
            return value;
        }
    }
}
