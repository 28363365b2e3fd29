/*
 * When play is pressed, it saves pending data, waits for the data manager's login-session
 * coroutine, then changes scene and raises the game manager's fresh-start event.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayButton_Special : MonoBehaviour
{

    public SceneChange sceneChange;
    public SaveData saveData;
    private Data_Manager dataManager;
    private Game_Manager gameManager;

    void Awake()
    {
        dataManager = Data_Manager.Instance;
        gameManager = Game_Manager.Instance;
    }
    public void OnPlay()
    {
        StartCoroutine(IOnPlay());
    }
    IEnumerator IOnPlay()
    {
        saveData.Save();
        // Yielding a nested StartCoroutine suspends this coroutine until that one completes, so
        // the scene change waits on the session check.
        yield return StartCoroutine(dataManager.CheckLoginSession());
		sceneChange.changeScene();
        gameManager.CallFreshEvent();
    }
}
