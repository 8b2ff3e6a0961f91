/*
 * Slides a popup up from below the screen over a fading backdrop and offers exit or login. Exiting
 * only sets a flag. Update closes the popup and raises Exit once that flag is set and the data
 * controller reports its data as loaded. Login clears the loaded flag and opens the account screen
 * on its create-account panel. That screen's Exit sets the same flag, so after a login the popup
 * waits for a fresh load before it closes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CnControls;

public class SolvavanAccountSignUpPopup : CnCView
{
	public const float ANIMATION_TIME = 1.0f;
    public Button m_exitButton;
    public Button m_loginButton;
	public RectTransform m_container;
    public CanvasGroup m_background;

    private Tweener m_containerMove;
	private Tweener m_backgroundFade;

    public event System.Action Exit = () => { };
    /// <summary>
    /// Set by the exit button or by the account screen's Exit; Update reads it and clears it.
    /// </summary>
    private bool m_shouldExit;

    public override void initialize(ApplicationController p_controller)
    {
        base.initialize(p_controller);
        m_exitButton.onClick.AddListener(this.OnExit);
        m_loginButton.onClick.AddListener(this.OnLogin);
        m_shouldExit = false;
    }

    private void OnExit()
    {
        m_shouldExit = true;
    }

    private void OnLogin()
    {
        m_dataController.m_dataLoaded = false;
        var accountScreen = m_viewController.open<SolvavanAccountScreen>(ViewDefinition.SOLVAVAN_BOY_ACCOUNT_SCREEN);
        accountScreen.Exit += this.OnExit;
        accountScreen.showCreateAccountDialogue(false);
    }

    private void Update()
    {
        if (m_shouldExit && m_dataController.m_dataLoaded)
        {
            m_shouldExit = false;
            m_viewController.close(ViewDefinition.SOLVAVAN_BOY_ACCOUNT_SIGN_UP);
            Exit();
        }
    }

    public override void open()
    {
        // The designed resting position is read before the container is moved off-screen, and it
        // becomes the tween target.
        float finalYPos = m_container.anchoredPosition.y;
        m_container.anchoredPosition = new Vector2(m_container.anchoredPosition.x, getOutYPos());
        m_background.alpha = 0.0f;
		m_containerMove = m_container.DOAnchorPosY(finalYPos, SolvavanAccountSignUpPopup.ANIMATION_TIME).SetEase(Ease.OutBack);
		m_backgroundFade = m_background.DOFade(1.0f, SolvavanAccountSignUpPopup.ANIMATION_TIME);
    }

	public override void close ()
	{
		// A running intro tween is completed at once, so the outro starts from the final on-screen
		// pose.
		if (m_containerMove != null && m_containerMove.IsActive())
		{
			m_containerMove.Kill(true);
		}

		if (m_backgroundFade != null && m_backgroundFade.IsActive())
		{
			m_backgroundFade.Kill(true);
		}

        m_container.DOAnchorPosY(getOutYPos(), SolvavanAccountSignUpPopup.ANIMATION_TIME).SetEase(Ease.InBack);
        // The base close runs only after the one-second fade-out ends.
        m_background.DOFade(0.0f, ANIMATION_TIME).OnComplete(() => { base.close(); });
	}

    /// <summary>
    /// Puts the container's centre half its height below the bottom edge. For example, screen
    /// height 1920 and container height 600 give -960 - 300 = -1260.
    /// </summary>
    float getOutYPos()
    {
        return -(m_viewController.targetScreenSize.y * 0.5f) - m_container.sizeDelta.y * 0.5f;
    }
}
