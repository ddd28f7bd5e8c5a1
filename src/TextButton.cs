/*
 * In the editor, OnValidate fills in the Button and the first Text found, including inactive
 * children.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class TextButton : MonoBehaviour
{
    public Button button;
    public Text text;
    public Text additional;

    private void OnValidate()
    {
        button = GetComponent<Button>();
        // The additional field is not filled here.
        text = GetComponentInChildren<Text>(true);
    }
}
