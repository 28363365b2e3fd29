/*
 * Drives round progression and game over. After each WinEvent or LoseEvent, unless the game is
 * over, it schedules a ResetEvent gracePeriod seconds later. While the active scene is named
 * "Game", Update raises the start event every frame and the initialize event once. When the
 * manager reports game over, Update schedules the game-over sequence once, 2 seconds later.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class Game_Flow : MonoBehaviour {
    [SerializeField]
    private bool isGameStart;
    private Game_Manager gameManager;
    [SerializeField]
    private float gracePeriod = 2f;
    public bool hasCalledGameOver = false;
    private bool hasInitialize = false;

    #region Initialize & Events

    /// <summary>
    /// Called from OnEnable before the event subscriptions, which need gameManager set.
    /// </summary>
    private void Initialize() {

        if (gameManager == null) {
            gameManager = Game_Manager.Instance;
        }
        hasCalledGameOver = false;

    }
    public void SetIsGameStart(bool isGameStart) {
        this.isGameStart = isGameStart;
    }

    private void OnEnable() {
        Initialize();


        gameManager.WinEvent += ContinueNext;
        gameManager.LoseEvent += ContinueNext;
        gameManager.FreshStartEvent += FreshReset;


    }

    private void OnDisable() {

        gameManager.WinEvent -= ContinueNext;
        gameManager.LoseEvent -= ContinueNext;
        gameManager.FreshStartEvent -= FreshReset;
    }

    #endregion Initialize & Events

    #region Progression

    /// <summary>
    /// CancelInvoke keeps at most one FreshReset pending, so a win and a loss close together cause
    /// one reset. Invoke finds the method by its name string, so renaming FreshReset would break
    /// this.
    /// </summary>
    private void ContinueNext() {
        if (!gameManager.isGameOver) {
            CancelInvoke("FreshReset");
            Invoke("FreshReset", gracePeriod);
        }

    }
    private void FreshReset() {
        gameManager.CallResetEvent();
    }
    /// <summary>
    /// Starts a new run: fires the fresh event and clears hasCalledGameOver so Update can schedule
    /// game over again.
    /// </summary>
    public void FreshStart() {
        gameManager.CallFreshEvent();
        hasCalledGameOver = false;

        FindObjectOfType<AudioManager>().Play("Select");
        FindObjectOfType<AudioManager>().Stop("GameOver");
    }

    public void OnGameOver() {

    }
    /// <summary>
    /// Plays the game-over sounds, then raises both game-over events; GameoverScoreUI and Score
    /// listen to the first one.
    /// </summary>
    private void CallGameOver() {
        FindObjectOfType<AudioManager>().Play("GameOver");
        FindObjectOfType<AudioManager>().Play("GameOverWhistle");
        Debug.Log(" Call gameover event");
        gameManager.CallGameOverEvent();
        gameManager.CallGameOverEvent2();

    }

    #endregion Progression

    private void Update() {
        Scene scene = SceneManager.GetActiveScene();
        if (scene.name == "Game") {
            gameManager.CallGameStartEvent();
            // hasInitialize is never cleared, so the initialize event fires once for the life of
            // this component.
            if (!hasInitialize) {
                gameManager.CallInitializeEvent();
                hasInitialize = true;
            }


            // The latch schedules the delayed CallGameOver once per game over, rather than every
            // frame while isGameOver stays true.
            if (gameManager.isGameOver && !hasCalledGameOver) {
                hasCalledGameOver = true;
                Invoke("CallGameOver", 2f);


            }



        }
    }

}
