/*
 * Shows or hides one object, falling back to this component's own object when no target is
 * assigned.
 */
using UnityEngine;

public class EnableObject : MonoBehaviour
{
    public GameObject target;

    public void EnableThis()
    {
        // A null target toggles this object itself.
        if(target == null)
            gameObject.SetActive(true);
        else
            target.SetActive(true);
    }

    public void DisableThis()
    {
        if (target == null)
            gameObject.SetActive(false);
        else
            target.SetActive(false);
    }
}
