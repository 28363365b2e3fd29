/*
 * Writes player data through the Data_Manager singleton, but only when its hasDataChange flag is
 * set; if the singleton is missing, it logs and returns.
 */
using UnityEngine;

public class SaveData : MonoBehaviour
{
    public void Save()
    {
        if (Data_Manager.Instance == null)
        {
            Debug.Log("Error datamanager");
            return;
        }

        if(Data_Manager.Instance.hasDataChange)
        {
            Data_Manager.Instance.SaveData();
        }
    }
}
