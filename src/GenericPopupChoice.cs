/*
 * A title-and-message popup; setPopupInfo fills the texts, and the OK button, wired in initialize,
 * closes it through the ViewController.
 */
using UnityEngine.UI;
using TMPro;

public class GenericPopupChoice : CnCView
{
    public TextMeshProUGUI m_title;
    public TextMeshProUGUI m_message;
    public Button m_okButton;

    public override void initialize(ApplicationController p_controller)
    {
        base.initialize(p_controller);
        m_okButton.onClick.AddListener(() => m_viewController.close(ViewDefinition.GENERIC_POPUP_CHOICE));
    }

    public void setPopupInfo(string p_title, string p_message, bool p_choice)
    {
        m_title.text = p_title;
        m_message.text = p_message;
    }
}
