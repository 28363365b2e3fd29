/*
 * Each time it is enabled, this requests leaderboard data from the FB_Manager found by object
 * name: a score query in scenes past build index 0, otherwise the leaderboard event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LeaderboardUI : MonoBehaviour {

    private FB_Manager fbManager;

    private void Awake() {
        fbManager = GameObject.Find("FB Manager").GetComponent<FB_Manager>();

    }

    // Start is called before the first frame update
    void Start() {

    }

    void OnEnable() {

        if (SceneManager.GetActiveScene().buildIndex > 0) {
            fbManager.TriggerQueryScore();
        }
        else {
            fbManager.CallEventFB_Leaderboard();
        }


    }
}
