/*
 * Gives one gold through WinGoldEvent2 when the ball touches this pickup, plays its sound and
 * removes the object after duration seconds; FreshStartEvent destroys any that are still there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gold_Pickup : MonoBehaviour {

    Game_Manager gameManager;

    public GameObject particleEffect;
    public GameObject shadow;
    public bool destroyOnHit = true;

    [SerializeField]
    private float duration = 1f;

    void Initialize()
    {
        gameManager = Game_Manager.Instance;
    }

    void OnEnable()
    {
        Initialize();

        gameManager.FreshStartEvent += Destroy;
    }
    void OnDisable()
    {
        gameManager.FreshStartEvent -= Destroy;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Ball")
        {
            StartCoroutine(PickUp(col));
        }
    }

    IEnumerator PickUp(Collider col)
    {
        Instantiate(particleEffect, transform.position, Quaternion.identity);
        gameManager.CallWinGoldEvent2();

        GetComponent<AudioSource>().Play();
        GetComponentInChildren<SpriteRenderer>().enabled = false;
        // The collider is disabled at once, so the ball cannot collect the same pickup twice while
        // the sound plays.
        GetComponent<Collider>().enabled = false;

        yield return new WaitForSeconds(duration);

        if (destroyOnHit)
        {
            Destroy(gameObject);
        }

    }

    void Destroy()
    {
        // This resolves to Object.Destroy and not to this parameterless method, because an
        // argument is passed.
        Destroy(gameObject);
    }
}
