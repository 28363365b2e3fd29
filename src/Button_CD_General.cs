/*
 * Gives any UI button a click cooldown: Awake routes clicks to Cooldown, which plays the select
 * sound, disables the button and enables it again after cd_time seconds; isCooldown drops any
 * clicks that come in meanwhile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Button_CD_General : MonoBehaviour {

    public Button button;
    public float cd_time = 1;

    private bool isCooldown;
    private Coroutine routine;

    void Awake () {

	    if(button == null)
        {
            button = GetComponent<Button>();
        }
        button.onClick.AddListener(delegate { Cooldown(); });
    }

    void Cooldown()
    {
        if (!isCooldown)
        {
            FindObjectOfType<AudioManager>().Play("Select");

            isCooldown = true;

            button.interactable = false;
            StartCoroutine(iCooldown());    
        }
        
    }

    IEnumerator iCooldown()
    {
        Debug.Log("Start cooldown");
        yield return new WaitForSeconds(cd_time);
        button.interactable = true;
        isCooldown = false;
    }

    private void OnDestroy()
    {
        // Removes every click listener on the button, including any added by other scripts.
        button.onClick.RemoveAllListeners();
    }
}
