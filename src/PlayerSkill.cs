/*
 * Holds three flags that mark which skill items the player currently has.
 */
using UnityEngine;

[System.Serializable]
public class PlayerSkill
{
    public bool fireSkill_Item = false;
    public bool freezeSkill_Item = false;
    public bool lifeSkill_Item = false;


    public PlayerSkill()
    {

    }

}
