/*
 * Shows the stored player name and number on two TextMeshes. They are refreshed on enable and at
 * Start, and every frame while isCustomizing is set, so edits appear immediately.
 */
using UnityEngine;

public class Player_TextMesh : MonoBehaviour
{

    public TextMesh nameMesh;
    public TextMesh numberMesh;
    public bool isCustomizing;
    private Data_Manager dataManager;

    void OnEnable()
    {
        // Start relies on this cached reference; Unity runs OnEnable before Start on an active
        // object.
        dataManager = Data_Manager.Instance;
        nameMesh.text = dataManager.playerData.name;
        numberMesh.text = dataManager.playerData.number;
    }

    void Start()
    {
        nameMesh.text = dataManager.playerData.name;
        numberMesh.text = dataManager.playerData.number;
    }

    void Update()
    {
        if (isCustomizing)
        {
            dataManager = Data_Manager.Instance;
            nameMesh.text = dataManager.playerData.name;
            numberMesh.text = dataManager.playerData.number;
        }
    }

}
