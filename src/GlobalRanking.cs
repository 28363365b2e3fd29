/*
 * Serializable record of one global ranking entry: user ID, display name, score and rank, with a
 * parameterless and a full constructor.
 */
using System;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class GlobalRanking
{
	public string userID;
	public string name;
	public int score;
	public int globalRank;

	public GlobalRanking()
	{

	}
	
	public GlobalRanking(string userID, string name,int score,int globalRank)
	{
		this.userID = userID;
		this.name = name;
		this.score = score;
		this.globalRank = globalRank;
	}
}
