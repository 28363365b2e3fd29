/*
 * Gives each enemy's skinned mesh random head and shirt textures, and rolls them again whenever
 * the component is enabled or the game manager raises its fresh-start event. Initialize builds a
 * blacklist holding the player's selected country when countryDiffFromUser is set. Randomize then
 * picks distinct head indices and distinct non-blacklisted shirt indices, one per enemy. It writes
 * those textures into the first two materials of each renderer in skinList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Material_Ref : MonoBehaviour
{
    public Enemy_Manager enemyManager;
    public List<Texture> headList;
    public List<Texture> shirtList;
    public List<SkinnedMeshRenderer> skinList;
    public Material head;
    public Material shirt;
    private List<int> selectedHeadIndex;//Store head index that is already selected
    private List<int> selectedShirtIndex;
    private List<int> blackList;
    private Data_Manager dataManager;
    private Game_Manager gameManager;

    public bool allFromSameCountry;
    [Space(10)]
    public bool countryDiffFromUser = true;

    void Awake()
    {
        dataManager = Data_Manager.Instance;
        gameManager = Game_Manager.Instance;

    }
    void OnEnable()
    {
        Initialize();
        gameManager.FreshStartEvent+= FreshReset;
    }
    void OnDisable()
    {
        gameManager.FreshStartEvent -= FreshReset;
    }

    void FreshReset()
    {
        Initialize();
    }

    void Initialize()
    {
        int SelectedCountry = dataManager.playerData.selectedCountry;

        // The blacklist is rebuilt on every reset, so a country the player picked earlier does not
        // stay excluded.
        blackList = new List<int>();

        if(countryDiffFromUser)
        {
            blackList.Add(SelectedCountry);
        }

        Randomize();
    }

    void SetHeadTexture(Texture mat)
    {
        head.mainTexture = mat;
    }
    void SetShirtTexture(Texture mat)
    {
        shirt.mainTexture = mat;
    }

    void Randomize()
    {
        selectedHeadIndex = new List<int>();
        int RandomInt;

        // This retries random draws until it holds one distinct head index per enemy, so headList
        // needs at least enemyList.Count entries for the loop to finish.
        while (selectedHeadIndex.Count < enemyManager.enemyList.Count)
        {
            RandomInt = UnityEngine.Random.Range(0, headList.Count);
            if (!selectedHeadIndex.Contains(RandomInt))
            {
                selectedHeadIndex.Add(RandomInt);
                Debug.Log(selectedHeadIndex.Count + " " + RandomInt);
            }
        }

        selectedShirtIndex = new List<int>();

        while (selectedShirtIndex.Count < enemyManager.enemyList.Count)
        {
            RandomInt = UnityEngine.Random.Range(0, shirtList.Count);
   
            // The shirt index is compared against the selected country value, so shirt positions
            // line up with country numbers. With allFromSameCountry set, the loop stops at the
            // first accepted index.
            if (!selectedShirtIndex.Contains(RandomInt) && !blackList.Contains(RandomInt))
            {
                selectedShirtIndex.Add(RandomInt);
                Debug.Log("Selected shirt : " + selectedShirtIndex.Count + " - " + RandomInt);
                
                if(allFromSameCountry)
                {
                    break;
                }
            }
        }

        // Indexing selectedHeadIndex by i requires that skinList has no more entries than
        // enemyList.
        for (int i = 0; i < skinList.Count; i++)
        {
            // A null renderer ends the whole pass, and later renderers keep their previous
            // textures.
            if (skinList == null || skinList[i] == null)
            {
                return;
            }
            // Material 0 is treated as the head and material 1 as the shirt. The public head and
            // shirt fields are re-pointed at this renderer's materials before the setters write to
            // them.
            head = skinList[i].materials[0];
            shirt = skinList[i].materials[1];

            SetHeadTexture(headList[selectedHeadIndex[i]]);

            if (allFromSameCountry)
            {
                // Only one shirt index was collected, so every enemy wears it.
                SetShirtTexture(shirtList[selectedShirtIndex[0]]); 
            }
            else
            {
                SetShirtTexture(shirtList[selectedShirtIndex[i]]);
            }
        }
    }
}
