/*
 * Relies on Player_Health for the life count and falls back to its singleton when no reference is
 * set in the inspector; it also destroys itself on FreshStartEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Heal pickup: when the ball hits it, it adds a life and removes itself after a short wait.
/// </summary>
public class Heal_PickUp : MonoBehaviour {

    Game_Manager gameManager;
    public Player_Health playerHealth;
    public bool destroyOnHit = true;

    [SerializeField]
    private float duration = 1f;

    void Initialize()
    {
        gameManager = Game_Manager.Instance;
        if (playerHealth == null)
        {
            playerHealth = Player_Health.Instance;
        }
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

    void AddLife()
    {
        // Caps lives at 3: from 2 it becomes 3, and any value of 3 or more is set to exactly 3.
        if(playerHealth.GetMaxLifes() >= 3)
        {
            playerHealth.SetMaxLifes(3);
        }
        else
        {
            playerHealth.SetMaxLifes(playerHealth.GetMaxLifes() + 1);
        }
        
    }

    void MinusLife()
    {
        // Keeps lives from going below 0: from 1 it becomes 0, and any value of 0 or below is set
        // to 0.
        if (playerHealth.GetMaxLifes() <= 0)
        {
            playerHealth.SetMaxLifes(0);
        }
        else
        {
            playerHealth.SetMaxLifes(playerHealth.GetMaxLifes() - 1);
        }
    }

    IEnumerator PickUp(Collider col)
    {
        AddLife();
        // The collider stays enabled during the wait, so each new ball contact in that time starts
        // another PickUp.
        yield return new WaitForSeconds(duration);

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
