/*
 * Counts the gold collected during a run and shows it in a text field, driven by Game_Manager
 * events. WinGoldEvent adds 10, WinGoldEvent2 adds 1 and FreshStartEvent resets the count.
 * GameOverEvent2 adds the run's total to the saved player data.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gold : MonoBehaviour {

    private Game_Manager gameManager;
    private FB_Manager fbManager;
    private Data_Manager dataManager;

    public Text textGold;
    [SerializeField]
    private int gold;

    void Initialize()
    {
        if (gameManager == null)
        {
            gameManager = Game_Manager.Instance;
        }
        if (fbManager == null)
        {
            fbManager = FB_Manager.Instance;
        }
        if (dataManager == null)
        {
            dataManager = Data_Manager.Instance;
        }

        // Unlike the gem counter, this resets the count to zero every time the component is
        // enabled.
        gold = 0;
        UpdateGold();
    }

    void OnEnable()
    {

        Initialize();

        Game_Manager.Instance.WinGoldEvent += IncreaseGold;
        Game_Manager.Instance.WinGoldEvent2 += IncreaseGold2;

        // IncreaseGold already refreshes the text, so each WinGoldEvent refreshes it twice.
        Game_Manager.Instance.WinGoldEvent += UpdateGold;

        Game_Manager.Instance.FreshStartEvent += OnFreshStart;

        Game_Manager.Instance.GameOverEvent2 += SaveGold;

        UpdateGold();
    }
    void OnDisable()
    {
        Game_Manager.Instance.WinGoldEvent -= IncreaseGold;
        Game_Manager.Instance.WinGoldEvent2 -= IncreaseGold2;

        Game_Manager.Instance.WinGoldEvent -= UpdateGold;

        Game_Manager.Instance.FreshStartEvent -= OnFreshStart;

        Game_Manager.Instance.GameOverEvent2 -= SaveGold;
    }

    void OnFreshStart()
    {
        Debug.Log("INITIALIZE");
        gold = 0;
        UpdateGold();
    }

    void IncreaseGold()
    {
        gold += 10;
        UpdateGold();
    }

    void UpdateGold()
    {
        textGold.text = "Gold : " + gold;
        textGold.resizeTextForBestFit = true;
    }

    void IncreaseGold2()
    {
        gold += 1;
        UpdateGold();
    }

    void SaveGold()
    {

        // This null check only logs; the field is fetched again from the singleton either way.
        if (dataManager == null)
            Debug.Log("dataManager == null");

        dataManager = Data_Manager.Instance;

        if (dataManager != null)
        {
            Debug.Log("dataManager != null");

            // Adds the run total to playerData and passes it to SaveGold; for example, one
            // WinGoldEvent and three WinGoldEvent2 calls give 13.
            dataManager.playerData.gold += gold;
            dataManager.SaveGold(gold);
        }
        
    }
    public int GetGold()
    {
        return gold;
    }
}
