/*
 * Hosts three panels for creating an account, logging in and resetting a password, and shows one
 * of them at a time. initialize connects each panel's events to handlers here, so it must run
 * before any panel is used. Registration and password reset call PlayFab directly. Login goes
 * through the data controller, whose LoadComplete and Error events are attached for that one
 * attempt and removed on success or on any error. A successful login or registration ends in
 * OnExit, which raises Exit for whoever opened the screen and then closes the view.
 */
using System;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using EasyMobile;
public class SolvavanAccountScreen : CnCView
{
    public SolvavanAccountLoginView m_login;
    public SolvavanCreateAccountView m_createAccount;
    public SolvavanAccountForgotPassword m_forgotPassword;
    /// <summary>
    /// Each event starts with an empty handler, so it can be raised without a null check even when
    /// nothing has subscribed.
    /// </summary>
    public event Action<RegisterPlayFabUserResult> RegisterPlayFabUser = ( p_result ) => { };
    public event Action<PlayFabError> Error = ( p_error ) => { };
    public event Action Exit = () => { };

    public override void initialize(ApplicationController p_controller)
    {
        base.initialize(p_controller);
        m_createAccount.initialize();
        m_login.initialize();
        m_forgotPassword.initialize();

        m_createAccount.Exit += OnExit;
        m_createAccount.HasAccount += OnHasAccount;
        m_createAccount.PrivacyPolicy += OnPrivacyPolicy;
        m_createAccount.CreateAccount += OnCreateAccount;
        m_login.Exit += OnExit;
        m_login.Login += OnLogin;
        m_login.PrivacyPolicy += OnPrivacyPolicy;
        m_login.SwitchToCreateAccount += SwitchToCreateAccount;
        m_login.ForgotPassword += OnForgotPassword;
        // Leaving the reset panel goes back to login instead of closing the whole screen.
        m_forgotPassword.Exit += OnHasAccount;
        m_forgotPassword.PrivacyPolicy += OnPrivacyPolicy;
        m_forgotPassword.ResetPassword += OnResetPassword;
    }

    /// <summary>
    /// This method and the two below each make one panel active and the other two inactive.
    /// </summary>
    public void showCreateAccountDialogue(bool p_animate)
    {
        if (p_animate == false)
        {
            Utils.setActive(m_createAccount, true);
            Utils.setActive(m_login, false);
            Utils.setActive(m_forgotPassword, false);
        }
        else
        {
            Utils.setActive(m_createAccount, true);
            Utils.setActive(m_login, false);
            Utils.setActive(m_forgotPassword, false);
        }
    }

    public void showLoginDialogue(bool p_animate)
    {
        if (p_animate == false)
        {
            Utils.setActive(m_createAccount, false);
            Utils.setActive(m_login, true);
            Utils.setActive(m_forgotPassword, false);
        }
        else
        {
            Utils.setActive(m_createAccount, false);
            Utils.setActive(m_login, true);
            Utils.setActive(m_forgotPassword, false);
        }
    }

    public void showForgotPassword(bool p_animate)
    {
        if (p_animate == false)
        {
            Utils.setActive(m_createAccount, false);
            Utils.setActive(m_login, false);
            Utils.setActive(m_forgotPassword, true);
        }
        else
        {
            Utils.setActive(m_createAccount, false);
            Utils.setActive(m_login, false);
            Utils.setActive(m_forgotPassword, true);
        }
    }

