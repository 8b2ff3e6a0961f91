/*
 * Covers game startup: loading the game data, logging in with the device ID, the first save,
 * closing the splash and the later autosave, on line, off line and per platform. A second start()
 * on the same PlayerPrefs path stands for restarting the app on the same device.
 */
using System;
using System.IO;
using UnityEngine;
using PlayFab;
using GameDataEditor;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FreshStartOnlineCreatesTheAccountClosesTheSplashAndAutosaves()
    {
        start();
        Assert.True(data.m_dataLoaded);
        Assert.Contains("SAVING FROM LOGIN", Debug.lines);
        PlayFabAccount account = Assert.Single(PlayFabClientAPI.accounts);
        // In the editor the device ID has a fixed value with the "custom:" prefix.
        Assert.Equal("custom:editor2", account.DeviceId);
        Assert.NotNull(savedOn(account));
        play(4.5f);
        // The splash has closed after a further 4.5 s.
        Assert.False(view<SplashScreen>(ViewDefinition.SPLASH).gameObject.activeSelf);

        data.playerData.souls = 5;
        // No local file exists yet at this point; it is written by the autosave during the next 6
        // s.
        Assert.False(File.Exists(PlayerPrefs.path));
        play(6);
        Assert.Equal(5, savedLocally().souls);
        Assert.Equal(5, savedOn(account).souls);
    }

    [Fact]
    public void OfflineStartLoadsLocallyWithoutLogin()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        start();
        Assert.True(data.m_dataLoaded);
        // Offline there is no login, so no account is made, yet the data still loads with default
        // settings.
        Assert.Empty(PlayFabClientAPI.accounts);
        Assert.True(data.playerData.settings.musicEnabled);
    }

    [Fact]
    public void SecondStartLoadsTheLocalSave()
    {
        start();
        data.playerData.souls = 42;
        play(10.5f);
        Application.internetReachability = NetworkReachability.NotReachable;
        // Offline, the second start can only get 42 from the local file written by the autosave.
        start();
        Assert.Equal(42, data.playerData.souls);
    }

    [Fact]
    public void MissingGameDataLoadsNothing()
    {
        GDEDataManager.resourcesPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        start();
        Assert.Contains("Could not load game data correctly!", Debug.lines);
        // With no game data, player data stays null and no login happens.
        Assert.Null(data.playerData);
        Assert.Empty(PlayFabClientAPI.accounts);
    }

    [Fact]
    public void SaveIsSkippedDuringGameUpdate()
    {
        start();
        get<StateController>().currentState = StateDefinition.GAME_UPDATE;
        data.playerData.souls = 9;
        data.save(true);
        // A forced save in GAME_UPDATE writes nothing, so the server still holds the 0 from login.
        Assert.Equal(0, savedOn(PlayFabClientAPI.accounts[0]).souls);

        get<StateController>().currentState = StateDefinition.MENU;
        data.save(true);
        // Back in MENU, the same save writes 9 to both copies.
        Assert.Equal(9, savedLocally().souls);
        Assert.Equal(9, savedOn(PlayFabClientAPI.accounts[0]).souls);
    }

    [Theory]
    [InlineData(RuntimePlatform.IPhonePlayer, "ios:")]
    [InlineData(RuntimePlatform.Android, "android:")]
    public void DeviceLoginUsesThePlatformsDeviceId(RuntimePlatform p_platform, string p_prefix)
    {
        Application.platform = p_platform;
        start();
        // The device ID prefix comes from the platform, for example "ios:" on IPhonePlayer.
        Assert.StartsWith(p_prefix, Assert.Single(PlayFabClientAPI.accounts).DeviceId);
        Assert.True(data.m_dataLoaded);
    }
}
