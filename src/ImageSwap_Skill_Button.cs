/*
 * Highlights a skill button on hover: the Image turns opaque white with white text, and on exit it
 * goes back to the resting grey with black text.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ImageSwap_Skill_Button : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    float r, g, b, a;

    // Use this for initialization
    void Start()
    {
        // The resting colour is grey at 200/255 ≈ 0.78 per channel, at about half opacity (128/255
        // ≈ 0.50).
        r = g = b = 200f / 255f;
        a = 128f / 255f;
        this.gameObject.GetComponentInChildren<Text>().color = Color.black;
        this.gameObject.GetComponent<Image>().color = new Color(r, g, b, a);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        this.gameObject.GetComponentInChildren<Text>().color = Color.white;
        this.gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        this.gameObject.GetComponentInChildren<Text>().color = Color.black;
        this.gameObject.GetComponent<Image>().color = new Color(r, g, b, a);
    }
}
