/*
 * Drives the in-game HUD on top of HUDCanvas. The constructor wires every button, and upgrade
 * purchases are charged and applied to the disease currently shown in the plague window; the tally
 * and window refresh methods redraw text from game state. Starting a plague takes two steps: a
 * new-plague button stores itself as pending and opens the location panel, then a location button
 * infects a free station, creates a disease and turns the pending button into the toggle for that
 * disease's window. currentDisease, shared by every upgrade handler, is -1 until such a toggle
 * opens the window.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HUDUI : InstantiatableUI<HUDUI, HUDCanvas>
{
    private GameController gameController;

    public readonly UnityEvent<int> onStartingNewPlague = new NewPlagueEvent();
    public readonly UnityEvent<Location> onLocationSelected = new LocationSelectEvent();
    public readonly UnityEvent<int> onSpeedChange = new SpeedChangeEvent();

    public enum Location { None, Farm, Mine, Forest }

    /// <summary>
    /// Invoked at the end of each RefreshTally; each started plague adds a listener that rewrites
    /// its button tooltip.
    /// </summary>
    private readonly UnityEvent refreshTooltips = new UnityEvent();

    /// <summary>
    /// Id of the disease open in the plague window, or -1 when it is closed; every upgrade and
    /// explosion charge is applied to it.
    /// </summary>
    private int currentDisease = -1;

    /// <summary>
    /// The authored canvas texts hold format placeholders and are captured once, so each refresh
    /// formats from the original text and not from the last output.
    /// </summary>
    private string infectTextTemplate;
    private string deadTextTemplate;
    private string healthyTextTemplate;

    // This helper function returns how many upgrades have been made to the disease.
    public int TotalDiseaseLevel(DiseaseManager.Disease d)
    {
        // Sums only the seven upgrade levels; explosionsUsed is left out, so casting the spell
        // does not raise upgrade prices.
        return (
                                    d.alcoholicLevel +
                                    d.atheistLevel +
                                    d.coughLevel +
                                    d.gluttonLevel +
                                    d.greedLevel +
                                    d.natureLoverLevel +
                                    d.vomitLevel);
    }

    public HUDUI(GameController gc, UnityAction<HUDUI> configure = null) : base(configure)
    {
        gameController = gc;

        // Read here, before any refresh overwrites the texts.
        infectTextTemplate = Canvas.infectedText.text;
        deadTextTemplate = Canvas.deadText.text;
        healthyTextTemplate = Canvas.healthyText.text;

        Canvas.alcoholismButton.button.onClick.AddListener(() =>
        {
            // The cost is read from the total before the level increments, so each upgrade's price
            // depends on how many upgrades of any kind the disease already has; with cough 2 and
            // greed 1, the next alcoholism level costs GetCost(3).
            UpdateDisease((ref DiseaseManager.Disease d) =>
            {
                // Here we evaluate how much the opgrade should cost.
                gameController.Currency -= gameController.alcoholismCost.GetCost(TotalDiseaseLevel(d));
                d.alcoholicLevel++;
            });

            // Redraws prices, enabled states and currency after the purchase.
            RefreshPlagueWindow();
        });

        Canvas.atheismButton.button.onClick.AddListener(() =>
        {
            UpdateDisease((ref DiseaseManager.Disease d) =>
            {
                // Here we evaluate how much the opgrade should cost.
                gameController.Currency -= gameController.atheistCost.GetCost(TotalDiseaseLevel(d));
                d.atheistLevel++;
            });

            RefreshPlagueWindow();
        });

        Canvas.coughButton.button.onClick.AddListener(() =>
        {
            UpdateDisease((ref DiseaseManager.Disease d) =>
            {
                // Here we evaluate how much the opgrade should cost.
                gameController.Currency -= gameController.coughCost.GetCost(TotalDiseaseLevel(d));
                d.coughLevel++;
            });

            RefreshPlagueWindow();
        });

        Canvas.gluttonButton.button.onClick.AddListener(() =>
        {
            UpdateDisease((ref DiseaseManager.Disease d) =>
            {
                // Here we evaluate how much the opgrade should cost.
                gameController.Currency -= gameController.gluttonCost.GetCost(TotalDiseaseLevel(d));
                d.gluttonLevel++;
            });

            RefreshPlagueWindow();
        });

        Canvas.greedButton.button.onClick.AddListener(() =>
        {
            UpdateDisease((ref DiseaseManager.Disease d) =>
            {
                // Here we evaluate how much the opgrade should cost.
                gameController.Currency -= gameController.greedCost.GetCost(TotalDiseaseLevel(d));
                d.greedLevel++;
            });

            RefreshPlagueWindow();
        });

        Canvas.natureLoveButton.button.onClick.AddListener(() =>
        {
            UpdateDisease((ref DiseaseManager.Disease d) =>
            {
                // Here we evaluate how much the opgrade should cost.
                gameController.Currency -= gameController.natureLoverCost.GetCost(TotalDiseaseLevel(d));
                d.natureLoverLevel++;
            });

            RefreshPlagueWindow();
        });

        Canvas.vomitButton.button.onClick.AddListener(() =>
        {
            UpdateDisease((ref DiseaseManager.Disease d) =>
            {
                // Here we evaluate how much the opgrade should cost.
                gameController.Currency -= gameController.vomitCost.GetCost(TotalDiseaseLevel(d));
                d.vomitLevel++;
            });

            RefreshPlagueWindow();
        });

        // Init hands the controller to the explosion before its use event is subscribed.
        DiseaseExplosion.Instance.Init(gameController);

        // The charge happens when the spell reports a use, not when its button is pressed;
        // IncrementUsed updates the shared explosion cost object, whose TimesUsed the spell button
        // shows.
        DiseaseExplosion.Instance.spellUsedEvents.AddListener(() =>
        {
            UpdateDisease((ref DiseaseManager.Disease d) =>
            {
                // Here we evaluate how much the current spell should cost.
                gameController.Currency -= gameController.explosionCost.GetCost(TotalDiseaseLevel(d));
                d.explosionsUsed++;
            });

            gameController.explosionCost.IncrementUsed();

            RefreshPlagueWindow();
        });

        Canvas.explosionButton.button.onClick.AddListener(() =>
        {
            // Only arms or disarms the spell; nothing is charged here.
            DiseaseExplosion.Instance.ToggleActive();

            RefreshPlagueWindow();
        });

        // These are named methods so that StartNewPlague(AgentStation) can remove exactly these
        // listeners later.
        Canvas.newPlagueButton1.onClick.AddListener(StartNewPlague1);
        Canvas.newPlagueButton2.onClick.AddListener(StartNewPlague2);
        Canvas.newPlagueButton3.onClick.AddListener(StartNewPlague3);

        // The mine button targets stations with Id "Quarry". First throws if no infectable station
        // matches, and ShowLocationWindow disables a button whose station is missing or already
        // infected.
        Canvas.forestLocationButton.onClick.AddListener(() => StartNewPlague(
            UnityEngine.Object.FindObjectsOfType<AgentStation>().Where(s => s.infectable && s.Id.Equals("Forest")).First()));
        Canvas.farmLocationButton.onClick.AddListener(() => StartNewPlague(
            UnityEngine.Object.FindObjectsOfType<AgentStation>().Where(s => s.infectable && s.Id.Equals("Farm")).First()));
        Canvas.mineLocationButton.onClick.AddListener(() => StartNewPlague(
            UnityEngine.Object.FindObjectsOfType<AgentStation>().Where(s => s.infectable && s.Id.Equals("Quarry")).First()));

        // Pause sends speed 0; subscribers of onSpeedChange apply the value.
        Canvas.pauseButton.onClick.AddListener(() => onSpeedChange.Invoke(0));
        Canvas.speedButton1.onClick.AddListener(() => onSpeedChange.Invoke(1));
        Canvas.speedButton2.onClick.AddListener(() => onSpeedChange.Invoke(2));
        Canvas.speedButton3.onClick.AddListener(() => onSpeedChange.Invoke(3));

        // Both panels start hidden until a plague button opens them.
        HideLocationWindow();
        Canvas.plagueWindow.SetActive(false);
    }

    public override void Show()
    {
        base.Show();
        Debug.Log("SHOW!");
    }

    // Can't compare buttons in all cases. Created 3 functions
    // http://answers.unity3d.com/questions/958934/how-to-remove-delegate-parameter-of-ui-buttonaddli.html
    // Experimental results at the same page would have to be RuntimeInitialized though.
    private void StartNewPlague1()
    {
        StartNewPlague(Canvas.newPlagueButton1);
    }

    private void StartNewPlague2()
    {
        StartNewPlague(Canvas.newPlagueButton2);
    }

    private void StartNewPlague3()
    {
        StartNewPlague(Canvas.newPlagueButton3);
    }

    private void StartNewPlague(Button button)
    {
        // Clicking the pending button again cancels the choice, while clicking another plague
        // button makes it pending and reopens the panel with fresh availability.
        if (button.Equals(Canvas.locationSelectingButton))
        {
            Canvas.locationSelectingButton = null;
            HideLocationWindow();
        }
        else
        {
            Canvas.locationSelectingButton = button;
            ShowLocationWindow();
        }
    }

    public void ShowLocationWindow()
    {
        // A location is offered only if an infectable station with that Id still has diseaseId -1,
        // meaning it carries no plague yet.
        Canvas.forestLocationButton.interactable = UnityEngine.Object.FindObjectsOfType<AgentStation>().Any(s => s.infectable && s.Id.Equals("Forest") && s.diseaseId == -1);
        Canvas.mineLocationButton.interactable = UnityEngine.Object.FindObjectsOfType<AgentStation>().Any(s => s.infectable && s.Id.Equals("Quarry") && s.diseaseId == -1);
        Canvas.farmLocationButton.interactable = UnityEngine.Object.FindObjectsOfType<AgentStation>().Any(s => s.infectable && s.Id.Equals("Farm") && s.diseaseId == -1);

        Canvas.locationPanel.gameObject.SetActive(true);
    }

    public void HideLocationWindow()
    {
        Canvas.locationPanel.gameObject.SetActive(false);
    }

    // Callback for when a disease is updated.
    private void UpdateDisease(DiseaseManager.UpdateDiseaseDelegate mod)
    {
        // Passes currentDisease, so this must only run while the plague window has a disease
        // selected.
        DiseaseManager.Instance.UpdateDisease(currentDisease, mod, true);
    }

    // Update the UI button for an upgrade
    private void UpdateUpgradeButton(TextButton button, int level, GameController.UpgradeCost cost)
    {
        var disease = DiseaseManager.Instance.GetDisease(currentDisease);

        int total = TotalDiseaseLevel(disease);

        // Shows progress such as "2/5" when level 2 of a MaxLevel of 5 is bought.
        button.text.text = level + "/" + cost.MaxLevel;
        // The button is enabled only below the cap and when the price at the current total level
        // is affordable.
        button.button.interactable = level < cost.MaxLevel && !(cost.GetCost(total) > gameController.Currency);
        button.additional.text = cost.GetCost(total).ToString();
    }

    // Update the UI button for the explosion
    private void UpdateSpellButton(TextButton button, GameController.SpellCost cost)
    {
        button.text.text = "Used " + cost.TimesUsed + " time(s)";
        var disease = DiseaseManager.Instance.GetDisease(currentDisease);

        int total = TotalDiseaseLevel(disease);

        // The spell has no level cap, so affordability alone enables it.
        button.button.interactable = cost.GetCost(total) <= gameController.Currency;
        button.additional.text = cost.GetCost(total).ToString();
    }

    // Refresh the head-up display tally
    public void RefreshTally()
    {
        // total counts only living (active) agents and dead counts the deactivated ones, so
        // healthy is total minus infected.
        int total = AgentTracker.Instance.GetEnumerator().Count(a => a.gameObject.activeSelf);
        int infected = AgentTracker.Instance.GetEnumerator().Count(a => a.DiseaseIdMask != 0 && a.gameObject.activeSelf);
        int dead = AgentTracker.Instance.GetEnumerator().Count(a => !a.gameObject.activeSelf);

        Canvas.infectedText.text = string.Format(infectTextTemplate, infected);
        Canvas.healthyText.text = string.Format(healthyTextTemplate, total - infected);
        Canvas.deadText.text = string.Format(deadTextTemplate, dead);

        // Bars are fractions of all tracked agents, living plus dead: 80 active, 20 infected and
        // 20 dead give an infected bar of (20 + 20) / 100 = 0.4 and a dead bar of 0.2, so the
        // infected bar includes the dead.
        Canvas.infectedbar.fillAmount = (float)(infected + dead) / (total + dead);
        Canvas.deadBar.fillAmount = (float)dead / (total + dead);

        // Lets each plague button update its tooltip with the new counts.
        refreshTooltips.Invoke();
    }

    // Refresh the disease window.
    public void RefreshPlagueWindow()
    {
        // Looks up currentDisease, so call this only while the plague window shows a disease.
        var disease = DiseaseManager.Instance.GetDisease(currentDisease);

        // Setting the upgrade buttons.
        UpdateUpgradeButton(Canvas.atheismButton, disease.atheistLevel, gameController.atheistCost);
        UpdateUpgradeButton(Canvas.alcoholismButton, disease.alcoholicLevel, gameController.alcoholismCost);
        UpdateUpgradeButton(Canvas.coughButton, disease.coughLevel, gameController.coughCost);
        UpdateUpgradeButton(Canvas.gluttonButton, disease.gluttonLevel, gameController.gluttonCost);
        UpdateUpgradeButton(Canvas.greedButton, disease.greedLevel, gameController.greedCost);
        UpdateUpgradeButton(Canvas.natureLoveButton, disease.natureLoverLevel, gameController.natureLoverCost);
        UpdateUpgradeButton(Canvas.vomitButton, disease.vomitLevel, gameController.vomitCost);

        // Setting the explosion button.
        UpdateSpellButton(Canvas.explosionButton, gameController.explosionCost);

        // Setting the current amount of currency.
        Canvas.currencyScore.text = gameController.Currency.ToString();
    }

    // Sets up for starting a new plague location.
    public void StartNewPlague(AgentStation plagueLocation)
    {
        HideLocationWindow();

        // Removes the location-selection listener from the pending button, leaving it free for the
        // disease toggle added below.
        if (Canvas.locationSelectingButton.Equals(Canvas.newPlagueButton1))
            Canvas.newPlagueButton1.onClick.RemoveListener(StartNewPlague1);
        else if (Canvas.locationSelectingButton.Equals(Canvas.newPlagueButton2))
            Canvas.newPlagueButton2.onClick.RemoveListener(StartNewPlague2);
        else if (Canvas.locationSelectingButton.Equals(Canvas.newPlagueButton3))
            Canvas.newPlagueButton3.onClick.RemoveListener(StartNewPlague3);

        // Kept in a local because the field is cleared next, and the closures below still need
        // this button.
        var button = Canvas.locationSelectingButton;
        Canvas.locationSelectingButton = null;

        // The new disease id is what the station is infected with and what both closures below
        // capture.
        int diseaseId = DiseaseManager.Instance.CreateDisease();

        Debug.Log("Infected " + plagueLocation);

        plagueLocation.Infect(diseaseId);

        // Set button color
        button.GetComponent<Image>().color = DiseaseManager.Instance.GetDisease(plagueLocation.diseaseId).color;

        // Associate button with disease
        button.onClick.AddListener(() =>
        {
            // A second click on the open disease closes the window and sets currentDisease back to
            // -1; otherwise the window switches to this disease.
            if (currentDisease == diseaseId)
            {
                Canvas.plagueWindow.SetActive(false);
                currentDisease = -1;
            }
            else
            {
                // The colour lookup takes a mask, so the id is turned into its single bit.
                Canvas.plagueSkullImage.color = DiseaseManager.Instance.GetDiseaseColor(1 << diseaseId);

                Canvas.plagueWindow.SetActive(true);
                currentDisease = diseaseId;

                RefreshPlagueWindow();
            }
        });

        // Set a listener on the local refresh tooltips event, to updat the button tooltip with the 
        // number of infected agents.
        refreshTooltips.AddListener(() =>
        {
            // Counts every tracked agent whose mask carries this disease's bit.
            button.GetComponentInChildren<TooltipElement>(true).TooltipText = "This plague currently infects " +
                AgentTracker.Instance.GetEnumerator().Count(a => (a.DiseaseIdMask & (1 << diseaseId)) != 0) +
                " inhabitants.";
        });
    }

    /// <summary>
    /// Concrete subclasses provide the instances for the public generic event fields.
    /// </summary>
    private class NewPlagueEvent : UnityEvent<int>
    {
    }

    private class LocationSelectEvent : UnityEvent<Location>
    {
    }

    private class SpeedChangeEvent : UnityEvent<int>
    {
    }
}
