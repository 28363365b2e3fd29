/*
 * Switches a tabbed menu between character, skill, gacha and store panels. Start binds each
 * configured button to ButtonFunction with that button's tab value. ButtonFunction shows the
 * matching panel, saves through Data_Manager when it reports a change, and records the current and
 * previous tabs. Update then restyles every button from current each frame, and the exit button
 * reopens the previous tab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Menu_Manager : MonoBehaviour
{
    [System.Serializable]
    public enum Menu
    {
        None,
        Character,
        Skill,
        Gacha,
        /// <summary>
        /// None and Count switch no panel in ButtonFunction but still become current, which leaves
        /// every button enabled.
        /// </summary>
        Count,
        Store
    }

    [System.Serializable]
    public class MenuBtn
    {
        public Button button;
        public Menu buttonType;
        public string title;
    }
    /// <summary>
    /// Replaced in Start by a scene lookup, so a scene without an object named Button_PurchaseGem
    /// makes Start throw.
    /// </summary>
    public EnableObject enableObject;
    public List<MenuBtn> menuButtonList;

    public GameObject characterUI;
    public GameObject skillUI;
    public GameObject gachaUI;
    public GameObject storeUI;
    public GameObject gachaInfo;
    public Text titleText;

    public ButtonShare_CD buttonShare_CD;

    public Menu current = Menu.Character;
    /// <summary>
    /// Holds the last tab opened before the store, so the exit button can return there.
    /// </summary>
    public Menu previous = Menu.Character;
    // Start is called before the first frame update
    void Start()
    {
        enableObject = GameObject.Find("Button_PurchaseGem").GetComponent<EnableObject>();
        for (int i = 0; i < menuButtonList.Count; i++)
        {
            // Copied into a local so each listener captures its own value; capturing i would make
            // every listener read the final index, which is out of range.
            Menu tempButtonType = menuButtonList[i].buttonType;
            menuButtonList[i].button.onClick.AddListener(() => ButtonFunction(tempButtonType));
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateInteractable();
    }

    public void UpdateInteractable()
    {
        // Runs every frame, so any change to current shows up on the next frame. If no entry
        // matches current, the title text keeps its old value.
        for (int i = 0; i < menuButtonList.Count; i++)
        {
            Menu menutype = menuButtonList[i].buttonType;
            if (current == menutype)
            {
                menuButtonList[i].button.interactable = false;

                menuButtonList[i].button.GetComponentInChildren<Text>().color = new Color(0.978f, 0.784f, 0.273f);
                // Restores full opacity that ButtonFunction set to zero while this tab was not
                // selected.
                menuButtonList[i].button.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);

                titleText.text = menuButtonList[i].title;
            }
            else
            {
                menuButtonList[i].button.interactable = true;
                menuButtonList[i].button.GetComponentInChildren<Text>().color = Color.white;
            }
        }
    }

    public void ButtonFunction(Menu buttonType)
    {
        // Read once before the switch; only the four tab cases save when it is true.
        bool isCharacterStatAlterated = Data_Manager.Instance.hasDataChange;
        switch (buttonType)
        {
            case Menu.None:
            case Menu.Count:
                break;

            case Menu.Character:
                FindObjectOfType<AudioManager>().Play("Select");
                characterUI.SetActive(true);
                skillUI.SetActive(false);
                gachaUI.SetActive(false);
                storeUI.SetActive(false);
                gachaInfo.SetActive(false);
                Debug.Log("Character");
                if(isCharacterStatAlterated)
                {
                    SaveData();
                }
                break;

            case Menu.Skill:
                FindObjectOfType<AudioManager>().Play("Select");
                characterUI.SetActive(false);
                skillUI.SetActive(true);
                gachaUI.SetActive(false);
                storeUI.SetActive(false);
                gachaInfo.SetActive(false);
                Debug.Log("Skill");
                if (isCharacterStatAlterated)
                {
                    SaveData();
                }
                break;

            case Menu.Gacha:
                FindObjectOfType<AudioManager>().Play("Select");
                characterUI.SetActive(false);
                skillUI.SetActive(false);
                gachaUI.SetActive(true);
                storeUI.SetActive(false);
                // Unlike the other tabs, Gacha leaves gachaInfo as it was and restarts the shared
                // countdown on every click.
                buttonShare_CD.CountDown();
                Debug.Log("Gacha");
                if (isCharacterStatAlterated)
                {
                    SaveData();
                }
                break;

            case Menu.Store:
                gachaInfo.SetActive(false);
                FindObjectOfType<AudioManager>().Play("Select");
                characterUI.SetActive(false);
                skillUI.SetActive(false);
                gachaUI.SetActive(false);
                storeUI.SetActive(true);
                if (isCharacterStatAlterated)
                {
                    SaveData();
                }
                break;

            default:
                Debug.Log("shit");
                break;
        }

        // Store is not recorded as previous. For example, Character then Store gives previous
        // Character; exiting calls ButtonFunction(Character) while current is Store, so previous
        // stays Character.
        if (current != Menu.Store)
        {
            previous = current;
        }
          
        current = buttonType;

        for(int i =0; i < menuButtonList.Count; i++)
        {
            // Makes the images of unselected buttons transparent; UpdateInteractable makes the
            // selected one opaque again.
            if(menuButtonList[i].buttonType != current)
            {
                menuButtonList[i].button.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            }
        }
    }
    private void SaveData()
    {
        Data_Manager.Instance.SaveData();
    }
    
    public void OnClicked_ExitButton()
    {
        // Goes back to the tab that was open before the store, with its panel.
        ButtonFunction(previous);
    }
}
