/*
 * Base of every controller: ApplicationController sets both links in Awake, then calls the hooks
 * in the order onApplicationAwake, initialize, onApplicationStart.
 */
using UnityEngine;

public class Controller : MonoBehaviour
{
    [HideInInspector]
    public ApplicationController m_controller;
    [HideInInspector]
    public StateController m_stateController;

    public virtual void onApplicationAwake() { }

    public virtual void initialize() { }

    public virtual void onApplicationStart() { }
}
