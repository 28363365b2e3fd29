/*
 * Raises difficulty and adjusts power-up spawning as the score climbs. On each ResetEvent, which
 * Game_Flow raises a grace period after a round ends, it reads the score from Score. It then
 * speeds up goalkeepers, switches on extra keepers at set scores, and sets the gem, life and bonus
 * flags on PowerUp_Manager. FreshStartEvent hides the three extra keepers again.
 */
using UnityEngine;

public class Game_Difficulty : MonoBehaviour {

    private Game_Manager gameManager;

    private int score;


    [Header("Related Scripts")]
    public Score scoreScript;
    public PowerUp_Manager powerUpManager;

    [Header("Goal Keeper")]
    public GameObject mainGoalKeeper;
    public GameObject goalkeeper2;
    public GameObject goalkeeper3;
    public GameObject goalkeeper4;

    private Level_Bonus levelBonus;

    /// <summary>
    /// Missing Score or PowerUp_Manager references fall back to components on the same object,
    /// since UpdateDifficulty uses both without null checks.
    /// </summary>
    private void Awake() {
        levelBonus = Level_Bonus.Instance;

        gameManager = Game_Manager.Instance;
        if (scoreScript == null) {
            scoreScript = GetComponent<Score>();
        }
        if (powerUpManager == null) {
            powerUpManager = GetComponent<PowerUp_Manager>();
        }

        difficultyLogCount = 1;
    }
    private void OnEnable() {
        gameManager.ResetEvent += UpdateDifficulty;
        gameManager.FreshStartEvent += FreshStart;

    }
    private void OnDisable() {
        gameManager.ResetEvent -= UpdateDifficulty;
        gameManager.FreshStartEvent -= FreshStart;
    }

    private void FreshStart() {
        if (goalkeeper2 != null) {
            goalkeeper2.SetActive(false);
        }
        if (goalkeeper3 != null) {
            goalkeeper3.SetActive(false);
        }
        if (goalkeeper4 != null) {
            goalkeeper4.SetActive(false);
        }
    }

    int difficultyLogCount;

    private void UpdateDifficulty() {

        score = scoreScript.GetScore();


        // Every even score multiplies the main keeper's move speed by 1.1. At score 40, this step,
        // the 35-and-above step and the catch-speed step all apply.
        if (score % 2 == 0) {
            mainGoalKeeper.GetComponent<Goalkeeper>().RaiseMoveSpeed(1.1f);
        }

        // Extra keepers are switched on only at exactly 10, 20 and 30.
        if (score == 10) {
            goalkeeper2.SetActive(true);
            Debug.Log("Difficulty " + difficultyLogCount++);
        }
        if (score == 20) {
            goalkeeper3.SetActive(true);
        }
        else if (score == 30) {
            goalkeeper4.SetActive(true);
        }
        else if (score >= 35 && score % 5 == 0) {
            mainGoalKeeper.GetComponent<Goalkeeper>().RaiseMoveSpeed(1.1f);
            goalkeeper2.GetComponent<Goalkeeper>().RaiseMoveSpeed(1.4f);
            goalkeeper3.GetComponent<Goalkeeper>().RaiseMoveSpeed(1.3f);
            goalkeeper4.GetComponent<Goalkeeper>().RaiseMoveSpeed(1.2f);
        }

        if (score % 10 == 0) {
            mainGoalKeeper.GetComponent<Goalkeeper>().RaiseCatchSpeed(1.2f);
        }




        // Gems stay off up to a score of 10 and on even scores from 11 to 19. Otherwise they spawn
        // at rate 0.02, so 11, 13, 15, 17, 19 and every score from 20 up allow gems.
        if (score <= 10) {
            powerUpManager.isSpawnGem = false;

        }
        else if (score % 2 == 0 && score < 20) {
            powerUpManager.isSpawnGem = false;
        }
        else {
            powerUpManager.gemSpawnRate = 0.02f;
            powerUpManager.isSpawnGem = true;
        }



        // Life power-ups are allowed only on multiples of 5, such as 5, 10 or 15, and are turned
        // off on every other score.
        if (score % 5 == 0) {
            powerUpManager.isSpawnLife = true;
        }
        else {
            powerUpManager.isSpawnLife = false;
        }


        // On multiples of 10, the bonus flag is set with a 50% chance, because the integer
        // Random.Range(0, 100) returns 0 to 99. On other scores it is cleared.
        if (score % 10 == 0) {
            if (Random.Range(0, 100) < 50) {
                powerUpManager.isSpawnBonus = true;
            }
        }
        else {
            powerUpManager.isSpawnBonus = false;
        }

    }




}
