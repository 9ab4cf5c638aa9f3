// Stand-in for the Unity engine's services that the scripts call: camera, screen, application,
// saved prefs, input, log, time, animator, renderers, assets, canvas, IMGUI and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Orthographic; screen points are pixels of Screen.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// Takes the first active Camera in hierarchy order, whatever its tag; Unity's Camera.main
        /// is the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => EngineHost.FindAll<Camera>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        float HalfWidth => orthographicSize * pixelWidth / pixelHeight;

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x + HalfWidth) / (2 * HalfWidth) * pixelWidth,
                (p.y - c.y + orthographicSize) / (2 * orthographicSize) * pixelHeight, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x - HalfWidth + p.x / pixelWidth * 2 * HalfWidth,
                c.y - orthographicSize + p.y / pixelHeight * 2 * orthographicSize, c.z + p.z);
        }

        internal Bounds view => new Bounds(transform.position, new Vector3(HalfWidth * 2, orthographicSize * 2, float.MaxValue));
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        static Rect? _safeArea;
        public static Rect safeArea { get => _safeArea ?? new Rect(0, 0, width, height); set => _safeArea = value; }
    }

    public static class Application
    {
        public static int targetFrameRate = 60;
        public static string absoluteURL = "";
        public static bool isMobilePlatform;
    }

    /// <summary>Kept in one file, written on each change, so a later run reads them back.</summary>
    public static class PlayerPrefs
    {
        static string _path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, int> _values;

        public static string path
        {
            get => _path;
            set { _path = value; _values = null; }
        }

        static Dictionary<string, int> Values => _values ??= File.Exists(_path)
            ? File.ReadAllLines(_path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Values.TryGetValue(key, out var v) ? v : 0;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            File.WriteAllLines(_path, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Input
    {
        public static bool GetMouseButtonDown(int button) => button == 0 && EngineHost.tapped;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float time, deltaTime;
        public static float fixedDeltaTime = 0.02f;
    }

    /// <summary>Keeps its parameters; a trigger plays a clip of clipLength seconds whose end sends endEvent.</summary>
    public class Animator : Behaviour
    {
        public float clipLength = 0.5f;
        public string endEvent;
        public readonly List<string> triggers = new List<string>();
        readonly Dictionary<string, int> _integers = new Dictionary<string, int>();

        public void SetInteger(string name, int value) => _integers[name] = value;
        public int GetInteger(string name) => _integers.TryGetValue(name, out var v) ? v : 0;

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            if (enabled && endEvent != null) EngineHost.After(clipLength, () => { if (this && enabled) gameObject.SendMessage(endEvent); });
        }
    }

    public class Renderer : Component
    {
        public Vector3 size = new Vector3(1, 1);
        public Material material = new Material();
        public Bounds bounds => Physics.WorldBox(transform, Vector3.zero, size);
        /// <summary>
        /// Tested only against the main camera's view box; Unity's isVisible is true when any
        /// camera renders the renderer.
        /// </summary>
        public bool isVisible => Camera.main is Camera c && bounds.Intersects(c.view);
    }

    public class SpriteRenderer : Renderer { }
    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        public Texture2D mainTexture;
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object { }

    public class AnimationCurve { }

    public class Canvas : Behaviour
    {
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
    }

    /// <summary>IMGUI: what is drawn is listed in EngineHost.Gui; a button is true in the frame the host clicks it.</summary>
    public static class GUILayout
    {
        public static bool Button(string text)
        {
            EngineHost.Gui.Add("[" + text + "]");
            return EngineHost.clickedLabel == text;
        }

        public static void Label(string text) => EngineHost.Gui.Add(text);
    }
}

namespace UnityEngine.SceneManagement
{
    public class AsyncOperation { }

    public static class SceneManager
    {
        /// <summary>
        /// Loads at once, destroying the old objects and building the new scene inside this call;
        /// Unity's SceneManager.LoadScene completes the load in the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => EngineHost.LoadScene(sceneBuildIndex);

        /// <summary>The scene changes at the end of the frame.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            EngineHost.LoadSceneAsync(sceneBuildIndex);
            return new AsyncOperation();
        }
    }
}
