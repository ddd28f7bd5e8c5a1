/*
 * Holds the HUD's scene references: speed controls, population tally texts and bars, currency, the
 * three new-plague buttons with their location panel, and the plague upgrade window. HUDUI wires
 * all behaviour onto them.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class HUDCanvas : InstantiatableCanvas
{
    public Button pauseButton;
    public Button speedButton1, speedButton2, speedButton3;

    [Space]
    public Text infectedText;
    public Text deadText;
    public Text healthyText;

    public Image deadBar;
    public Image infectedbar;

    public Text currencyScore;

    public Button newPlagueButton1;
    public Button newPlagueButton2;
    public Button newPlagueButton3;
    public Transform plagueButtonGroup;

    [Space]
    public Transform locationPanel;
    public Button farmLocationButton;
    public Button mineLocationButton;
    public Button forestLocationButton;

    [Space]
    public GameObject plagueWindow;

    public Image plagueSkullImage;

    public TextButton coughButton;
    public TextButton vomitButton;
    public TextButton alcoholismButton;
    public TextButton greedButton;
    public TextButton gluttonButton;
    public TextButton atheismButton;
    public TextButton natureLoveButton;

    public TextButton explosionButton;

    /// <summary>
    /// The new-plague button whose location choice is pending, or null when none is; HUDUI sets and
    /// clears it.
    /// </summary>
    public Button locationSelectingButton { get; set; }

    public Toggle[] GetPlagueButtons()
    {
        // Only toggles on active objects under the group are returned.
        return plagueButtonGroup.GetComponentsInChildren<Toggle>();
    }

    public void SelectLocation()
    {
        
    }
}
