/*
 * A serializable container for speed, life count, freeze count and penetrate count values.
 */
using UnityEngine;

[System.Serializable]
public class SkillData 
{
    public float speed;
    public int maxLifes;
    public int freezeNumber;
    public int penetrateNumber;
}
