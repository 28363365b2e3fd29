using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// References of the store's notice box, filled by Canvas_Payment.
/// </summary>
public class NoticeRef : MonoBehaviour {
    public Image image;
    public Text header;
    public Text contents;
}
