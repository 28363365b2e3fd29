/*
 * Drives a share button: it posts a feed link through the Facebook SDK, passes a successful share
 * to the gacha manager's StartGetFactorForShare, and then blocks the next share behind a
 * countdown. A click goes through ClickCoolDown, which sets the static isClick guard and opens the
 * share dialog. OnShare handles the result. Separately, iClickCoolDown clears the guard once
 * saving is done and cooldownTime has passed, then calls UpdateUI. The shared state is
 * Data_Manager.playerData (gotDailyShare, numberOfClaim, intervalInSecond), while Update resets
 * button.interactable from gotDailyShare on every frame.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class ButtonShare_CD : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance of this component shares one guard; it is cleared on enable, on a
    /// failed or cancelled share while logged in, and at the end of iClickCoolDown.
    /// </summary>
    public static bool isClick = false;
    public Gacha_Manager gachaManager;
    public float cooldownTime;
    public bool isShare;

    private FB_Manager fbManager;
    private Data_Manager dataManager;

    [Header("Button")]
    [Space(10)]
    public Button button;

    public Text text_desc;

    private float intervalInSecond;

    [Header("Game URL")]
    public string gameUri = "https://game.example/play";
    public String default_desc = "All Daily Share Claimed";
    public String dailyFree_desc = "Daily Free (4 times)";

    void Awake()
    {
        dataManager = Data_Manager.Instance;
        fbManager = FB_Manager.Instance;

        intervalInSecond = dataManager.playerData.intervalInSecond;
    }
    void OnEnable()
    {
        isClick = false;

        if (dataManager.playerData.gotDailyShare)
        {
            text_desc.text = dailyFree_desc;
        }
    }
    void OnDisable()
    {
    }

    #region SHARING
    public void ShareToFriends()
    {
        // new Uri throws UriFormatException when gameUri is not a valid absolute URI, so the
        // dialog never opens in that case.
        Uri uri = new Uri(gameUri);
        FB.FeedShare(toId: string.Empty,
            link: uri,
            linkName: "Golden Boot",
            linkCaption: "I'm playing this awesome game, come and join me!",
            linkDescription: "A fun soccer minigame kickout, play and compete with friends",
            picture: null,
            mediaSource: string.Empty,
            callback: OnShare);
    }

    void OnShare(IShareResult result)
    {
        // Results that arrive while not logged in are ignored, so isClick then stays set until
        // iClickCoolDown clears it.
        if (FB.IsLoggedIn == true)
        {
            if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
            {
                Debug.Log("Sharelink error");
                dataManager.playerData.isShareSuccess = false;
                isClick = false;
                if (dataManager.playerData.gotDailyShare)
                {
                    button.interactable = true;
                }
            }
            else
            {
                Debug.Log("Share success");
                dataManager.playerData.isShareSuccess = true;
                gachaManager.StartGetFactorForShare();
                button.interactable = false;
                // With claims left, a 10800-second countdown starts (3 × 3600); with none left,
                // default_desc is shown instead of a countdown.
                if (dataManager.playerData.numberOfClaim != 0)
                {
                    StartCoroutine(StartCountdown(10800)); //10800 = 3h
                }
                else
                {
                    text_desc.text = default_desc.ToString();
                }

                // Writes to storage only when Data_Manager reports a pending change.
                if (Data_Manager.Instance.hasDataChange)
                {
                    Data_Manager.Instance.SaveData();
                }
            }
        }
    }

    /// <summary>
    /// Plays the sound and shares once per press; later presses are ignored until the share result
    /// or the end of the click cooldown releases the guard.
    /// </summary>
    public void ClickCoolDown()
    {
        if (!isClick)
        {
            Debug.Log("Button share : " + isClick);
            isClick = true;

            FindObjectOfType<AudioManager>().Play("Select");

            ShareToFriends();
            StartCoroutine(iClickCoolDown());
        }
    }

    public void UpdateUI()
    {
        Debug.Log(dataManager.playerData.gotDailyShare + ":" + dataManager.playerData.numberOfClaim);

        // There are three cases. No claims and no daily share shows the exhausted text and locks
        // the button. Claims left without a daily share is a cooldown that locks only when under
        // three hours remain. A daily share with no wait unlocks it. Any other mix, such as
        // gotDailyShare with time still left, leaves the UI as it is.
        if((dataManager.playerData.numberOfClaim == 0)&&(!dataManager.playerData.gotDailyShare))
        {
            Debug.Log("All share claimed");
            text_desc.text = default_desc.ToString();
            button.interactable = false;
        }
        else if((!dataManager.playerData.gotDailyShare) && (dataManager.playerData.numberOfClaim > 0))
        {
            Debug.Log("Share cooldown");
            if(dataManager.playerData.intervalInSecond < (3600f * 3))
            {
                Debug.Log("button.interactable: " + button.interactable);
                button.interactable = false;
            }
            //if time remaining less than 3 hrs, button will not be interactable
        }
        else if((dataManager.playerData.gotDailyShare) && (dataManager.playerData.intervalInSecond == 0))
        {
            Debug.Log("Daily Share Free (" + dataManager.playerData.numberOfClaim.ToString() + " times)");
            text_desc.text = "Daily Share Free (" + dataManager.playerData.numberOfClaim.ToString() + " times)";
            button.interactable = true;
        }
    }

    public void CountDown()
    {
        // A countdown starts only when gotDailyShare is false and numberOfClaim is nonzero; a
        // negative count also reaches the else branch.
        if (dataManager.playerData.gotDailyShare)
        {
            return;
        }
        else if(dataManager.playerData.numberOfClaim == 0)
        {
            return;
        }
        else
        {
            // Reloads the saved share state first, so the countdown starts from the stored
            // remaining time and not the value cached in Awake.
            dataManager.LoadFacebookShare();
            intervalInSecond = dataManager.playerData.intervalInSecond;
            StartCoroutine(StartCountdown(intervalInSecond));
        }
    }

    IEnumerator StartCountdown(float intervalInSecond)
    {
        button.interactable = false;
        while (intervalInSecond > 0)
        {
            // Splits the remaining seconds: 3725 gives 1 hour, then 3725 % 3600 = 125, so 125 / 60
            // = 2 minutes and 125 % 60 = 5 seconds. The text is written after the one-second wait,
            // using these values from before the wait.
            int hours = (int)intervalInSecond / 3600;
            int minutes = ((int)intervalInSecond % 3600) / 60;
            int seconds = ((int)intervalInSecond % 3600) % 60;

            yield return new WaitForSeconds(1);
            intervalInSecond--;
            
            // Shows hours and minutes while an hour or more is left, minutes alone under an hour,
            // and seconds only in the last minute.
            if(hours > 0)
            {
                text_desc.text = "Daily Share Free " + 
                    dataManager.playerData.numberOfClaim.ToString() + " times remaining, please come back in " + 
                    hours + " hours " + minutes + " minutes "; // time left                
            }
            else if(hours == 0 && minutes > 0)
            {
                text_desc.text = "Daily Share Free " +
                                dataManager.playerData.numberOfClaim.ToString() + " times remaining, please come back in " +
                                 minutes + " minutes "; // time left    
            }
            else
            {
                text_desc.text = "Daily Share Free " +
                                dataManager.playerData.numberOfClaim.ToString() + " times remaining, please come back in " +
                                 seconds + " seconds."; // time left    
            }
        }

        Debug.Log("Finish countdown");

        // Refreshes the saved share state first, then unlocks if it leaves no time to wait.
        dataManager.LoadFacebookShare();
        if ((dataManager.playerData.numberOfClaim != 0) && (dataManager.playerData.intervalInSecond == 0))
        {
            dataManager.playerData.gotDailyShare = true;
            text_desc.text = "Daily Share Free (" + dataManager.playerData.numberOfClaim.ToString() + " times)"; // If times remaining not zero.
            button.interactable = true;
        }
        
    }

    #endregion

    void Start()
    {
        UpdateUI();
    }

    void Update()
    {
        // Runs every frame, so any interactable value set by UpdateUI, OnShare or StartCountdown
        // is replaced by this gotDailyShare check on the next frame.
        if(dataManager.playerData.gotDailyShare == false)
        {
            button.interactable = false;
        }
        else
        {
            button.interactable = true;
        }    
    }

    IEnumerator iClickCoolDown()
    {
        // Keeps the guard while Data_Manager is still processing, so the cooldown timer starts
        // only after that work is done.
        yield return new WaitWhile(() => dataManager.processingData);

        yield return new WaitForSeconds(cooldownTime);

        Debug.Log("Button share : " + isClick);
        isClick = false;

        UpdateUI();
    }
}
