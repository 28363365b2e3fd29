/*
 * Gives a gem reward when the ball touches this pickup, then removes it after a short delay; any
 * pickup still in the scene is destroyed on FreshStartEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gem_Pickup : MonoBehaviour {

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
        // Objects tagged Gem raise WinGemEvent; any other tag raises WinGemEvent2.
        if (gameObject.tag == "Gem")
        {
            gameManager.CallWinGemEvent();
        }
        else
        {
            gameManager.CallWinGemEvent2();
        }

        GetComponent<AudioSource>().Play();
        // Hiding the sprites and disabling the collider at once lets the sound keep playing while
        // stopping a second trigger during the wait.
        GetComponentInChildren<SpriteRenderer>().enabled = false;
        GetComponent<Collider>().enabled = false;
        shadow.GetComponent<SpriteRenderer>().enabled = false;

        yield return new WaitForSeconds(duration);

        // When destroyOnHit is false, the object stays in the scene, invisible and without a
        // collider.
        if (destroyOnHit)
        {
            Destroy(gameObject);
        }
    }
    void Destroy()
    {
        Destroy(gameObject);
    }
}
