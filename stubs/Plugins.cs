// Stand-ins for the game's plug-ins, each a plain working replacement of the members the scripts call:
// GameDataEditor (data loader), EasyMobile (game services, store, native alert), QuickPool, Selectionator,
// BlendModes, CameraFilterPack, iOSHapticFeedback, AudioController (audio toolkit), Facebook sign-in,
// and the Kino and CnControls namespaces (a namespace of another assembly needs one type).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace GameDataEditor
{
    // base of the generated data classes
    public abstract class IGDEData
    {
        public string Key;
        public abstract void LoadFromDict(string p_key, Dictionary<string, JsonElement> p_dict);
    }

    public static class GDEDataManager
    {
        // the game's Resources folder
        public static string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        static Dictionary<string, Dictionary<string, JsonElement>> s_data;

        public static bool Init(string p_path, bool p_encrypted)
        {
            string file = Path.Combine(resourcesPath, p_path + ".json");
            s_data = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, JsonElement>>>(File.ReadAllText(file)) : null;
            return s_data != null;
        }

        // the items of T's schema: GDE<schema>Data
        public static List<T> GetAllItems<T>() where T : IGDEData, new()
        {
            string schema = typeof(T).Name.Substring(3, typeof(T).Name.Length - 7);
            List<T> items = new List<T>();
            foreach (var item in (s_data ?? new Dictionary<string, Dictionary<string, JsonElement>>()).Where(i => i.Value["_gdeSchema"].GetString() == schema))
            {
                T data = new T();
                data.LoadFromDict(item.Key, item.Value);
                items.Add(data);
            }
            return items;
        }
    }
}

namespace EasyMobile
{
    // sign-in service stand-in: Init signs the player in at once
    public static class GameServices
    {
        public static event Action UserLoginSucceeded = () => { };
        public static event Action UserLoginFailed = () => { };
        static bool s_initialized;

        public static bool IsInitialized() => s_initialized;
        public static void Init() { s_initialized = true; UserLoginSucceeded(); }
        public static void ShowAchievementsUI() { Debug.Log("GameServices: achievements UI"); }
    }

    // store stand-in: nothing is bought; a restore fails without the internet
    public static class InAppPurchasing
    {
        public static event Action RestoreCompleted = () => { };
        public static event Action RestoreFailed = () => { };

        public static void RestorePurchases()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable) RestoreFailed();
            else RestoreCompleted();
        }
    }

    public static class NativeUI
    {
        public static void Alert(string p_title, string p_message) { Debug.Log("Alert: " + p_title + " - " + p_message); }
    }
}

namespace QuickPool
{
    public class Pool
    {
        public string name;
        Stack<GameObject> m_despawned = new Stack<GameObject>();

        public GameObject Spawn()
        {
            GameObject gameObject = m_despawned.Count > 0 ? m_despawned.Pop() : new GameObject(name);
            gameObject.SetActive(true);
            return gameObject;
        }

        public void Despawn(GameObject p_gameObject)
        {
            p_gameObject.SetActive(false);
            m_despawned.Push(p_gameObject);
        }
    }

    public class PoolsManager
    {
        public static PoolsManager Instance;
        public List<Pool> pools = new List<Pool>();
        public Pool this[string p_name] => pools.FirstOrDefault(p => p.name == p_name);
    }
}

namespace Selectionator
{
    public enum SelectionPivot { Mean }
    public enum SelectionRange { All }

    public interface ISelectable { float GetSelectionWeight(); }

    public class Selector
    {
        static System.Random s_random = new System.Random();

        public Selector(SelectionPivot p_pivot, SelectionRange p_range) { }

        // a weighted pick among all the items
        public T Single<T>(List<T> p_items) where T : ISelectable
        {
            double pick = s_random.NextDouble() * p_items.Sum(i => i.GetSelectionWeight());
            foreach (T item in p_items)
                if ((pick -= item.GetSelectionWeight()) < 0) return item;
            return p_items.Last();
        }
    }
}

namespace BlendModes
{
    public enum BlendMode { Normal, Multiply, Screen, Overlay, Darken, Lighten }
    public class BlendModeEffect : MonoBehaviour { public BlendMode BlendMode; }
}

public class CameraFilterPack_Distortion_Wave_Horizontal : MonoBehaviour { }
public class CameraFilterPack_Pixel_Pixelisation : MonoBehaviour { }
public class CameraFilterPack_Blur_Focus : MonoBehaviour { public float CenterX, CenterY; }

// the device's haptics: records the last feedback
public class iOSHapticFeedback
{
    public enum iOSFeedbackType { SelectionChange, ImpactLight, ImpactMedium, ImpactHeavy, Success, Warning, Failure, None }
    public static iOSHapticFeedback Instance = new iOSHapticFeedback();
    public iOSFeedbackType lastFeedback = iOSFeedbackType.None;
    public void Trigger(iOSFeedbackType p_type) { lastFeedback = p_type; }
}

public class AudioCategory { public float Volume = 1; }

public static class AudioController
{
    public static bool musicEnabled = true;
    static Dictionary<string, AudioCategory> s_categories = new Dictionary<string, AudioCategory>();
    public static void EnableMusic(bool p_enabled) { musicEnabled = p_enabled; }
    public static AudioCategory GetCategory(string p_name) => s_categories.TryGetValue(p_name, out var c) ? c : s_categories[p_name] = new AudioCategory();
}

namespace Facebook.Unity
{
    public class AccessToken { public string TokenString; }
    public class LoginResult { public AccessToken AccessToken; }

    // sign-in service stand-in: every login succeeds with a new token
    public static class FB
    {
        public static void LogInWithReadPermissions(IEnumerable<string> p_permissions, Action<LoginResult> p_callback)
        {
            // The callback runs before this call returns; the Facebook SDK calls it later, after
            // its login dialog.
            p_callback(new LoginResult { AccessToken = new AccessToken { TokenString = Guid.NewGuid().ToString("N") } });
        }
    }
}

namespace Kino { internal class Placeholder { } }
namespace CnControls { internal class Placeholder { } }
