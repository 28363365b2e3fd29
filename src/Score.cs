/*
 * Keeps the run's score and its on-screen text, and saves a new best on game over. The score
 * resets to 0 on every enable and on FreshStartEvent, rises by one on each WinEvent, and is read
 * by Game_Difficulty through GetScore. On GameOverEvent, a score above the stored best is written
 * to the player data and saved, a leaderboard refresh is raised, and the score is sent on to
 * FB_Manager when present.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour
{
    private Game_Manager gameManager;
    private FB_Manager fbManager;
    private Data_Manager dataManager;
    public Text textScore;
    [SerializeField]
    public int score;
    [Header("Debug")]
    [Space(10)]
    public bool manualSave;
    public int manualScore;


    private void Awake() {
    }



    #region On (Enable/Disable) , Events

    private void Initialize() {
        if (gameManager == null) {
            gameManager = Game_Manager.Instance;
        }
        if (fbManager == null) {
            fbManager = FB_Manager.Instance;
        }
        if (dataManager == null) {
            dataManager = Data_Manager.Instance;
        }


        score = 0;
        UpdateScore();
    }

    private void OnEnable() {
        Initialize();
        Game_Manager.Instance.WinEvent += IncreaseScore;
        // IncreaseScore is subscribed before UpdateScore, and handlers run in subscription order,
        // so the text shows the incremented score.
        Game_Manager.Instance.WinEvent += UpdateScore;
        Game_Manager.Instance.FreshStartEvent += OnFreshStart;

        Game_Manager.Instance.GameOverEvent += SaveScore;
    }
    private void OnDisable() {
        Game_Manager.Instance.WinEvent -= IncreaseScore;
        Game_Manager.Instance.WinEvent -= UpdateScore;
        Game_Manager.Instance.FreshStartEvent -= OnFreshStart;

        Game_Manager.Instance.GameOverEvent -= SaveScore;
    }

    #endregion On (Enable/Disable) , Events


    private void OnFreshStart() {
        score = 0;
        UpdateScore();
    }

    #region Score

    private void IncreaseScore() {
        score++;
    }

    private void UpdateScore() {
        textScore.text = "SCORE : " + score;
        textScore.resizeTextForBestFit = true;
    }
    #endregion Score

    #region Save

    private void SaveScore() {
        if(dataManager == null) {
            dataManager = Data_Manager.Instance;
        }

        // Only a strictly higher score is saved, so a run of 12 against a stored best of 12
        // changes nothing.
        if(dataManager!= null && score> dataManager.playerData.score) {
            dataManager.playerData.score = score;
            dataManager.SaveHighScore(score);

            Leaderboard_Manager.Instance.CallRefreshLeaderboardEvent();

            // Without an FB_Manager, only the local save and the leaderboard refresh happen.
            if (fbManager == null) {
                return;

            }
            fbManager.player.score = score;
            fbManager.CallEventFB_SaveHighScore(score);
        }

    }
    #endregion Save

    public int GetScore() {
        return score;
    }


}