    /// <summary>
    /// The form values go into player data first, and the request is then built from player data.
    /// The typed values therefore stay there even if registration fails. The username also serves
    /// as the display name.
    /// </summary>
    public void OnCreateAccount()
    {
        m_dataController.playerData.username = m_createAccount.m_userNameField.m_inputField.text;
        m_dataController.playerData.email = m_createAccount.m_emailField.m_inputField.text;
        m_dataController.playerData.password = m_createAccount.m_passwordField.m_inputField.text;

        var registerData = new RegisterPlayFabUserRequest();
        registerData.DisplayName = m_dataController.playerData.username;
        registerData.Username = m_dataController.playerData.username;
        registerData.Email = m_dataController.playerData.email;
        registerData.Password = m_dataController.playerData.password;
        registerData.TitleId = "YOUR_TITLE_ID";
        // Asks for the player's user data to come back in the combined info with the result.
        registerData.InfoRequestParameters = new GetPlayerCombinedInfoRequestParams();
        registerData.InfoRequestParameters.GetUserData = true;

        PlayFabClientAPI.RegisterPlayFabUser(registerData, OnRegisterPlayFabUserSuccess, OnPlayFabError);
    }
    /// <summary>
    /// The credentials are copied into player data for the data controller to use. The two handlers
    /// attached here are removed by whichever of OnLoginSuccessful or OnPlayFabError runs first.
    /// </summary>
    private void OnLogin()
    {
        m_dataController.playerData.email = m_login.m_emailField.m_inputField.text;
        m_dataController.playerData.password = m_login.m_passwordField.m_inputField.text;
		m_dataController.LoadComplete += OnLoginSuccessful;
        m_dataController.Error += OnPlayFabError;
        m_dataController.LoginSolvavanAccount();
    }

    /// <summary>
    /// Sends a recovery email for the entered address. On success the login panel is shown;
    /// failures go to OnPlayFabError.
    /// </summary>
    private void OnResetPassword()
    {
        var resetRequest = new SendAccountRecoveryEmailRequest();
        resetRequest.Email = m_forgotPassword.m_emailField.m_inputField.text;
        resetRequest.TitleId = "YOUR_TITLE_ID";
		PlayFabClientAPI.SendAccountRecoveryEmail(resetRequest, OnResetSuccessful, OnPlayFabError);
    }

    private void OnResetSuccessful(SendAccountRecoveryEmailResult p_result)
    {
        NativeUI.Alert("Recovery Email Sent 🐙", "A recovery email sent, follow the steps to change your password.");
        this.showLoginDialogue(true);
    }

    private void OnLoginSuccessful()
    {
		m_dataController.LoadComplete -= OnLoginSuccessful;
		m_dataController.Error -= OnPlayFabError;

        // Once loading has finished, the login fields are copied into player data again before the
        // screen exits.
        m_dataController.playerData.email = m_login.m_emailField.m_inputField.text;
        m_dataController.playerData.password = m_login.m_passwordField.m_inputField.text;
        OnExit();
        
    }

    private void OnRegisterPlayFabUserSuccess(PlayFab.ClientModels.RegisterPlayFabUserResult p_result)
    {
        NativeUI.Alert("Solvavan Account Created 🐙", "Your save files will now be backed up across all devices.");

        // Subscribers hear the result before the data controller records the new account and the
        // view closes.
        RegisterPlayFabUser(p_result);

        m_dataController.CreatedAccount(p_result);
        this.OnExit();
    }

    /// <summary>
    /// The login handlers are removed here for every error, including registration and reset
    /// errors; removing a handler that is not attached does nothing. The error is then raised on
    /// Error and passed to each panel's OnError.
    /// </summary>
    private void OnPlayFabError(PlayFabError p_error)
    {
       m_dataController.LoadComplete -= OnLoginSuccessful;
       m_dataController.Error -= OnPlayFabError;
       Error(p_error); 
       m_createAccount.OnError(p_error);
       m_login.OnError(p_error);
       m_forgotPassword.OnError(p_error);
    }

    /// <summary>
    /// Exit is raised before the close, so listeners such as the settings view run while this view
    /// is still open.
    /// </summary>
    private void OnExit()
    {
        this.Exit();
        m_viewController.close(ViewDefinition.SOLVAVAN_BOY_ACCOUNT_SCREEN);
    }

    private void OnHasAccount()
    {
        this.showLoginDialogue(true);
    }

    private void SwitchToCreateAccount()
    {
        this.showCreateAccountDialogue(true);
    }

    private void OnPrivacyPolicy()
    {
        Application.OpenURL("http://www.publisher.example/#policy");
    }

	void OnForgotPassword ()
	{
        this.showForgotPassword(true);
	}
}
