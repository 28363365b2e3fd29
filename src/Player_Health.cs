/*
 * Keeps the player's remaining lives. Initialize and every FreshStartEvent set them from the
 * record's Life level through Life.CalcMaxLives, each LoseEvent takes one away, and reaching zero
 * sets Game_Manager.isGameOver.
 */
using UnityEngine;

/// <summary>
/// Counts the player's lives: set from the Life skill level, one lost on each saved kick, and the
/// game ends with none left.
/// </summary>
public class Player_Health : MonoBehaviour {

    public static Player_Health Instance;

    private Game_Manager gameManager;
    private int lifes;

    private void Awake() {
        Instance = this;
    }

    #region Initialize & Events

    private void Initialize() {
        if (gameManager == null) {
            gameManager = Game_Manager.Instance;
        }
        SetLifesFromSkill();
    }

    private void OnEnable() {
        // Initialize runs on every OnEnable, so re-enabling the component also refills the lives
        // from the skill level.
        Initialize();

        gameManager.LoseEvent += LoseLife;
        gameManager.FreshStartEvent += SetLifesFromSkill;
    }

    private void OnDisable() {
        gameManager.LoseEvent -= LoseLife;
        gameManager.FreshStartEvent -= SetLifesFromSkill;
    }

    #endregion Initialize & Events

    #region Lifes

    private void SetLifesFromSkill() {
        lifes = new Life().CalcMaxLives(Data_Manager.Instance.playerData.lifeLv);
    }

    private void LoseLife() {
        lifes--;
        Debug.Log("Lives : " + lifes);

        // With three lives, the third LoseEvent brings lifes to 0 and ends the game; a count set
        // to zero or below through SetMaxLifes also ends it on the next loss.
        if (lifes <= 0) {
            gameManager.isGameOver = true;
        }
    }

    /// <summary>
    /// Returns the lives left now, not the starting maximum.
    /// </summary>
    public int GetMaxLifes() {
        return lifes;
    }

    public void SetMaxLifes(int lifes) {
        this.lifes = lifes;
    }

    #endregion Lifes
}
