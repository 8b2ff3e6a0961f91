// Stand-in for the Unity engine: objects, components, the values the scripts read and a player loop
// (Engine.frame) that calls Awake, Start, Update, coroutines and DOTween. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool m_destroyed;

        /// <summary>
        /// Marks the object, and for a GameObject each of its components, destroyed at once, so
        /// they compare equal to null right after the call; Unity defers destruction until after
        /// the current frame's Update loop.
        /// </summary>
        public static void Destroy(Object p_object)
        {
            p_object.m_destroyed = true;
            if (p_object is GameObject gameObject) gameObject.m_components.ForEach(c => c.m_destroyed = true);
        }

        /// <summary>
        /// Only MonoBehaviours created through AddComponent are searched, so a component type such
        /// as Canvas gives an empty array, whereas Unity finds any loaded object of the type.
        /// </summary>
        public static T[] FindObjectsOfType<T>()
        {
            return Engine.s_behaviours.Concat(Engine.s_new).Where(b => !b.m_destroyed && b.gameObject.activeSelf).OfType<T>().ToArray();
        }

        // destroyed objects compare equal to null, as in the engine
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || ((a is null || a.m_destroyed) && (b is null || b.m_destroyed));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        public bool activeSelf { get; private set; } = true;

        public GameObject(string p_name = "GameObject") { name = p_name; }

        public void SetActive(bool p_active) { activeSelf = p_active; }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            m_components.Add(component);
            // Awake is not called here: it and Start both wait for the next Engine.frame, whereas
            // Unity calls Awake inside AddComponent on an active object.
            if (component is MonoBehaviour behaviour) Engine.s_new.Add(behaviour);
            return component;
        }

        public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// As in Unity the routine runs to its first yield at once, but one started before the
        /// routine pass of a frame resumes in that same frame even after yield null, where Unity
        /// waits a frame.
        /// </summary>
        public void StartCoroutine(IEnumerator p_routine) { Engine.step(p_routine); }
    }

    public class WaitForSeconds
    {
        internal float m_seconds;
        public WaitForSeconds(float p_seconds) { m_seconds = p_seconds; }
    }

    // the player loop: one call plays one frame
    public static class Engine
    {
        internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>(), s_new = new List<MonoBehaviour>();
        static List<(IEnumerator routine, float wake)> s_routines = new List<(IEnumerator, float)>();

        public static void reset()
        {
            s_behaviours.Clear(); s_new.Clear(); s_routines.Clear();
            Time.time = 0;
            PlayerPrefs.path = PlayerPrefs.path; // a restart reads the saved prefs again
            DG.Tweening.DOTween.KillAll();
        }

        public static void frame(float p_delta)
        {
            Time.deltaTime = p_delta;
            Time.time += p_delta;
            while (s_new.Count > 0)
            {
                List<MonoBehaviour> fresh = new List<MonoBehaviour>(s_new);
                s_new.Clear();
                s_behaviours.AddRange(fresh);
                fresh.ForEach(b => call(b, "Awake"));
                fresh.ForEach(b => call(b, "Start"));
            }
            s_behaviours.RemoveAll(b => b.m_destroyed);
            foreach (MonoBehaviour behaviour in s_behaviours.ToList())
                if (behaviour.enabled && behaviour.gameObject.activeSelf && !behaviour.m_destroyed) call(behaviour, "Update");
            var due = s_routines.Where(r => r.wake <= Time.time).ToList();
            s_routines.RemoveAll(due.Contains);
            due.ForEach(r => step(r.routine));
            DG.Tweening.DOTween.update(p_delta);
            Input.s_down.Clear();
            Input.s_down.UnionWith(Input.s_pressed);
            Input.s_pressed.Clear();
        }

        internal static void step(IEnumerator p_routine)
        {
            if (p_routine.MoveNext())
                s_routines.Add((p_routine, Time.time + ((p_routine.Current as WaitForSeconds)?.m_seconds ?? 0)));
        }

        // an exception is logged and the frame goes on, as in the engine
        static void call(MonoBehaviour p_behaviour, string p_method)
        {
            try { p_behaviour.GetType().GetMethod(p_method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(p_behaviour, null); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException.ToString()); }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static HashSet<KeyCode> s_down = new HashSet<KeyCode>(), s_pressed = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode p_key) => s_down.Contains(p_key);
        // the device: the key is down during the next frame
        public static void press(KeyCode p_key) { s_pressed.Add(p_key); }
    }

    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    public class CanvasGroup : Component { public float alpha = 1; }

    public class Canvas : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    /// <summary>
    /// == on this record struct compares exactly, while Unity's Vector2 == treats nearly equal
    /// vectors as equal.
    /// </summary>
    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;
        public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new Color(1, 1, 1, 1);
        public static Color clear => new Color(0, 0, 0, 0);
    }

    public static class Mathf
    {
        /// <summary>
        /// Math.Clamp throws when p_min is above p_max, which Unity's Mathf.Clamp does not.
        /// </summary>
        public static float Clamp(float p_value, float p_min, float p_max) => Math.Clamp(p_value, p_min, p_max);
        public static float Max(float a, float b) => Math.Max(a, b);
    }

    public static class Random
    {
        static System.Random s_random = new System.Random();
        public static float Range(float p_min, float p_max) => p_min + (float)s_random.NextDouble() * (p_max - p_min);
    }

    // kept in a file so that a restart finds the save
    public static class PlayerPrefs
    {
        static string s_path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        static Dictionary<string, string> s_values;

        public static string path { get => s_path; set { s_path = value; s_values = null; } }

        static Dictionary<string, string> values => s_values ??= File.Exists(s_path)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(s_path)) : new Dictionary<string, string>();

        public static string GetString(string p_key, string p_default) => values.TryGetValue(p_key, out string value) ? value : p_default;
        public static void SetString(string p_key, string p_value) { values[p_key] = p_value; }
        public static void Save() { File.WriteAllText(s_path, JsonSerializer.Serialize(values)); }
    }

    public static class JsonUtility
    {
        static JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object p_object) => JsonSerializer.Serialize(p_object, p_object.GetType(), s_options);
        public static T FromJson<T>(string p_json) => JsonSerializer.Deserialize<T>(p_json, s_options);
    }

    public enum RuntimePlatform { LinuxEditor, IPhonePlayer, Android }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxEditor;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void OpenURL(string p_url) { Debug.Log("OpenURL " + p_url); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier = Environment.MachineName;
        public static string deviceModel = "stand-in device";
        public static string operatingSystem = Environment.OSVersion.ToString();
    }

    public static class Debug
    {
        public static List<string> lines = new List<string>();
        public static void Log(string p_message) { lines.Add(p_message); Console.WriteLine(p_message); }
        public static void LogError(string p_message) { Log(p_message); }
    }

    public class HideInInspector : Attribute { }
    public class SpaceAttribute : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string p_header) { } }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { public Color color = Color.white; }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;

        public class ButtonClickedEvent
        {
            event Action m_listeners = () => { };
            public void AddListener(Action p_action) { m_listeners += p_action; }
            public void RemoveListener(Action p_action) { m_listeners -= p_action; }
            public void Invoke() { m_listeners(); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData p_eventData); }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour { public string text = ""; }
    public class TMP_InputField : UnityEngine.Behaviour { public string text = ""; }
}
