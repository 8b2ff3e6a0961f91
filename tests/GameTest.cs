/*
 * Base class for the game's test classes. Its constructor resets the static state a test could
 * leave behind: the save file path, server accounts, resources path, platform, network, time
 * scale, pools and captured log lines. Tests then call start() to build the scene and play() to
 * advance fixed 1/60 s frames. The helpers that read saves let tests check the local file and the
 * server copy separately.
 */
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
    /// <summary>
    /// The same key names the PlayerPrefs entry and the entry in an account's Data, so both save
    /// readers below use it.
    /// </summary>
    protected const string SAVE_KEY = "player-data-v0.66.7";
    /// <summary>
    /// Captured once, before any test runs; MissingGameDataLoadsNothing points the path at an empty
    /// temp folder, and the constructor restores this value.
    /// </summary>
    static readonly string s_resources = GDEDataManager.resourcesPath;
    protected ApplicationController m_application;

    protected GameTest()
    {
        // A new temp file per test keeps one test's saves out of the next.
        newDevice();
        // The account list is static and shared, so it is cleared to give each test an empty
        // server.
        PlayFabClientAPI.accounts.Clear();
        GDEDataManager.resourcesPath = s_resources;
        Application.platform = RuntimePlatform.LinuxEditor;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        GameTime.timeScale = 1;
        // KilledEntitiesGoToTheirPoolOrAreDestroyed installs a manager, so it is dropped here.
        QuickPool.PoolsManager.Instance = null;
        // Cleared so that log assertions only see this test's lines.
        Debug.lines.Clear();
    }

    // a device with no local save yet
    protected static void newDevice()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
    }

    protected DataController data => get<DataController>();
    protected T get<T>() where T : Controller => m_application.getController<T>();
    protected T view<T>(ViewDefinition p_view) where T : View => (T)get<ViewController>().m_views[(int)p_view];

    protected void start()
    {
        m_application = Scene.build();
        // About six frames at 1/60 s, enough for startup and login to run before assertions.
        play(0.1f);
    }

    protected static void play(float p_seconds)
    {
        // Steps a fixed 1/60 s per frame until time reaches p_seconds; play(1f / 60) runs exactly
        // one frame, and play(0.5f) runs about 30.
        for (float time = 0; time < p_seconds; time += 1f / 60)
            Engine.frame(1f / 60);
    }

    protected static void create(SolvavanAccountScreen p_screen, string p_userName, string p_email, string p_password)
    {
        p_screen.m_createAccount.m_userNameField.m_inputField.text = p_userName;
        p_screen.m_createAccount.m_emailField.m_inputField.text = p_email;
        p_screen.m_createAccount.m_passwordField.m_inputField.text = p_password;
        p_screen.m_createAccount.m_createAccountButton.onClick.Invoke();
    }

    protected static void login(SolvavanAccountScreen p_screen, string p_email, string p_password)
    {
        p_screen.m_login.m_emailField.m_inputField.text = p_email;
        p_screen.m_login.m_passwordField.m_inputField.text = p_password;
        p_screen.m_login.m_loginButton.onClick.Invoke();
    }

    // the local save as a restart reads it from the file
    protected static PlayerData savedLocally()
    {
        // Re-setting the path to itself is what lets this helper see the file's contents rather
        // than only what is held in memory.
        PlayerPrefs.path = PlayerPrefs.path;
        return JsonUtility.FromJson<PlayerData>(PlayerPrefs.GetString(SAVE_KEY, null));
    }

    protected static PlayerData savedOn(PlayFabAccount p_account) => JsonUtility.FromJson<PlayerData>(p_account.Data[SAVE_KEY]);
}
