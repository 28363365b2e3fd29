/*
 * Makes a collectible react when an object tagged Ball enters its trigger. It spawns a particle
 * effect, reports its skill through the game manager's power-up event, plays its sound and hides
 * its sprite and shadow. After the set delay it destroys itself if destroyOnHit is set. Any
 * instance still present is destroyed when a fresh start is announced.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Item_Powerup : MonoBehaviour
{
    private Game_Manager gameManager;
    public MG.Enum.SkillTree selectedSkill;

    public bool destroyOnHit = true;
    public GameObject particleEffect;
    public GameObject shadow;
    public float duration = 1;

    void Initialize()
    {
        if(gameManager == null)
            gameManager = Game_Manager.Instance;
    }

    private void OnEnable()
    {
        Initialize();
        Game_Manager.Instance.FreshStartEvent += Destroy;
    }

    private void OnDisable() 
    {
        Game_Manager.Instance.FreshStartEvent -= Destroy;
    }

    void OnTriggerEnter( Collider col)
    {
        if(col.gameObject.tag == "Ball")
        {
            StartCoroutine(PickUp(col));  
        }
    }

    IEnumerator PickUp(Collider col)
    {
        Instantiate(particleEffect,transform.position,Quaternion.identity);
        gameManager.CallGetPowerUpEvent(selectedSkill);
        GetComponent<AudioSource>().Play();
        GetComponentInChildren<SpriteRenderer>().enabled = false;
        // Disabling the collider blocks a second pickup while the coroutine waits.
        GetComponent<Collider>().enabled = false;
        shadow.GetComponent<SpriteRenderer>().enabled = false;
        yield return new WaitForSeconds(duration);

        if(destroyOnHit)
        {
            Destroy(gameObject);
        }
    }

    private void Destroy()
    {
        Destroy(this.gameObject);
    }
}
