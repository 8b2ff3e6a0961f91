/*
 * The login dialogue: initialize wires the shared buttons through base.initialize, then maps the
 * login, create-account and forgot-password buttons to events that a listener subscribes to.
 */
using System;
using UnityEngine.UI;

public class SolvavanAccountLoginView : SolvavanAccountDialogue
{
    public SolvavanInputField m_emailField;
    public SolvavanInputField m_passwordField;
    public Button m_loginButton;
    public Button m_createAccountButton;
    public Button m_forgotPasswordButton;

    /// <summary>
    /// Each event starts with an empty handler, so a click with no subscriber does not throw.
    /// </summary>
    public event Action Login = () => { };
    public event Action SwitchToCreateAccount = () => { };
    public event Action ForgotPassword = () => { };

    public override void initialize()
    {
        base.initialize();
        m_loginButton.onClick.AddListener(() => Login());
        m_createAccountButton.onClick.AddListener(() => SwitchToCreateAccount());
        m_forgotPasswordButton.onClick.AddListener(() => ForgotPassword());
    }
}
