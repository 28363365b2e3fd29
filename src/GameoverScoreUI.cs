/*
 * When GameOverEvent fires, this blocks further shots and fills the game-over panel with the run's
 * score, the stored best, gems and gold.
 */
using UnityEngine;
using UnityEngine.UI;


public class GameoverScoreUI : MonoBehaviour
{
    private Game_Manager gameManager;
    private Data_Manager dataManager;
    public Gem gemScript;
    public Gold goldScript;
    public Score scoreScript;

    public Text scoreValue;
    public Text bestValue;
    public Text gemValue;
    public Text goldValue;

    public Shoot shoot;

    private void Awake() {
        gameManager = Game_Manager.Instance;
        dataManager = Data_Manager.Instance;

    }
    private void OnEnable() {
        gameManager.GameOverEvent += UpdateUI;
    }


    private void OnDisable() {
        gameManager.GameOverEvent -= UpdateUI;
    }

    private void UpdateUI() {
        shoot.canShoot = false;
        scoreValue.text = scoreScript.score.ToString();
        // Shows the best as stored at the moment this handler runs, a value that Score's SaveScore
        // handler on the same event may change.
        bestValue.text = dataManager.playerData.score.ToString();
        gemValue.text = gemScript.GetGem().ToString();
        goldValue.text = goldScript.GetGold().ToString();
    }
}
