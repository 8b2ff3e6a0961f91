using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PlayFab;

// a text input of the account dialogues
public class SolvavanInputField : MonoBehaviour
{
    public TMP_InputField m_inputField;
}

// what the three dialogues of the account screen share: exit, privacy policy and the error text
public class SolvavanAccountDialogue : MonoBehaviour
{
    public Button m_exitButton;
    public Button m_privacyPolicyButton;
    public TextMeshProUGUI m_errorText;

    public event Action Exit = () => { };
    public event Action PrivacyPolicy = () => { };

    public virtual void initialize()
    {
        m_exitButton.onClick.AddListener(() => Exit());
        m_privacyPolicyButton.onClick.AddListener(() => PrivacyPolicy());
        m_errorText.text = "";
    }

    public void OnError(PlayFabError p_error)
    {
        m_errorText.text = p_error.ErrorMessage;
    }
}
