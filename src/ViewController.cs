/*
 * Opens and closes views by ViewDefinition, using the enum's value as an index into m_views. open
 * activates the view, calls its open and casts it to T, which throws if the view there is not a T;
 * open<SplashScreen>(SPLASH) returns m_views[0].
 */
using UnityEngine;

public enum ViewDefinition
{
    SPLASH,
    SETTINGS,
    GENERIC_POPUP_CHOICE,
    FACEBOOK_LOGIN,
    SOLVAVAN_BOY_ACCOUNT_SCREEN,
    SOLVAVAN_BOY_ACCOUNT_SIGN_UP,
    SOLVAVAN_BOY_ACCOUNT_RECOVERY,
}

public class ViewController : Controller
{
    public Vector2 targetScreenSize = new Vector2(750, 1334);

    // one view a ViewDefinition, in its order
    public View[] m_views;

    public void initializeViews(ApplicationController p_controller)
    {
        foreach (View view in m_views)
            (view as CnCView)?.initialize(p_controller);
    }

    public T open<T>(ViewDefinition p_view) where T : View
    {
        View view = m_views[(int)p_view];
        Utils.setActive(view, true);
        view.open();
        return (T)view;
    }

    public void close(ViewDefinition p_view)
    {
        m_views[(int)p_view].close();
    }
}
