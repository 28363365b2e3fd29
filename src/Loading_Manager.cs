/*
 * Holds a delegate of checks that return bool, to which Start subscribes Test; the ILoading
 * coroutine waits until invoking that delegate returns true.
 */
using UnityEngine;
using System.Collections;

public class Loading_Manager : MonoBehaviour
{
    public GameObject loadingObject;
    public delegate bool LoadingHandler();
    public LoadingHandler Loading;

    public Loading_Manager(){}

    public bool Test()
    {
        return true;
    }

    // Use this for initialization
    void Start()
    {
        Loading += Test;
    }

    bool CallLoading()
    {
        return Loading();
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator ILoading()
    {
        // The predicate is re-run each frame; if several methods are subscribed, only the last
        // one's return value counts.
        yield return new WaitUntil(() =>
        {
            return Loading();
        });

    }

}
