using UnityEngine;

public class EnableObject : MonoBehaviour
{
    public GameObject target;

    public void EnableThis()
    {
        bool to_enable = true;
        
        if(target == null)
            gameObject.SetActive(to_enable);
        else
            target.SetActive(to_enable);
    }

    public void DisableThis()
    {
        bool to_enable = false;

        if (target == null)
            gameObject.SetActive(to_enable);
        else
            target.SetActive(to_enable);
    }
}
