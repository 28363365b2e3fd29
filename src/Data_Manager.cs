using System.Collections;
using System.IO;
using UnityEngine;
using FENTEDOR.Data;

/// <summary>
/// Keeps the player's record: loads it from a JSON file at start, saves it on request and works
/// out the daily share state.
/// </summary>
public class Data_Manager : MonoBehaviour {

    public static Data_Manager Instance;

    #region Fields
    public PlayerData playerData;
    public string userID;
    public bool processingData;

    private const string fileName = "playerData.json";
    private const int maxShareClaims = 4;
    private const float shareInterval = 10800f;     // 3 hours between share claims

    // The record's JSON as last loaded or saved; null while nothing has been.
    private string savedJson;
    #endregion Fields

    /// <summary>
    /// True while the record differs from what was last loaded or saved.
    /// </summary>
    public bool hasDataChange {
        get { return JsonUtility.ToJson(playerData) != savedJson; }
    }

    private void Awake() {
        Instance = this;
        DontDestroyOnLoad(gameObject);

        LoadData();
        LoadFacebookShare();
    }

    private void Start() {
        StartCoroutine(CheckLoginSession());
    }

    #region Load & Save

    private string FilePath() {
        return Path.Combine(Application.persistentDataPath, fileName);
    }

    private void LoadData() {
        string path = FilePath();
        if (File.Exists(path)) {
            playerData = JsonUtility.FromJson<PlayerData>(File.ReadAllText(path));
            savedJson = JsonUtility.ToJson(playerData);
            Debug.Log("Player data loaded");
        }
        else {
            playerData = new PlayerData();
            savedJson = null;
            Debug.Log("New player data");
        }
    }

    public void SaveData() {
        processingData = true;

        string json = JsonUtility.ToJson(playerData);
        File.WriteAllText(FilePath(), json);
        savedJson = json;

        processingData = false;
        Debug.Log("Player data saved");
    }

    /// <summary>
    /// The caller has already added the gold to the record; this saves it.
    /// </summary>
    public void SaveGold(int gold) {
        Debug.Log("Save gold : " + gold);
        SaveData();
    }

    public void SaveGem(int gem) {
        Debug.Log("Save gem : " + gem);
        SaveData();
    }

    public void SaveHighScore(int score) {
        Debug.Log("Save high score : " + score);
        SaveData();
    }

    #endregion Load & Save

    #region Login

    /// <summary>
    /// Waits for the Facebook login to give the player, then records the player's id and name.
    /// </summary>
    public IEnumerator CheckLoginSession() {
        yield return new WaitUntil(() => FB_Manager.Instance.player != null);

        Friend player = FB_Manager.Instance.player;
        userID = player.id;
        playerData.userID = player.id;
        playerData.fbName = player.name;
    }

    #endregion Login

    #region Daily Share

    /// <summary>
    /// Four claims a day, three hours apart, counted from the last claim's time in the record.
    /// </summary>
    public void LoadFacebookShare() {
        System.DateTime now = System.DateTime.Now;
        System.DateTime lastShare = new System.DateTime(playerData.lastShareTime);

        if (playerData.lastShareTime == 0 || lastShare.Date < now.Date) {
            playerData.numberOfClaim = maxShareClaims;
            playerData.gotDailyShare = true;
            playerData.intervalInSecond = 0;
        }
        else if (playerData.numberOfClaim == 0) {
            playerData.gotDailyShare = false;
            playerData.intervalInSecond = 0;
        }
        else {
            float passed = (float)(now - lastShare).TotalSeconds;
            if (passed >= shareInterval) {
                playerData.gotDailyShare = true;
                playerData.intervalInSecond = 0;
            }
            else {
                playerData.gotDailyShare = false;
                playerData.intervalInSecond = shareInterval - passed;
            }
        }
    }

    #endregion Daily Share
}
