/*
 * Serves as a shared event hub that lives for the whole game: Awake stores the one instance and
 * keeps it across scene loads. Scripts subscribe to its events and fire them through the Call
 * methods, and each Call method invokes its event only when it has a subscriber. It also holds two
 * pieces of shared state, the game-over flag and the current active skill, which the reset and
 * fresh-start calls clear at different points.
 */
using UnityEngine;

/// <summary>
/// Holds the game's state flags and raises the game events that the other scripts listen to.
/// </summary>
public class Game_Manager : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so scripts that read it before then get null.
    /// </summary>
    public static Game_Manager Instance;

    #region Delegates & Events
    public delegate void GeneralEventHandler();
    public delegate void ActiveSkillEventHandler(int num);
    /// <summary>
    /// Handlers get the skill that was picked up.
    /// </summary>
    public delegate void SkillEventHandler(MG.Enum.SkillTree skill);

    public event GeneralEventHandler WinEvent;
    public event GeneralEventHandler LoseEvent;
    public event GeneralEventHandler SpecialEffectEvent;
    public event GeneralEventHandler ResetEvent;
    public event GeneralEventHandler FreshStartEvent;
    public event GeneralEventHandler GameStartEvent;
    public event GeneralEventHandler InitializeEvent;
    public event GeneralEventHandler GameOverEvent;
    public event GeneralEventHandler GameOverEvent2;
    public event GeneralEventHandler WinGoldEvent;
    public event GeneralEventHandler WinGoldEvent2;
    public event GeneralEventHandler WinGemEvent;
    public event GeneralEventHandler WinGemEvent2;

    public event ActiveSkillEventHandler FreezeEnemyEvent;
    public event ActiveSkillEventHandler FireballEvent;

    public event SkillEventHandler GetPowerUpEvent;
    #endregion Delegates & Events

    #region Fields
    /// <summary>
    /// Cleared by CallFreshEvent; nothing in this class sets it to true.
    /// </summary>
    public bool isGameOver;
    /// <summary>
    /// Goes back to None on a reset and on a fresh start.
    /// </summary>
    public MG.Enum.ActiveSkill activeSkill;
    #endregion Fields

    private void Awake() {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    #region Call Events

    public void CallWinEvent() {
        if (WinEvent != null) {
            WinEvent();
        }
    }

    public void CallLoseEvent() {
        if (LoseEvent != null) {
            LoseEvent();
        }
    }

    /// <summary>
    /// The skill of the last kick ends with the reset.
    /// </summary>
    public void CallResetEvent() {
        // The skill is cleared before the listeners run, so ResetEvent handlers already see None.
        activeSkill = MG.Enum.ActiveSkill.None;
        if (ResetEvent != null) {
            ResetEvent();
        }
    }

    /// <summary>
    /// Listeners reset first; then the game-over flag and the skill are cleared.
    /// </summary>
    public void CallFreshEvent() {
        // FreshStartEvent handlers still see the old isGameOver and activeSkill values, because
        // both are cleared only after the event has run.
        if (FreshStartEvent != null) {
            FreshStartEvent();
        }
        isGameOver = false;
        activeSkill = MG.Enum.ActiveSkill.None;
    }

    public void CallGameStartEvent() {
        if (GameStartEvent != null) {
            GameStartEvent();
        }
    }

    public void CallInitializeEvent() {
        if (InitializeEvent != null) {
            InitializeEvent();
        }
    }

    public void CallGameOverEvent() {
        if (GameOverEvent != null) {
            GameOverEvent();
        }
    }

    public void CallGameOverEvent2() {
        if (GameOverEvent2 != null) {
            GameOverEvent2();
        }
    }

    public void CallWinGoldEvent2() {
        if (WinGoldEvent2 != null) {
            WinGoldEvent2();
        }
    }

    public void CallWinGemEvent() {
        if (WinGemEvent != null) {
            WinGemEvent();
        }
    }

    public void CallWinGemEvent2() {
        if (WinGemEvent2 != null) {
            WinGemEvent2();
        }
    }

    /// <summary>
    /// num goes to the handlers unchanged.
    /// </summary>
    public void CallFreezeEnemyEvent(int num) {
        if (FreezeEnemyEvent != null) {
            FreezeEnemyEvent(num);
        }
    }

    public void CallFireballEvent(int num) {
        if (FireballEvent != null) {
            FireballEvent(num);
        }
    }

    /// <summary>
    /// Does nothing when no one has subscribed, so a power-up picked up then has no effect here.
    /// </summary>
    public void CallGetPowerUpEvent(MG.Enum.SkillTree skill) {
        if (GetPowerUpEvent != null) {
            GetPowerUpEvent(skill);
        }
    }

    #endregion Call Events
}
