/*
 * Holds the super win screen's time label and two buttons, and is hidden from the component menu.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class SuperWinScreenCanvas : InstantiatableCanvas
{
    public Text timeText;
    public Button continueButton;
    public Button quitButton;
}
