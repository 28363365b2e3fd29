/*
 * Starts the Facebook SDK in Awake. When it is ready, the SDK asks for profile and friends
 * permissions. After a successful login it requests the user's id and name, and turns them into
 * player, paired with the score saved in the record. Other scripts reach it through Instance and
 * subscribe to its events. Data_Manager waits for player to stop being null.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using SimpleJSON;

/// <summary>
/// Signs in to Facebook, reads the user into player, and relays the score and leaderboard events
/// to FB_Friends.
/// </summary>
public class FB_Manager : MonoBehaviour {

    /// <summary>
    /// Set in Awake; if more than one instance wakes, the last one wins.
    /// </summary>
    public static FB_Manager Instance;

    #region Fields
    /// <summary>
    /// Stays null until the /me response is parsed, and also after a failed login or request.
    /// </summary>
    public Friend player;
    public bool isProcesing;
    #endregion Fields

    #region Delegates & Events
    public delegate void FBEventHandler();
    public delegate void FBScoreEventHandler(int score);

    public event FBEventHandler EventFB_UpdateScore;
    public event FBScoreEventHandler EventFB_SaveHighScore;
    public event FBEventHandler EventFB_Leaderboard;
    #endregion Delegates & Events

    private void Awake() {
        Instance = this;
        DontDestroyOnLoad(gameObject);

        // Login can start only after initialisation, so OnInitComplete calls it.
        FB.Init(OnInitComplete);
    }

    #region Login

    private void OnInitComplete() {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, AuthCallback);
    }

    private void AuthCallback(ILoginResult result) {
        if (FB.IsLoggedIn) {
            // The id and name are requested only after a login that succeeded; a failure is only
            // logged.
            FB.API("/me?fields=id,name", HttpMethod.GET, PlayerCallback);
        }
        else {
            Debug.Log("Facebook login failed : " + result.Error);
        }
    }

    private void PlayerCallback(IGraphResult result) {
        if (result.Error != null) {
            Debug.Log(result.Error);
            return;
        }

        JSONNode data = JSON.Parse(result.RawResult);
        // The arguments go in the order score, name, id. The score comes from Data_Manager's
        // record, so Data_Manager must already have awoken.
        player = new Friend(Data_Manager.Instance.playerData.score, (string)data["name"], (string)data["id"]);
        Debug.Log("Facebook player : " + player.name);
    }

    #endregion Login

    #region Call Events

    /// <summary>
    /// This and the two methods after it do nothing when no one has subscribed.
    /// </summary>
    public void TriggerQueryScore() {
        if (EventFB_UpdateScore != null) {
            EventFB_UpdateScore();
        }
    }

    public void CallEventFB_SaveHighScore(int score) {
        if (EventFB_SaveHighScore != null) {
            EventFB_SaveHighScore(score);
        }
    }

    public void CallEventFB_Leaderboard() {
        if (EventFB_Leaderboard != null) {
            EventFB_Leaderboard();
        }
    }

    #endregion Call Events
}
