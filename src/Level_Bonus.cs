using UnityEngine;

/// <summary>
/// Bonus level marker; Game_Difficulty reads the instance.
/// </summary>
public class Level_Bonus : MonoBehaviour {

    public static Level_Bonus Instance;

    private void Awake() {
        Instance = this;
    }
}
