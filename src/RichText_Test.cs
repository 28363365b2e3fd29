/*
 * Copies the inspector string into the Text every frame, so edits to textValue show up immediately
 * while playing.
 */
using UnityEngine;
using UnityEngine.UI;

public class RichText_Test : MonoBehaviour
{
    public Text text;
    [TextArea(1, 5)]
    public string textValue;

    void Start()
    {

    }

    void Update()
    {
        text.text = textValue;
    }
}
