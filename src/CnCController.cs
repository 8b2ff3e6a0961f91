/// <summary>
/// Base for controllers that use the data, game and transition controllers, which initialize
/// fetches through the ApplicationController; an override must call base.initialize first.
/// </summary>
public class CnCController : Controller
{
    protected DataController m_dataController;
    protected GameController m_gameController;
    protected TransitionController m_transitionController;

    public override void initialize()
    {
        m_dataController = m_controller.getController<DataController>();
        m_gameController = m_controller.getController<GameController>();
        m_transitionController = m_controller.getController<TransitionController>();
    }
}
