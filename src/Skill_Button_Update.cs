/*
 * Keeps the freeze and fireball buttons interactable only while the skill manager's player skill
 * flags report the matching item. The buttons are refreshed on Start and on every FixedUpdate.
 * Each button's click is wired to activate its skill.
 */
using UnityEngine;
using UnityEngine.UI;

public class Skill_Button_Update : MonoBehaviour
{
    [Space(1)]
    [Header("UI")]
    public Button freeze_UI;
    public Button fireball_UI;

    bool q = false;
    bool w = false;

    Skill_Manager skillManager;

    bool hasAddedListerner = false;

    void Awake()
    {
        // The manager is cached once here and reused by every refresh.
        skillManager = Skill_Manager.Instance;
    }
    
    void Start()
    {
        UpdateUI();
    }

    private void FixedUpdate()
    {
        UpdateUI();
    }
    
    public void UpdateUI()
    {
        if (freeze_UI == null || fireball_UI == null)
        {
            return;
        }

        freeze_UI.interactable = skillManager.playerSkill.freezeSkill_Item;
        fireball_UI.interactable = skillManager.playerSkill.fireSkill_Item;

        AddListener();
    }

    public void AddListener()
    {
        // This flag stops repeated refreshes from stacking duplicate click listeners.
        if (!hasAddedListerner)
        {
            fireball_UI.onClick.AddListener(() => {
                skillManager.ActivateSkill(MG.Enum.SkillTree.Fireball);
            });
            freeze_UI.onClick.AddListener(() => {
                skillManager.ActivateSkill(MG.Enum.SkillTree.Freeze);
            });
            hasAddedListerner = true;
        }
    }
}
