/*
 * Base for views that need the application and its view, data and IAP controllers. initialize is
 * called for each view by ViewController.initializeViews during ApplicationController.Start and
 * fetches these; subclasses call base.initialize before wiring their buttons.
 */
using UnityEngine;

public class CnCView : View
{
    protected ApplicationController m_controller;
    protected ViewController m_viewController;
    protected DataController m_dataController;
    protected IAPController m_iapController;

    // the device's back key
    protected bool backButtonPressed
    {
        get { return Input.GetKeyDown(KeyCode.Escape); }
    }

    public virtual void initialize(ApplicationController p_controller)
    {
        m_controller = p_controller;
        m_viewController = p_controller.getController<ViewController>();
        m_dataController = p_controller.getController<DataController>();
        m_iapController = p_controller.getController<IAPController>();
    }
}
