/*
 * Base of the views: open does nothing by default, and close hides the view's GameObject.
 */
using UnityEngine;

public class View : MonoBehaviour
{
    public virtual void open() { }

    public virtual void close()
    {
        Utils.setActive(this, false);
    }
}
