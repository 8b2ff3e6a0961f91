/*
 * Runs the scene's start-up order and holds the controller list through which controllers find
 * each other. Awake gives every controller its two links, then calls onApplicationAwake on each.
 * Start calls initialize on all of them, initializes the views, calls onApplicationStart on all
 * and opens the splash. Update closes the splash once it has finished and the data has loaded.
 */
using UnityEngine;

// The start: wakes the scene's controllers, initializes them and the views, and shows the splash until the data is loaded.
public class ApplicationController : MonoBehaviour
{
    private Controller[] m_controllers;
    private SplashScreen m_splash;

    private void Awake()
    {
        m_controllers = FindObjectsOfType<Controller>();
        foreach (Controller controller in m_controllers)
        {
            controller.m_controller = this;
            // m_controllers is already filled above, so the StateController can be found here
            // before any controller has run its own hooks.
            controller.m_stateController = getController<StateController>();
        }

        foreach (Controller controller in m_controllers)
            controller.onApplicationAwake();
    }

    private void Start()
    {
        foreach (Controller controller in m_controllers)
            controller.initialize();

        ViewController viewController = getController<ViewController>();
        viewController.initializeViews(this);

        foreach (Controller controller in m_controllers)
            controller.onApplicationStart();

        m_splash = viewController.open<SplashScreen>(ViewDefinition.SPLASH);
    }

    private void Update()
    {
        if (m_splash != null && m_splash.m_finished && getController<DataController>().m_dataLoaded)
        {
            m_splash = null;
            getController<ViewController>().close(ViewDefinition.SPLASH);
        }
    }

    public T getController<T>() where T : Controller
    {
        foreach (Controller controller in m_controllers)
            if (controller is T found) return found;
        // Gives null when no controller is a T; when several are, the first in FindObjectsOfType's
        // order wins.
        return null;
    }
}
