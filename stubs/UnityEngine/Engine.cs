// Stand-in for Unity's static services: Time, Input, Cursor, Screen, Application, PlayerPrefs, SceneManager,
// QualitySettings, RenderSettings, LayerMask, GUILayout, Gizmos and the coroutine yield types.
// The host feeds input, focus and quality through Host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, timeScale = 1, fixedDeltaTime = 0.02f;
    }

    public enum KeyCode { Escape = 27, Alpha0 = 48, Alpha1, Alpha2, Alpha3, UpArrow = 273, DownArrow, RightArrow, LeftArrow }

    public static class Input
    {
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();   // down for this frame
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static bool held, down, up;
        public static Vector3 mousePosition;

        // "1" is the key Alpha1, as in Unity's key names.
        internal static KeyCode Key(string name) =>
            name.Length == 1 && char.IsDigit(name[0]) ? KeyCode.Alpha0 + (name[0] - '0') : Enum.Parse<KeyCode>(name, true);

        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(string name) => keys.Contains(Key(name));
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    public enum CursorLockMode { None, Locked, Confined }
    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
        // The cursor's image is the renderer's: nothing is drawn.
        public static void SetCursor(Texture2D tex, Vector2 hotspot, CursorMode mode) { }
    }

    public static class Screen
    {
        public static int width = 800, height = 600;
    }

    public static class Application
    {
        public static bool isPlaying => true;
        public static void Quit() => Host.quit = true;
    }

    // Ints in a plain key=value file at Host.prefsPath.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> Read() => File.Exists(Host.prefsPath)
            ? File.ReadAllLines(Host.prefsPath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Read().TryGetValue(key, out var v) ? v : 0;

        public static void SetInt(string key, int value)
        {
            var all = Read();
            all[key] = value;
            File.WriteAllLines(Host.prefsPath, all.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class QualitySettings
    {
        public static int GetQualityLevel() => Host.quality;
    }

    public static class RenderSettings
    {
        public static bool fog;
    }

    public static class LayerMask
    {
        // Unity's built-in layers.
        public static int NameToLayer(string name) => name switch
        {
            "Default" => 0, "TransparentFX" => 1, "Ignore Raycast" => 2, "Water" => 4, "UI" => 5, _ => -1,
        };
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect area) { }
        public static void Label(string text) => Host.labels.Add(text);
        public static void EndArea() { }
    }

    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) => Host.gizmoLines.Add((from, to));
        public static void DrawWireSphere(Vector3 center, float radius) => Host.gizmoSpheres.Add((center, radius));
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum HideFlags { None = 0, DontSave = 52 }

    public class WaitForEndOfFrame { }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    // LoadScene takes effect at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(int index) => Host.pendingScene = index;
        public static Scene GetActiveScene() => new Scene { buildIndex = Host.scene };
    }
}
