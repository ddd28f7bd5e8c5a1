/*
 * Holds the win screen's kill and time labels and two buttons, hidden from the component menu.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class WinScreenCanvas : InstantiatableCanvas
{
    public Text killText;
    public Text timeText;
    public Button continueButton;
    public Button quitButton;
}
