/*
 * Holds a player's score and name with an optional Facebook id. Entries built with an id request a
 * 128-pixel square profile picture from the Graph API. Callers poll hasFinishedRunning to learn
 * when that asynchronous request has answered.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;

[System.Serializable]
public class Friend
{
    public int score;
    public string name;
    public string id;
    public Sprite profilePic;
    bool isFinished;


    public Friend(string score, string name, string id)
    {
        // int.Parse throws if the score string is not a whole number.
        this.score = int.Parse(score);
        this.name = name;
        this.id = id;
        GetProfilePicture();
    }

    public Friend(int score, string name, string id)
    {
        this.score = score;
        this.name = name;
        this.id = id;
        GetProfilePicture();
    }

    public Friend(string score, string name)
    {
        this.score = int.Parse(score);
        this.name = name;
        this.id = null;
        this.profilePic = null;
    }

    public Friend(int score, string name)
    {
        this.score = score;
        this.name = name;
        this.id = null;
        this.profilePic = null;
    }

    public void GetProfilePicture()
    {

        FB.API("/" + id + "/picture?type=square&height=128&width=128", HttpMethod.GET, CallbackProfilePic);
    }

    void CallbackProfilePic(IGraphResult result)
    {
        if (result.Texture != null)
        {
            profilePic = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), new Vector2());
        }
        else
        {
            Debug.Log(result.Error);
        }
        // Set on success and failure alike, so it means the request answered, not that profilePic
        // is set. It stays false for friends built without an id, since they never make the
        // request.
        isFinished = true;
    }

    public bool hasFinishedRunning()
    {
        return isFinished;
    }
}
