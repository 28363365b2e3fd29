/*
 * Plays the "Goal" clip on the attached Animation each time Game_Manager raises its win event,
 * subscribing on enable and unsubscribing on disable.
 */
using UnityEngine;

public class Goal_Animation : MonoBehaviour {

    #region Private Data
    private Animation goalAnimation;
    #endregion

    #region Private Methods
    private void Initialize () {

        goalAnimation = GetComponent<Animation>();
    }

    private void OnEnable () {

        Initialize();

        Game_Manager.Instance.WinEvent += new Game_Manager.GeneralEventHandler(TriggerGoalAnim);
    }

    private void OnDisable () {

        Game_Manager.Instance.WinEvent -= new Game_Manager.GeneralEventHandler(TriggerGoalAnim);
    }

    private void TriggerGoalAnim ()
    {
        // Stopping first makes the clip restart from its beginning if it is still playing.
        goalAnimation.Stop();
        goalAnimation.Play("Goal");
    }
    #endregion
}
