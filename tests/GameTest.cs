using System;
using System.IO;
using UnityEngine;
using PlayFab;
using GameDataEditor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on a new device: no local save, an empty server, online, in the editor; the scene is the example's.
public abstract class GameTest
{
    protected const string SAVE_KEY = "player-data-v0.66.7";
    static readonly string s_resources = GDEDataManager.resourcesPath;
    protected ApplicationController m_application;

    protected GameTest()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        PlayFabClientAPI.accounts.Clear();
        GDEDataManager.resourcesPath = s_resources;
        Application.platform = RuntimePlatform.LinuxEditor;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        GameTime.timeScale = 1;
        QuickPool.PoolsManager.Instance = null;
        Debug.lines.Clear();
    }

    protected DataController data => get<DataController>();
    protected T get<T>() where T : Controller => m_application.getController<T>();
    protected T view<T>(ViewDefinition p_view) where T : View => (T)get<ViewController>().m_views[(int)p_view];

    protected void start()
    {
        m_application = Scene.build();
        play(0.1f);
    }

    protected static void play(float p_seconds)
    {
        for (float time = 0; time < p_seconds; time += 1f / 60)
            Engine.frame(1f / 60);
    }

    // the local save as a restart reads it from the file
    protected static PlayerData savedLocally()
    {
        PlayerPrefs.path = PlayerPrefs.path;
        return JsonUtility.FromJson<PlayerData>(PlayerPrefs.GetString(SAVE_KEY, null));
    }

    protected static PlayerData savedOn(PlayFabAccount p_account) => JsonUtility.FromJson<PlayerData>(p_account.Data[SAVE_KEY]);
}
