/*
 * A popup that logs the player in with Facebook when its button is pressed, asking only for the
 * public profile. On the result it stores the access token in the player data, saves, raises
 * loginComplete and then closes itself through the ViewController.
 */
using System;
using UnityEngine.UI;
using TMPro;
using Facebook.Unity;

public class FacebookLoginPopup : CnCView
{
    public TextMeshProUGUI m_title;
    public TextMeshProUGUI m_message;
    public TextMeshProUGUI m_note;
    public Button m_loginButton;

    /// <summary>
    /// Starts with an empty handler, so raising it with no subscriber does not throw.
    /// </summary>
    public event Action loginComplete = () => { };

    public override void initialize(ApplicationController p_controller)
    {
        base.initialize(p_controller);
        m_loginButton.onClick.AddListener(OnLogin);
    }

    public void setPopupInfo(string p_title, string p_message, string p_note, bool p_showNote, bool p_choice)
    {
        m_title.text = p_title;
        m_message.text = p_message;
        m_note.text = p_note;
    }

    void OnLogin()
    {
        FB.LogInWithReadPermissions(new[] { "public_profile" }, OnLoginResult);
    }

    void OnLoginResult(LoginResult p_result)
    {
        m_dataController.playerData.facebookData.authToken = p_result.AccessToken.TokenString;
        m_dataController.save(true);
        loginComplete();
        m_viewController.close(ViewDefinition.FACEBOOK_LOGIN);
    }
}
