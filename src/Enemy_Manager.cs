/*
 * Keeps a list of the goalkeepers from enemyList that are currently active and applies the freeze
 * and fireball skills that Game_Manager raises as events. OnEnable takes the Game_Manager
 * singleton, builds that list and subscribes four handlers, which OnDisable removes. A freeze
 * request records Freeze as the game's active skill, draws distinct random indices into the list
 * and freezes each keeper drawn. The list is rebuilt only on enable and on the reset and
 * fresh-start events.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy_Manager : MonoBehaviour {

    #region Fields
    [Header("Place the enemies that can be frozen")]
    public List<Goalkeeper> enemyList;
    private List<Goalkeeper> activeEnemyList;
    private Game_Manager gameManager;
    private List<int> chosenList;
    private int currentRound;
    private int cooldown;
    private bool isSkillUsable = true;
    #endregion

    #region Private Methods
    private void Initialize () {

        if (gameManager == null) {

            gameManager = Game_Manager.Instance;
        }

        CheckIfEnemyActive();
    }

    private void OnEnable () {

        Initialize();
        
        // Initialize has to run first so that gameManager is set before these subscriptions.
        gameManager.ResetEvent += new Game_Manager.GeneralEventHandler(Reset);
        gameManager.FreshStartEvent += new Game_Manager.GeneralEventHandler(FreshReset);
        gameManager.FreezeEnemyEvent += new Game_Manager.ActiveSkillEventHandler(FreezeRandomEnemy);
        gameManager.FireballEvent += new Game_Manager.ActiveSkillEventHandler(ActivateFireball);
    }

    private void OnDisable () {

        // A newly built delegate removes the earlier one because delegates compare equal by target
        // and method.
        gameManager.ResetEvent -= new Game_Manager.GeneralEventHandler(Reset);
        gameManager.FreshStartEvent -= new Game_Manager.GeneralEventHandler(FreshReset);
        gameManager.FreezeEnemyEvent -= new Game_Manager.ActiveSkillEventHandler(FreezeRandomEnemy);
        gameManager.FireballEvent -= new Game_Manager.ActiveSkillEventHandler(ActivateFireball);
    }

    private void Reset()
    {
        CheckIfEnemyActive();
    }

    private void FreshReset()
    {
        CheckIfEnemyActive();
    }

    public void CheckIfEnemyActive()
    {
        activeEnemyList = new List<Goalkeeper>();

        for (int i = 0; i < enemyList.Count; i++)
        {
            if (enemyList[i].isActiveAndEnabled)
            {
                activeEnemyList.Add(enemyList[i]);
            }
        }
    }

    public void FreezeRandomEnemy (int num)
    {
        gameManager.activeSkill = MG.Enum.ActiveSkill.Freeze;

        chosenList = new List<int>();

        // Caps the request at the active count so the draw of distinct indices can finish; asking
        // for 5 with 3 active freezes all 3.
        if (activeEnemyList.Count < num)
        {
            num = activeEnemyList.Count;
        }

        GenerateDifferentNum(num, chosenList);
        ShowDebug();
        for (int i = 0; i < chosenList.Count; i++)
        {
            // The indices come from the active list's range, and each pick is checked again for
            // being active, since the list is only rebuilt on a reset.
            if (activeEnemyList[chosenList[i]].isActiveAndEnabled)
            {
                activeEnemyList[chosenList[i]].ToggleFreeze(true);
            }
        }
    }

    public void ActivateFireball (int dummy)
    {
        // Only records Fireball as the active skill; Goalkeeper's collision handling reads it when
        // the ball hits.
        gameManager.activeSkill = MG.Enum.ActiveSkill.Fireball;
    }
    #endregion

    #region Public Methods
    public void OnClickDebug()
    {
        chosenList = new List<int>();
        GenerateDifferentNum(System.Math.Min(4, activeEnemyList.Count), chosenList);
        ShowDebug();
    }

    private void ShowDebug()
    {
        for (int i = 0; i < chosenList.Count; i++)
        {
            Debug.Log((i + 1) + "\t" + chosenList[i]);
        }
    }

    /// <summary>
    /// Draws one index per call, adds it unless already present, redraws on a duplicate, and
    /// recurses until the list holds quantity entries, so quantity must not exceed the active
    /// count. Example with quantity 2 and 3 active: draw 1, add; draw 1 again, redraw 2, add; count
    /// 2 ends.
    /// </summary>
    public List<int> GenerateDifferentNum (int quantity, List<int> result)
    {
        // The integer Random.Range excludes its upper bound, giving 0 to count minus 1.
        int num = Random.Range(0, activeEnemyList.Count);

        if (result == null) {
            result = new List<int>();
            result.Add(num);
        } else if (result.Contains(num)) {
            GenerateDifferentNum(quantity, result);
        }
        else {
            result.Add(num);
        }
        if (result.Count < quantity) {
            GenerateDifferentNum(quantity, result);
        }

        return result;
    }
    #endregion
}
