/*
 * The forgot-password dialogue: on top of the shared exit and privacy buttons, its reset button
 * raises ResetPassword.
 */
using System;
using UnityEngine.UI;

public class SolvavanAccountForgotPassword : SolvavanAccountDialogue
{
    public SolvavanInputField m_emailField;
    public Button m_resetButton;

    public event Action ResetPassword = () => { };

    public override void initialize()
    {
        base.initialize();
        m_resetButton.onClick.AddListener(() => ResetPassword());
    }
}
