using UnityEngine;
using MG.Enum;
using FENTEDOR.Data;

/// <summary>
/// Holds the skill items picked up this game and uses them when a skill button is pressed.
/// </summary>
public class Skill_Manager : MonoBehaviour {

    public static Skill_Manager Instance;

    public PlayerSkill playerSkill = new PlayerSkill();

    private Game_Manager gameManager;

    private void Awake() {
        Instance = this;
    }

    #region Initialize & Events

    private void Initialize() {
        if (gameManager == null) {
            gameManager = Game_Manager.Instance;
        }
    }

    private void OnEnable() {
        Initialize();

        gameManager.GetPowerUpEvent += GetPowerUp;
        gameManager.FreshStartEvent += FreshStart;
    }

    private void OnDisable() {
        gameManager.GetPowerUpEvent -= GetPowerUp;
        gameManager.FreshStartEvent -= FreshStart;
    }

    #endregion Initialize & Events

    #region Skills

    private void GetPowerUp(SkillTree skill) {
        switch (skill) {
            case SkillTree.Freeze:
                playerSkill.freezeSkill_Item = true;
                break;
            case SkillTree.Fireball:
                playerSkill.fireSkill_Item = true;
                break;
        }
    }

    /// <summary>
    /// Uses up the held item of the skill and raises its event with the number of keepers that the
    /// record's skill level affects.
    /// </summary>
    public void ActivateSkill(SkillTree skill) {
        PlayerData playerData = Data_Manager.Instance.playerData;

        switch (skill) {
            case SkillTree.Freeze:
                if (playerSkill.freezeSkill_Item) {
                    playerSkill.freezeSkill_Item = false;
                    gameManager.CallFreezeEnemyEvent(new Freeze().CalcAffectedNumbers(playerData.freezeLv));
                }
                break;
            case SkillTree.Fireball:
                if (playerSkill.fireSkill_Item) {
                    playerSkill.fireSkill_Item = false;
                    gameManager.CallFireballEvent(new Fireball().CalcAffectedNumbers(playerData.fireballLv));
                }
                break;
        }
    }

    private void FreshStart() {
        playerSkill.freezeSkill_Item = false;
        playerSkill.fireSkill_Item = false;
    }

    #endregion Skills
}
