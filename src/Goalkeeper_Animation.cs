/*
 * Drives the goalkeeper's legacy Animation clips. A caller passes a direction flag and a blocking
 * state to PlayAnimation, which picks a move or block clip, while handlers hooked to the game
 * manager's events queue end-of-round clips and reset playback. The manager is fetched and
 * subscribed on enable and unsubscribed on disable, so the handlers run only while the component
 * is active. Speed set through SetAnimSpeed stays in force until a fresh-start event sets both
 * move clips back to 1.
 */
using UnityEngine;

public class Goalkeeper_Animation : MonoBehaviour
{
    public Animation goalkeeperAnimation;

    /// <summary>
    /// Integer values that match the plain int flags PlayAnimation receives.
    /// </summary>
    public enum Moveflag { LEFT = 1, RIGHT = 2, NONE = 3 };

    private Game_Manager gameManager;

    void Initialize()
    {
        gameManager = Game_Manager.Instance;
    }

    void OnEnable()
    {
        // The singleton is fetched before subscribing, because each += below goes through it.
        Initialize();
        gameManager.WinEvent += PlayWhenGoalScored;
        gameManager.LoseEvent += PlayWhenGoalDenied;
        gameManager.ResetEvent += StopAllAnimation;
        gameManager.FreshStartEvent += FreshReset;
        gameManager.GameOverEvent += PlayWhenGoalDenied;
    }

    private void OnDisable()
    {
        gameManager.WinEvent -= PlayWhenGoalScored;
        gameManager.LoseEvent -= PlayWhenGoalDenied;
        gameManager.ResetEvent -= StopAllAnimation;
        gameManager.FreshStartEvent -= FreshReset;
        gameManager.GameOverEvent -= PlayWhenGoalDenied;
    }

    public void PlayAnimation(int moveFlag, bool isBlocking)
    {
        // Once the game is over no directional clip starts, so the queued win or lose clip is left
        // to play.
        if (Game_Manager.Instance.isGameOver)
            return;
        if (!isBlocking)
        {
            // With LEFT only this first branch runs, and RIGHT and NONE are picked by the if/else
            // that follows.
            if (moveFlag == (int)Moveflag.LEFT)
                PlayMoveLeft();
            if (moveFlag == (int)Moveflag.RIGHT)
                PlayMoveRight();
            else if (moveFlag == (int)Moveflag.NONE)
                PlayDefault();
        }
        else
        {
            if (moveFlag == (int)Moveflag.LEFT)
                PlayBlockLeft();
            if (moveFlag == (int)Moveflag.RIGHT)
                PlayBlockRight();
            else if (moveFlag == (int)Moveflag.NONE)
                PlayBlock();
        }
    }

    public void PlayDefault()
    {
        goalkeeperAnimation.CrossFade("Default");
    }

    public void PlayMoveLeft()
    {
        // A move clip starts only when no clip at all is playing, so it never cuts into a running
        // one.
        if (!CheckIfPlaying())
        {
            goalkeeperAnimation.Play("MoveLeft");
        }
    }

    public void PlayMoveRight()
    {
        if (!CheckIfPlaying())
        {
            goalkeeperAnimation.Play("MoveRight");
        }
    }

    public void PlayBlock()
    {
        goalkeeperAnimation.Play("Block");
    }

    public void PlayBlockLeft()
    {
        // GetClip converts to false when the clip is missing, so nothing is played in that case,
        // and a sprint already in progress is not restarted.
        if (goalkeeperAnimation.GetClip("SpeedUpLeft"))
            if (!CheckIfPlaying("SpeedUpLeft"))
            {
                // Stopping everything first also turns playAutomatically off.
                StopAllAnimation();
                goalkeeperAnimation.Play("SpeedUpLeft");
            }
    }

    public void PlayBlockRight()
    {
        if (goalkeeperAnimation.GetClip("SpeedUpRight"))
            if (!CheckIfPlaying("SpeedUpRight"))
            {
                StopAllAnimation();
                goalkeeperAnimation.Play("SpeedUpRight");
            }
    }

    public void PlayWin()
    {
        goalkeeperAnimation.Play("Win");
    }

    public void PlayLose()
    {
        goalkeeperAnimation.Play("Lose");
    }

    public void PlayHit()
    {
        goalkeeperAnimation.Play("Hit");
        // Win is crossfaded in only after Hit has finished.
        goalkeeperAnimation.CrossFadeQueued("Win");
    }

    public void PlayWhenGoalScored()
    {
        goalkeeperAnimation.CrossFadeQueued("Lose");
    }

    public void PlayWhenGoalDenied()
    {
        goalkeeperAnimation.CrossFadeQueued("Win");
        // StopAllAnimation turns this back off on reset.
        goalkeeperAnimation.playAutomatically = true;
    }

    public bool CheckIfPlaying()
    {
        return goalkeeperAnimation.isPlaying;
    }

    public bool CheckIfPlaying(string anim)
    {
        return goalkeeperAnimation.IsPlaying(anim);
    }

    public void StopAllAnimation()
    {
        // The component is re-enabled first, since DisableAnim may have switched it off.
        goalkeeperAnimation.enabled = true;
        goalkeeperAnimation.Stop();
        goalkeeperAnimation.playAutomatically = false;
    }

    void FreshReset()
    {
        goalkeeperAnimation.enabled = true;
        // This undoes any scaling applied by SetAnimSpeed.
        goalkeeperAnimation["MoveLeft"].speed = 1;
        goalkeeperAnimation["MoveRight"].speed = 1;
    }

    public void DisableAnim()
    {
        goalkeeperAnimation.enabled = false;
    }

    public void EnableAnim()
    {
        goalkeeperAnimation.enabled = true;
    }

    public void SetAnimSpeed(float speed)
    {
        goalkeeperAnimation["MoveLeft"].speed = speed;
        goalkeeperAnimation["MoveRight"].speed = speed;
    }
}
