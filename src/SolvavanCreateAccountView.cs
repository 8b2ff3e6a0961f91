/*
 * The sign-up dialogue: after the shared buttons, its create-account button raises CreateAccount
 * and its has-account button raises HasAccount; the three input fields are left for the handler of
 * those events to read.
 */
using System;
using UnityEngine.UI;

public class SolvavanCreateAccountView : SolvavanAccountDialogue
{
    public SolvavanInputField m_userNameField;
    public SolvavanInputField m_emailField;
    public SolvavanInputField m_passwordField;
    public Button m_createAccountButton;
    public Button m_hasAccountButton;

    public event Action CreateAccount = () => { };
    public event Action HasAccount = () => { };

    public override void initialize()
    {
        base.initialize();
        m_createAccountButton.onClick.AddListener(() => CreateAccount());
        m_hasAccountButton.onClick.AddListener(() => HasAccount());
    }
}
