using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the named scene when asked (the play button calls it).
/// </summary>
public class SceneChange : MonoBehaviour {

    public string sceneName = "Game";

    public void changeScene() {
        SceneManager.LoadScene(sceneName);
    }
}
