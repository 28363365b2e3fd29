/*
 * Counts the gems collected during a run and shows them in a text field, driven by Game_Manager
 * events. WinGemEvent adds gemValue and WinGemEvent2 adds 1, each followed by a text refresh.
 * FreshStartEvent resets the count, and GameOverEvent2 adds the run's total to the saved player
 * data.
 */
using UnityEngine;

using UnityEngine.UI;

public class Gem : MonoBehaviour {

    private Game_Manager gameManager;
    private FB_Manager fbManager;
    private Data_Manager dataManager;

    public Text textGem;
    public int gemValue;

    private int gem;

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

        UpdateGem();
    }

    void OnEnable()
    {
        Initialize();

        // Handlers are added on enable and removed on disable, so a disabled counter misses gems.
        // The increase handlers are added before UpdateGem, and a multicast delegate runs its
        // handlers in that order, so the text shows the new total. With gemValue 10, two
        // WinGemEvent calls and one WinGemEvent2 call give 21.
        Game_Manager.Instance.WinGemEvent += IncreaseGem;
        Game_Manager.Instance.WinGemEvent2 += IncreaseGem_1;

        Game_Manager.Instance.WinGemEvent += UpdateGem;
        Game_Manager.Instance.WinGemEvent2 += UpdateGem;

        Game_Manager.Instance.FreshStartEvent += OnFreshStart;

        Game_Manager.Instance.GameOverEvent2 += SaveGem;
        
    }
    void OnDisable()
    {
        Game_Manager.Instance.WinGemEvent -= IncreaseGem;
        Game_Manager.Instance.WinGemEvent2 -= IncreaseGem_1;

        Game_Manager.Instance.WinGemEvent -= UpdateGem;
        Game_Manager.Instance.WinGemEvent2 -= UpdateGem;

        Game_Manager.Instance.FreshStartEvent -= OnFreshStart;

        Game_Manager.Instance.GameOverEvent2 -= SaveGem;
    }

    void OnFreshStart()
    {
        gem = 0;
        UpdateGem();
    }

    void IncreaseGem()
    {
        Debug.Log("Add Gem value 10!");
        gem += gemValue;
    }

    void IncreaseGem_1()
    {
        Debug.Log("Add Gem Value 1!");
        gem++;
    }

    void UpdateGem()
    {
        textGem.text = "GEM : " + gem;
        textGem.resizeTextForBestFit = true;
    }

    void SaveGem()
    {
        if (dataManager == null)
            Debug.Log("dataManager == null");

        dataManager = Data_Manager.Instance;

        if (dataManager != null)
        {
            Debug.Log("dataManager != null");

            // gem is not reset here; only a fresh start clears it.
            dataManager.playerData.gem += gem;
            dataManager.SaveGem(gem);
        }

    }
    public int GetGem()
    {
        return gem;
    }
}
