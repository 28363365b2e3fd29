using System.Collections.Generic;
using UnityEngine;
using FENTEDOR.Data;

/// <summary>
/// Gives the gacha prize of a daily share: a random factor from factorList times baseGold.
/// </summary>
public class Gacha_Manager : MonoBehaviour {

    public List<int> factorList;
    public int baseGold;

    /// <summary>
    /// Uses one share claim (the next is free 3 hours later) and pays the prize into gold.
    /// </summary>
    public void StartGetFactorForShare() {
        PlayerData playerData = Data_Manager.Instance.playerData;

        playerData.numberOfClaim--;
        playerData.gotDailyShare = false;
        playerData.intervalInSecond = 10800;
        playerData.lastShareTime = System.DateTime.Now.Ticks;

        int factor = factorList[Random.Range(0, factorList.Count)];
        int prize = factor * baseGold;
        playerData.gold += prize;

        Debug.Log("Share gacha : " + factor + " x " + baseGold + " = " + prize + " gold");
    }
}
