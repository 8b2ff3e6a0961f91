/*
 * Drives the settings screen through its buttons, toggles and back key, then checks what it shows,
 * the saved settings, audio state and log lines. Each test opens the screen after start(). Some
 * tests then play frames so that fades, delayed labels and the autosave can run.
 */
using System.Linq;
using UnityEngine;
using EasyMobile;
using Xunit;

public class SettingsTests : GameTest
{
    SettingsScreen settings => view<SettingsScreen>(ViewDefinition.SETTINGS);
    void openSettings() => get<ViewController>().open<SettingsScreen>(ViewDefinition.SETTINGS);
    /// <summary>
    /// Checks only the object's own active flag, not its parents'.
    /// </summary>
    static bool shown(Component p_component) => p_component.gameObject.activeSelf;

    [Fact]
    public void OpenFadesInAndShowsTheSavedSettings()
    {
        start();
        data.playerData.settings.soundEnabled = false;
        openSettings();
        // The screen starts fully transparent and is opaque after the 1.1 s played below.
        Assert.Equal(0, settings.m_canvasGroup.alpha);
        play(1.1f);
        Assert.Equal((1f, 1f), (settings.m_canvasGroup.alpha, settings.m_background.m_canvasGroup.alpha));
        // Sound shows off because it was changed before opening, so opening reads the current
        // settings; music is still on by default.
        Assert.Equal((true, false), (settings.m_musicToggle.m_isOn, settings.m_soundToggle.m_isOn));
        Assert.Equal("LINK ACCOUNT", settings.m_facebookInfo.text);
        // Online, the account button shows and the no-internet text is hidden.
        Assert.Equal((true, false), (shown(settings.m_solvavanBoyAccountButton), settings.m_noInternetText.activeSelf));
    }

    [Fact]
    public void MusicToggleTurnsMusicOffAndTheAutosaveKeepsIt()
    {
        start();
        openSettings();
        // The toggles are driven by a pointer-down call with null event data.
        settings.m_musicToggle.OnPointerDown(null);
        Assert.False(data.playerData.settings.musicEnabled || AudioController.musicEnabled);
        // Enough time for the autosave to write the local file.
        play(10.5f);
        Assert.False(savedLocally().settings.musicEnabled);
        settings.m_musicToggle.OnPointerDown(null);
        // A second press turns music back on.
        Assert.True(AudioController.musicEnabled);
    }

    [Fact]
    public void SoundToggleMutesTheSoundEffects()
    {
        start();
        openSettings();
        settings.m_soundToggle.OnPointerDown(null);
        // Muting sets the SFX category volume to 0 and clears the saved flag; a second press
        // restores it to 1.
        Assert.Equal((0f, false), (AudioController.GetCategory("SFX").Volume, data.playerData.settings.soundEnabled));
        settings.m_soundToggle.OnPointerDown(null);
        Assert.Equal(1, AudioController.GetCategory("SFX").Volume);
    }

    [Fact]
    public void AccountButtonCreatesAnAccountAndTheAreaShowsTheUserASecondLater()
    {
        start();
        openSettings();
        settings.m_solvavanBoyAccountButton.onClick.Invoke();
        var screen = view<SolvavanAccountScreen>(ViewDefinition.SOLVAVAN_BOY_ACCOUNT_SCREEN);
        Assert.True(shown(screen.m_createAccount));
        create(screen, "ghost", "ghost@example.com", "secret1");
        // Right after the account is created, both the button and the badge are hidden; the badge
        // and the user label only appear after about a second.
        Assert.False(shown(settings.m_solvavanBoyAccountButton) || settings.m_solvavanBadge.activeSelf);
        play(1.1f);
        Assert.True(settings.m_solvavanBadge.activeSelf);
        // The label uses a newline and a rich-text color tag around the user name.
        Assert.Equal("LOGGED IN AS:\n<color=white>ghost", settings.m_solvavanBoyAccountLabel.text);
    }

    [Fact]
    public void FacebookLoginStoresTheTokenAndLinksTheButton()
    {
        start();
        openSettings();
        settings.m_facebookButton.onClick.Invoke();
        var popup = view<FacebookLoginPopup>(ViewDefinition.FACEBOOK_LOGIN);
        Assert.Equal("BACK UP DATA", popup.m_title.text);
        popup.m_loginButton.onClick.Invoke();
        // Logging in closes the popup, disables the Facebook button and stores a non-empty token
        // in the local save.
        Assert.False(shown(popup) || settings.m_facebookButton.interactable);
        Assert.NotEmpty(savedLocally().facebookData.authToken);
        Assert.Equal("ACCOUNT LINKED", settings.m_facebookInfo.text);
    }

    [Fact]
    public void RestorePurchasesShowsTheStoresAnswer()
    {
        start();
        openSettings();
        settings.m_restorePurchasesButton.onClick.Invoke();
        var popup = view<GenericPopupChoice>(ViewDefinition.GENERIC_POPUP_CHOICE);
        Assert.Equal("Success", popup.m_title.text);
        // A restore in the editor succeeds without granting items visually; OK closes the popup.
        Assert.False(get<IAPController>().m_grantItemsVisual);
        popup.m_okButton.onClick.Invoke();
        Assert.False(shown(popup));
    }

    [Fact]
    public void OfflineAndAndroidBranches()
    {
        // Set before start() so that the scene is built offline on Android.
        Application.internetReachability = NetworkReachability.NotReachable;
        Application.platform = RuntimePlatform.Android;
        start();
        openSettings();
        Assert.True(settings.m_noInternetText.activeSelf);
        Assert.False(shown(settings.m_solvavanBoyAccountButton) || shown(settings.m_achievementsButton) || shown(settings.m_restorePurchasesButton));
        // The hidden button's handler still runs when invoked directly, and offline the restore
        // reports "Failed".
        settings.m_restorePurchasesButton.onClick.Invoke();
        Assert.Equal("Failed", view<GenericPopupChoice>(ViewDefinition.GENERIC_POPUP_CHOICE).m_title.text);

        settings.close();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        openSettings();
        // Reopening once online initializes game services and shows achievements; restore
        // purchases stays hidden on Android.
        Assert.True(GameServices.IsInitialized() && shown(settings.m_achievementsButton));
        Assert.False(shown(settings.m_restorePurchasesButton));
    }

    [Fact]
    public void LinksAndAchievementsOpenAndBackClosesWithoutListeners()
    {
        start();
        openSettings();
        foreach (var button in new[] { settings.m_achievementsButton, settings.m_moreGamesButton, settings.m_tomTwitterButton, settings.m_philTwitterButton,
            settings.m_cesarTwitterButton, settings.m_lorriTecButton, settings.m_solvavanBoyStudiosButton })
            button.onClick.Invoke();
        Assert.Contains("GameServices: achievements UI", Debug.lines);
        // Six of the seven buttons open links; Distinct keeps repeated log lines from counting
        // twice.
        Assert.Equal(6, Debug.lines.Distinct().Count(l => l.StartsWith("OpenURL http")));

        settings.m_backButton.onClick.Invoke();
        Assert.False(shown(settings));
        settings.m_musicToggle.OnPointerDown(null);
        // After the back button, the toggle no longer changes the setting, so closing detached the
        // listeners.
        Assert.True(data.playerData.settings.musicEnabled);

        openSettings();
        Input.press(KeyCode.Escape);
        // Escape also closes the screen within a few frames.
        play(0.05f);
        Assert.False(shown(settings));
    }
}
