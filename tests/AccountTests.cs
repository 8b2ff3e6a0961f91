/*
 * Exercises the account screen and its sign-up and recovery popups by pressing their buttons and
 * filling their fields, then checks the PlayFabClientAPI.accounts list, the player data, the view
 * states and Debug.lines. The dialogues property writes the visibility of the create, login and
 * forgot-password dialogues as three digits, so "010" means only login shows. Each test starts the
 * game before opening a view; createAccountElsewhere makes an account holding 77 souls, then moves
 * to a new device and starts again, so later steps meet an account that already exists on the
 * server.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using Xunit;

public class AccountTests : GameTest
{
    /// <summary>
    /// A property, so each use calls view&lt;&gt; again rather than holding one reference.
    /// </summary>
    SolvavanAccountScreen screen => view<SolvavanAccountScreen>(ViewDefinition.SOLVAVAN_BOY_ACCOUNT_SCREEN);

    SolvavanAccountScreen openAccountScreen()
    {
        // After this call the tests expect the create dialogue alone to show ("100").
        get<ViewController>().open<SolvavanAccountScreen>(ViewDefinition.SOLVAVAN_BOY_ACCOUNT_SCREEN).showCreateAccountDialogue(false);
        return screen;
    }

    // which of the create, login and forgot dialogues show
    string dialogues => string.Concat(new SolvavanAccountDialogue[] { screen.m_createAccount, screen.m_login, screen.m_forgotPassword }.Select(d => d.gameObject.activeSelf ? 1 : 0));

    // an account with souls, made on another device
    void createAccountElsewhere()
    {
        start();
        // These 77 souls are what the recovery test expects back after logging in from the new
        // device.
        data.playerData.souls = 77;
        create(openAccountScreen(), "ghost", "ghost@example.com", "secret1");
        newDevice();
        start();
    }

    [Fact]
    public void CreateAccountSavesToItAndTheNextStartLogsInByEmail()
    {
        start();
        data.playerData.souls = 77;
        openAccountScreen();
        Assert.Equal("100", dialogues);
        bool exited = false;
        string registered = null;
        screen.Exit += () => exited = true;
        // The handler keeps the PlayFabId of the registered user so it can be matched to the
        // stored account.
        screen.RegisterPlayFabUser += p_result => registered = p_result.PlayFabId;

        create(screen, "ghost", "ghost@example.com", "secret1");
        PlayFabAccount account = PlayFabClientAPI.accounts.Single(a => a.Email == "ghost@example.com");
        Assert.Equal(account.PlayFabId, registered);
        Assert.Equal(account.PlayFabId, data.playerData.playFabId);
        Assert.Equal(77, savedOn(account).souls);
        // The password must not appear in the save stored on the account.
        Assert.DoesNotContain("secret1", account.Data[SAVE_KEY]);
        Assert.Contains(Debug.lines, l => l.StartsWith("Alert: Solvavan Account Created"));
        // A successful create closes the screen, raises Exit and leaves cloud save set up.
        Assert.True(exited && !screen.gameObject.activeSelf && data.IsCloudSaveSetup());

        play(10.5f);
        start();
        start();
        Assert.Contains("LOGGING ON USING THE SOLVAVAN ACCOUNT:ghost@example.com", Debug.lines);
        Assert.True(data.IsCloudSaveSetup());
    }

    [Fact]
    public void ServerMistakesShowInEveryDialogueAndKeepTheScreenOpen()
    {
        createAccountElsewhere();
        openAccountScreen();
        PlayFabError error = null;
        screen.Error += p_error => error = p_error;
        // A failure must copy its message into all three dialogues, not only the one in use, and
        // keep the screen open.
        void check(PlayFabErrorCode p_code)
        {
            Assert.Equal(p_code, error.Error);
            Assert.All(new SolvavanAccountDialogue[] { screen.m_createAccount, screen.m_login, screen.m_forgotPassword }, d => Assert.Equal(error.ErrorMessage, d.m_errorText.text));
            Assert.True(screen.gameObject.activeSelf);
        }

        // The email already belongs to the account from createAccountElsewhere, so a second create
        // fails even under another name.
        create(screen, "other", "ghost@example.com", "secret1"); check(PlayFabErrorCode.EmailAddressNotAvailable);
        login(screen, "ghost@example.com", "wrong12"); check(PlayFabErrorCode.InvalidUsernameOrPassword);
        Assert.False(data.IsCloudSaveSetup());
    }

    [Fact]
    public void ForgotPasswordSendsTheMailAndReturnsToLogin()
    {
        createAccountElsewhere();
        openAccountScreen().m_createAccount.m_hasAccountButton.onClick.Invoke();
        screen.m_login.m_forgotPasswordButton.onClick.Invoke();
        screen.m_forgotPassword.m_emailField.m_inputField.text = "nobody@example.com";
        screen.m_forgotPassword.m_resetButton.onClick.Invoke();
        // An unknown email gives an error message and the forgot dialogue stays alone on screen.
        Assert.NotEmpty(screen.m_forgotPassword.m_errorText.text);
        Assert.Equal("001", dialogues);

        screen.m_forgotPassword.m_emailField.m_inputField.text = "ghost@example.com";
        screen.m_forgotPassword.m_resetButton.onClick.Invoke();
        // A known email sends the mail, shown by the logged alert, and switches back to the login
        // dialogue.
        Assert.Contains(Debug.lines, l => l.StartsWith("Alert: Recovery Email Sent"));
        Assert.Equal("010", dialogues);
    }

    [Fact]
    public void ButtonsSwitchDialoguesOpenThePolicyAndExit()
    {
        start();
        openAccountScreen().m_createAccount.m_hasAccountButton.onClick.Invoke();
        screen.m_login.m_createAccountButton.onClick.Invoke();
        Assert.Equal("100", dialogues);
        screen.m_createAccount.m_hasAccountButton.onClick.Invoke();
        screen.m_login.m_forgotPasswordButton.onClick.Invoke();
        Assert.Equal("001", dialogues);
        screen.m_forgotPassword.m_exitButton.onClick.Invoke();
        Assert.Equal("010", dialogues);
        screen.m_login.m_privacyPolicyButton.onClick.Invoke();
        // Application.OpenURL only logs the link, so the policy button is checked through
        // Debug.lines.
        Assert.Contains("OpenURL http://www.publisher.example/#policy", Debug.lines);
        screen.m_login.m_exitButton.onClick.Invoke();
        Assert.False(screen.gameObject.activeSelf);
    }

    // the popup slides in; its login opens the account screen on a dialogue; it closes once that screen has exited with
    // the data loaded, and on its other button
    void checkPopup(ViewDefinition p_popup, CanvasGroup p_background, Button p_login, Button p_exit, string p_dialogue, Action p_signIn)
    {
        var popup = get<ViewController>().open<View>(p_popup);
        // 1.1 seconds lets the slide-in end, so the background alpha has reached 1.
        play(1.1f);
        Assert.Equal(1, p_background.alpha, 3);
        p_login.onClick.Invoke();
        Assert.Equal(p_dialogue, dialogues);
        // The login button opened the account screen, so p_signIn works on screen.
        p_signIn();
        play(1.1f);
        Assert.False(popup.gameObject.activeSelf);

        // The popup is opened again to check its other button alone.
        get<ViewController>().open<View>(p_popup);
        p_exit.onClick.Invoke();
        play(1.1f);
        Assert.False(popup.gameObject.activeSelf);
    }

    [Fact]
    public void SignUpPopupClosesOnceTheAccountIsCreatedOrOnExit()
    {
        start();
        var popup = view<SolvavanAccountSignUpPopup>(ViewDefinition.SOLVAVAN_BOY_ACCOUNT_SIGN_UP);
        int exits = 0;
        popup.Exit += () => exits++;
        checkPopup(ViewDefinition.SOLVAVAN_BOY_ACCOUNT_SIGN_UP, popup.m_background, popup.m_loginButton, popup.m_exitButton, "100", () => create(screen, "ghost", "ghost@example.com", "secret1"));
        // Two exits: one after the account was created, one from the exit button.
        Assert.Equal(2, exits);
    }

    // logging in on another device, through the recovery popup
    [Fact]
    public void RecoveryPopupLogsInLoadingTheAccountsDataOrClosesOnNewGame()
    {
        createAccountElsewhere();
        var popup = view<SolvavanBoyRecoveryPopup>(ViewDefinition.SOLVAVAN_BOY_ACCOUNT_RECOVERY);
        int exits = 0;
        popup.Exit += () => exits++;
        checkPopup(ViewDefinition.SOLVAVAN_BOY_ACCOUNT_RECOVERY, popup.m_background, popup.m_loginButton, popup.m_newGameButton, "010", () => login(screen, "ghost@example.com", "secret1"));
        // The login must load the account's 77 souls and keep its email and password in the player
        // data.
        Assert.Equal((2, 77, "ghost@example.com", "secret1"), (exits, data.playerData.souls, data.playerData.email, data.playerData.password));
    }
}
