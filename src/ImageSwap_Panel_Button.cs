/*
 * Shows a white highlight behind a panel button only while the pointer is over it, by switching
 * the Image alpha between 0 and 1.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ImageSwap_Panel_Button : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    // Use this for initialization
    void Start ()
    {
        this.gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
	}

    public void OnPointerEnter(PointerEventData eventData)
    {
        this.gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f ,1f);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        this.gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f ,0f);
    }
}
