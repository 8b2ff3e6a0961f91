/*
 * Runs the settings view. On open it attaches handlers, fades the panel and background in over one
 * second, loads the saved music and sound flags into the toggles, and refreshes the account-link
 * and cloud-account areas. The handlers write changes into the player data held by the data
 * controller and into the audio system, or open other views through the view controller and react
 * when those views report back. On Android, restore and achievements are hidden, and achievements
 * reappear only after a game-services login succeeds. The handlers attached in open to this view's
 * controls and to game services are removed again in close, so open and close must alternate.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using DG.Tweening;
using EasyMobile;
using PlayFab;
using PlayFab.ClientModels;

public class SettingsScreen : CnCView
{
    /// <summary>
    /// Set to alpha 0 and faded to 1 over one second each time the view opens.
    /// </summary>
    public CanvasGroup m_canvasGroup;
    public UIBackground m_background;
    public TextMeshProUGUI m_facebookInfo;
    public DownPressToggle m_musicToggle;
    public DownPressToggle m_soundToggle;
    public Button m_achievementsButton;
    public Button m_restorePurchasesButton;
    public Button m_moreGamesButton;
    public Button m_backButton;
    public Button m_tomTwitterButton;
    public Button m_philTwitterButton;
    public Button m_cesarTwitterButton;
    public Button m_lorriTecButton;
    public Button m_solvavanBoyStudiosButton;
    public Button m_facebookButton;
    public Button m_solvavanBoyAccountButton;
    public TextMeshProUGUI m_solvavanBoyAccountLabel;
    public GameObject m_solvavanBadge;
    /// <summary>
    /// Shown only in the offline state of RefreshSolvavanButton; the other two states hide it.
    /// </summary>
    public GameObject m_noInternetText;
    public override void open()
    {
        // The handlers are added on every open rather than once, and removeListeners takes them
        // off in close. A second open without a close between would add each handler twice.
        addListeners();

        // Resetting alpha before the tween makes every open fade in from fully transparent,
        // whatever state the last close left behind.
        m_canvasGroup.alpha = 0.0f;
        m_canvasGroup.DOFade( 1.0f, 1.0f );
        m_background.fade( 0.0f, 1.0f, 1.0f );

        DataController controller = m_controller.getController<DataController> ();
        var playerData = controller.playerData;

        // The toggles start from the saved settings, so the screen reflects the last choices made.
        m_musicToggle.setIsOn( playerData.settings.musicEnabled );
        m_soundToggle.setIsOn( playerData.settings.soundEnabled );
        // This listener is added outside addListeners, but removeListeners still removes it on
        // close.
        m_facebookButton.onClick.AddListener(OnFacebookButton);
        resetFacebookButton();
        RefreshSolvavanButton();

        if (Application.platform == RuntimePlatform.Android)
        {
            m_restorePurchasesButton.gameObject.SetActive(false);
            m_achievementsButton.gameObject.SetActive(false);

            // With no network, game services are not touched at all, and achievements stay hidden
            // for this visit.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                // Both results are subscribed before Init is called, so a result raised during
                // initialization still arrives. Whichever handler runs first removes both
                // subscriptions.
                GameServices.UserLoginSucceeded += OnUserLoginSuccessAndroid;
                GameServices.UserLoginFailed += OnUserLoginFailedAndroid;

                if (!GameServices.IsInitialized())
                {
                    GameServices.Init();
                }
                else
                {
                    // When game services are already initialized, the success handler runs at
                    // once. It removes both subscriptions and shows achievements without waiting
                    // for an event.
                    OnUserLoginSuccessAndroid();
                }
            }
        }
    }

    void OnFacebookButton()
    {
        // resetFacebookButton is hooked to the popup's loginComplete, so the button state is
        // worked out again after a link attempt.
        var fbPopup = m_viewController.open<FacebookLoginPopup>( ViewDefinition.FACEBOOK_LOGIN );
        fbPopup.setPopupInfo("BACK UP DATA","USE FACEBOOK TO BACK UP YOUR SAVED DATA?", "HIGHLY RECOMMENDED!", true, false);
        fbPopup.loginComplete += resetFacebookButton;
    }

    void resetFacebookButton()
    {
        // The button stays clickable only while the stored auth token is null or empty. A stored
        // token disables it and switches the label to the linked text.
        m_facebookButton.interactable =  string.IsNullOrEmpty(m_dataController.playerData.facebookData.authToken);

        if (m_facebookButton.interactable)
            m_facebookInfo.text = "LINK ACCOUNT";
        else
            m_facebookInfo.text = "ACCOUNT LINKED";
    }
    
    /// <summary>
    /// Runs on a successful game-services login, or directly from open. It removes both login
    /// handlers before showing achievements, so later login events have no effect here.
    /// </summary>
    void OnUserLoginSuccessAndroid()
    {
        GameServices.UserLoginSucceeded -= OnUserLoginSuccessAndroid;
        GameServices.UserLoginFailed -= OnUserLoginFailedAndroid;

        m_achievementsButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// A failed login leaves achievements hidden and only removes both handlers.
    /// </summary>
    void OnUserLoginFailedAndroid()
    {
        GameServices.UserLoginSucceeded -= OnUserLoginSuccessAndroid;
        GameServices.UserLoginFailed -= OnUserLoginFailedAndroid;
    }

    public override void close()
    {
        removeListeners();
        base.close();
    }

    void Update()
    {
        // The back flag is checked every frame and leads to the same close as the on-screen back
        // button.
        if (backButtonPressed)
        {
            OnBackButton();
        }
    }

    /// <summary>
    /// Called when the account screen exits. It hides the badge, label and button at once, then
    /// runs RefreshSolvavanButton one second later to choose what to show.
    /// </summary>
    void RefreshSolvavanButtonWithDelay ()
    {
        m_solvavanBadge.SetActive(false);
        Utils.setActive(m_solvavanBoyAccountLabel, false);
        Utils.setActive(m_solvavanBoyAccountButton, false);
        DOVirtual.DelayedCall(1.0f, RefreshSolvavanButton);
    }

    /// <summary>
    /// Picks one of three states, in this order: offline shows only the no-internet text; a
    /// logged-in client with cloud save set up shows the badge and the username label; otherwise
    /// only the account button shows. Reachability is checked first, so a logged-in player with no
    /// network still sees the offline state.
    /// </summary>
    void RefreshSolvavanButton ()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            m_solvavanBadge.SetActive(false);
            Utils.setActive(m_solvavanBoyAccountLabel, false);
            Utils.setActive(m_solvavanBoyAccountButton, false);
            m_noInternetText.SetActive(true);
        }
        else if (PlayFabClientAPI.IsClientLoggedIn() && m_dataController.IsCloudSaveSetup())
        {
            m_solvavanBadge.SetActive(true);
            Utils.setActive(m_solvavanBoyAccountButton, false);
            Utils.setActive(m_solvavanBoyAccountLabel, true);
            // The rich-text colour tag draws the username on the second line in white.
            m_solvavanBoyAccountLabel.text = string.Format("LOGGED IN AS:\n<color=white>{0}", m_dataController.playerData.username);
            m_noInternetText.SetActive(false);
        }
        else
        {
            m_solvavanBadge.SetActive(false);
            Utils.setActive(m_solvavanBoyAccountLabel, false);
            Utils.setActive(m_solvavanBoyAccountButton, true);
            m_noInternetText.SetActive(false);
        }
    }

    void addListeners()
    {
        m_musicToggle.addOnClickAction( OnMusicToggle );
        m_soundToggle.addOnClickAction( OnSoundToggle );
        m_achievementsButton.onClick.AddListener( OnAchievementsButton );
        m_restorePurchasesButton.onClick.AddListener(OnRestorePurchasesButton);
        m_moreGamesButton.onClick.AddListener( OnMoreGamesButton );
        m_backButton.onClick.AddListener( OnBackButton );
        m_tomTwitterButton.onClick.AddListener( OnTomTwitterButton );
        m_philTwitterButton.onClick.AddListener( OnPhilTwitterButton );
        m_cesarTwitterButton.onClick.AddListener( OnCesarTwitterButton );
        m_lorriTecButton.onClick.AddListener( OnLorriTecTwitterButton );
        m_solvavanBoyStudiosButton.onClick.AddListener( OnSolvavanBoyStudiosButton );
        m_solvavanBoyAccountButton.onClick.AddListener( SolvavanBoyAccountButton );
    }

    /// <summary>
    /// Also removes the link-button listener added in open and both game-services handlers.
    /// Removing a delegate that is not attached does nothing, so this holds even after a login
    /// handler has already detached itself.
    /// </summary>
    void removeListeners()
    {
        m_musicToggle.removeOnClickAction( OnMusicToggle );
        m_soundToggle.removeOnClickAction( OnSoundToggle );
        m_achievementsButton.onClick.RemoveListener( OnAchievementsButton );
        m_restorePurchasesButton.onClick.RemoveListener(OnRestorePurchasesButton);
        m_moreGamesButton.onClick.RemoveListener( OnMoreGamesButton );
        m_backButton.onClick.RemoveListener( OnBackButton );
        m_tomTwitterButton.onClick.RemoveListener( OnTomTwitterButton );
        m_philTwitterButton.onClick.RemoveListener( OnPhilTwitterButton );
        m_cesarTwitterButton.onClick.RemoveListener( OnCesarTwitterButton );
        m_lorriTecButton.onClick.RemoveListener( OnLorriTecTwitterButton );
        m_solvavanBoyStudiosButton.onClick.RemoveListener( OnSolvavanBoyStudiosButton );
        m_solvavanBoyAccountButton.onClick.RemoveListener( SolvavanBoyAccountButton );
        m_facebookButton.onClick.RemoveListener( OnFacebookButton );
        GameServices.UserLoginSucceeded -= OnUserLoginSuccessAndroid;
        GameServices.UserLoginFailed -= OnUserLoginFailedAndroid;
    }

    /// <summary>
    /// Changes the in-memory player settings and passes the same flag to the music system; nothing
    /// here saves it.
    /// </summary>
    void OnMusicToggle( bool p_on ) {

        DataController controller = m_controller.getController<DataController>();
        var playerData = controller.playerData;
        playerData.settings.musicEnabled = p_on;

        AudioController.EnableMusic(playerData.settings.musicEnabled);
    }

    void OnSoundToggle( bool p_on )
    {
        // Sound is switched by the SFX category volume alone: on gives 1.0, off gives 0.0.
        AudioCategory sfx = AudioController.GetCategory( "SFX" );
        sfx.Volume = p_on ? 1.0f : 0.0f;

        DataController controller = m_controller.getController<DataController>();
        var playerData = controller.playerData;
        playerData.settings.soundEnabled = p_on;
    }

    void SolvavanBoyAccountButton ()
    {
        var accountScreen = m_viewController.open<SolvavanAccountScreen>(ViewDefinition.SOLVAVAN_BOY_ACCOUNT_SCREEN);
        accountScreen.showCreateAccountDialogue(false);
        // Removing before adding leaves exactly one refresh subscription on the account screen,
        // even if this button is pressed many times.
        accountScreen.Exit -= this.RefreshSolvavanButtonWithDelay;
        accountScreen.Exit += this.RefreshSolvavanButtonWithDelay;
    }

    void OnAchievementsButton()
    {
        GameServices.ShowAchievementsUI();
    }

    void OnRestorePurchasesButton()
    {
        // The grant-visual flag on the purchase controller is cleared before the restore starts.
        m_iapController.m_grantItemsVisual = false;

        // Both result handlers are attached before the request goes out, and each one removes
        // both. As a result, one restore produces exactly one popup.
        InAppPurchasing.RestoreCompleted += OnRestoreComplete;
        InAppPurchasing.RestoreFailed += OnRestoreFailed;

        InAppPurchasing.RestorePurchases();
    }

    void OnRestoreComplete()
    {
        InAppPurchasing.RestoreCompleted -= OnRestoreComplete;
        InAppPurchasing.RestoreFailed -= OnRestoreFailed;

        var popup = m_viewController.open<GenericPopupChoice>( ViewDefinition.GENERIC_POPUP_CHOICE );
        popup.setPopupInfo("Success", "Purchases have been restored!", false);
    }

    void OnRestoreFailed()
    {
        InAppPurchasing.RestoreCompleted -= OnRestoreComplete;
        InAppPurchasing.RestoreFailed -= OnRestoreFailed;

        var popup = m_viewController.open<GenericPopupChoice>( ViewDefinition.GENERIC_POPUP_CHOICE );
        popup.setPopupInfo("Failed", "Failed to restore purchases.", false);
    }

    void OnMoreGamesButton()
    {
        Application.OpenURL( "http://www.publisher.example/" );
    }

    void OnBackButton()
    {
        m_viewController.close( ViewDefinition.SETTINGS );
    }

    /// <summary>
    /// This and the handlers below each open one fixed external profile page in the browser.
    /// </summary>
    void OnTomTwitterButton()
    {
        Application.OpenURL( "https://twitter.com/example_programmer" );
    }

    void OnPhilTwitterButton()
    {
        Application.OpenURL( "https://twitter.com/example_artist" );
    }

    void OnCesarTwitterButton()
    {
        Application.OpenURL( "https://twitter.com/example_musician" );
    }

    void OnLorriTecTwitterButton()
    {
        Application.OpenURL( "https://twitter.com/example_publisher" );
    }

    void OnSolvavanBoyStudiosButton()
    {
        Application.OpenURL( "https://twitter.com/example_studio" );
    }
}
