/*
 * When CallRefreshLeaderboardEvent raises RefreshLeaderboardEvent, or FB_Manager raises
 * EventFB_Leaderboard, QueryScore asks FB_Manager to query the scores again. Both subscriptions
 * exist only while the component is enabled.
 */
using UnityEngine;

/// <summary>
/// Has the friends' scores read again whenever the leaderboard is refreshed or opened.
/// </summary>
public class Leaderboard_Manager : MonoBehaviour {

    public static Leaderboard_Manager Instance;

    public event Game_Manager.GeneralEventHandler RefreshLeaderboardEvent;

    private FB_Manager fbManager;

    private void Awake() {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    #region Initialize & Events

    private void Initialize() {
        if (fbManager == null) {
            fbManager = FB_Manager.Instance;
        }
    }

    private void OnEnable() {
        Initialize();

        // Subscribing to its own event lets other code ask for a refresh by calling
        // CallRefreshLeaderboardEvent, without holding a reference to FB_Manager.
        RefreshLeaderboardEvent += QueryScore;
        fbManager.EventFB_Leaderboard += QueryScore;
    }

    private void OnDisable() {
        RefreshLeaderboardEvent -= QueryScore;
        fbManager.EventFB_Leaderboard -= QueryScore;
    }

    public void CallRefreshLeaderboardEvent() {
        // While the component is disabled no handler is attached, so a refresh request does
        // nothing.
        if (RefreshLeaderboardEvent != null) {
            RefreshLeaderboardEvent();
        }
    }

    #endregion Initialize & Events

    private void QueryScore() {
        fbManager.TriggerQueryScore();
    }
}
