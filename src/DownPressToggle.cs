/*
 * Keeps an on/off flag and reports each flip to the registered actions; setIsOn changes the flag
 * without calling them.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

// a toggle that flips as soon as it is pressed down
public class DownPressToggle : MonoBehaviour, IPointerDownHandler
{
    public bool m_isOn;
    /// <summary>
    /// Starts as an empty action, so after any adds and removes it still holds that one and can be
    /// invoked without a null check.
    /// </summary>
    private Action<bool> m_onClick = (bool p_on) => { };

    public void setIsOn(bool p_on)
    {
        m_isOn = p_on;
    }

    public void addOnClickAction(Action<bool> p_action)
    {
        m_onClick += p_action;
    }

    public void removeOnClickAction(Action<bool> p_action)
    {
        m_onClick -= p_action;
    }

    public void OnPointerDown(PointerEventData p_eventData)
    {
        m_isOn = !m_isOn;
        m_onClick(m_isOn);
    }
}
