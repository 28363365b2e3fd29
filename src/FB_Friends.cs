/*
 * Fetches the app's score list from the Facebook Graph API and posts new high scores, driven by
 * events on the shared FB_Manager. OnEnable subscribes QueryScores and SetScore to the manager's
 * events, and OnDisable removes them. Awake runs before OnEnable, so fbManager is set before the
 * handlers attach. When logged in, QueryScores requests the scores. ScoresCallBack fills
 * scoreList, sets isDone and starts a coroutine that sets receivedPicture once every entry reports
 * finished.
 */
using Facebook.Unity;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
public class FB_Friends : MonoBehaviour
{
	private FB_Manager fbManager;

	private int index;

	public bool isDone;
	private bool hasData;

	public bool receivedPicture;

	[SerializeField, Space(5f)] public List<Friend> scoreList = new List<Friend>();

	public void Awake()
	{
		fbManager = FB_Manager.Instance;
	}

	private void OnEnable()
	{
		fbManager.EventFB_UpdateScore += QueryScores;
		fbManager.EventFB_SaveHighScore += SetScore;
	}

	private void OnDisable()
	{
		fbManager.EventFB_UpdateScore -= QueryScores;
		fbManager.EventFB_SaveHighScore -= SetScore;
	}

	public void QueryScores()
	{
		if (FB.IsLoggedIn)
		{
			//query all friends scores 
			FB.API("/app/scores?fields=score", HttpMethod.GET, ScoresCallBack);

		}
	}

	// the callback of scores api
	private void ScoresCallBack(IGraphResult result)
	{
		if (result.Error != null)
		{
			Debug.Log(result.Error);
			return;
		}
		fbManager.isProcesing = true;
		Debug.Log("Scores callback :" + result.RawResult.ToString());
		scoreList.Clear();
		//parsing JSON
		var data = JSONNode.Parse(result.RawResult);
		// Takes the response's first top-level value, which holds the array of score entries.
		data = data[0];
		// Counts every entry returned, including the ones the score filter below drops.
		index = data.Count;
		for (int i = 0; i < data.Count; i++)
		{
			// Builds each entry from its score and the first and second values of its user object.
			var user = new Friend((string)data[i]["score"], (string)data[i]["user"][0], (string)data[i]["user"][1]);
			// Entries scoring zero or less are dropped, so a friend with score 0 never reaches
			// scoreList.
			if (user.score > 0)
			{
				scoreList.Add(user);
			}
		}
		// score list is finished.
		isDone = true;
		StartCoroutine(CheckFriendPic());
	}

	private bool CheckPicture()
	{
		for (int i = 0; i < scoreList.Count; i++)
		{
			// Stops at the first unfinished entry. An empty list returns true, so receivedPicture
			// is set on the first check.
			if (!scoreList[i].hasFinishedRunning())
			{
				return false;
			}
		}
		return true;
	}

	private IEnumerator CheckFriendPic()
	{
		fbManager.isProcesing = true;
		// WaitUntil re-evaluates CheckPicture once per frame until it returns true.
		yield return new WaitUntil(() => CheckPicture());
		receivedPicture = true;
	}

	public void SetScore(int newScore)
	{
		//save new score
		var scoreData = new Dictionary<string, string>();
		// The Graph API takes the score as a string form field, for example 1500 becomes "1500".
		scoreData["score"] = newScore.ToString();

		//save to facebook
		FB.API("/me/scores", HttpMethod.POST, result =>
		{
			Debug.Log("Score submit result " + result.RawResult);
		}, scoreData);

	}
}
