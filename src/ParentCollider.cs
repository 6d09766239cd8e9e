/*
 * Reparents a Player-tagged collider under parent when it enters this trigger and detaches it to
 * the scene root when it leaves. Each step can be turned off by its flag; detaching does not
 * restore any earlier parent.
 */
using UnityEngine;

public class ParentCollider : MonoBehaviour {
    public Transform parent;
    public bool parentOnEnter = true;
    public bool deparentOnExit = true;

    void OnTriggerEnter(Collider col)
    {
        if (!parentOnEnter)
            return;

        if (col.tag == "Player")
        {
            col.transform.SetParent(parent);
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (!deparentOnExit)
            return;

        if (col.tag == "Player")
        {
            col.transform.SetParent(null);
        }
    }

}
