/*
 * setActive shows or hides the whole GameObject a component is on.
 */
using UnityEngine;

public static class Utils
{
    public static void setActive(Component p_component, bool p_active)
    {
        p_component.gameObject.SetActive(p_active);
    }
}
