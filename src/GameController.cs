/*
 * Runs the game loop around the simulation. Start builds the HUD, tracker, win, super-win and
 * main-menu UIs and wires their events to speed changes, plague placement, restart and quit.
 * StartGame begins a five-second game-over poll. OnEnable starts a coroutine that pays currency
 * each tick according to how many infections exist. Update handles the menu, pause and speed keys,
 * and refreshes the HUD every frame.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class GameController : MonoBehaviour {

	/// <summary>
	/// Maps the total count of infections to the currency paid each tick.
	/// </summary>
	[SerializeField] private AnimationCurve currencyCurve;

	public static GameController Current { get; private set; }

	private HUDUI hudUi;
	private MainMenuUI menuUi;
	private DiseaseTrackerUI trackerUi;

	private Coroutine plagueSelectRoutine;

	private WinScreenUI winUi;
	private SuperWinScreenUI superWinUi;
	

#pragma warning disable CS0649
	[SerializeField]
	private int currency = 100;

	/// <summary>
	/// Set by StartGame; the Cancel key only toggles the menu once play has begun.
	/// </summary>
	private bool isPlaying = false;

	[SerializeField]
	public UpgradeCost coughCost;
	[SerializeField]
	public UpgradeCost vomitCost;
	[SerializeField]
	public UpgradeCost greedCost;
	[SerializeField]
	public UpgradeCost natureLoverCost;
	[SerializeField]
	public UpgradeCost gluttonCost;
	[SerializeField]
	public UpgradeCost atheistCost;
	[SerializeField]
	public UpgradeCost alcoholismCost;
	[SerializeField]
	public SpellCost explosionCost;

	[SerializeField]
	private float diseaseTickInterval = 1;

	public readonly UnityEvent onGameStart = new UnityEvent();

#pragma warning restore CS0649

	[Header("Disease explosion variables")]
	public float diseaseExplosionRange = 30f;
	public float diseaseExplosionInfectRange = 10f;

	[Header("Win condition variables")]
	[Range(0f, 1f)]
	public float percentageToWin = 0.8f;

	public int Currency {
		get {
			return currency;
		}
		set {
			currency = value;
			if (hudUi != null) {
				hudUi.RefreshPlagueWindow();
			}
		}
	}

	public bool IsPaused { get; private set; }

	public float timeStartStamp { get; private set; }

	/// <summary>
	/// Last non-zero speed, so that unpausing with Jump returns to it.
	/// </summary>
	private int lastSpeed = 1;

	#region Functional
	private void Awake() {
		Current = this;
	}

	/// <summary>
	/// Speed 3 maps to a time scale of 4 and 0 pauses the game; any other value runs at 1 but is
	/// still stored as lastSpeed.
	/// </summary>
	private void SpeedChange(int speed) {
		lastSpeed = speed == 0 ? 1 : speed;
		IsPaused = speed == 0;
		switch (speed) {
			case 0:
				Time.timeScale = 0;
				break;
			case 1:
				Time.timeScale = 1;
				break;
			case 2:
				Time.timeScale = 2;
				break;
			case 3:
				Time.timeScale = 4;
				break;
			default:
				Time.timeScale = 1;
				break;
		}
	}

	private void Start() {
		// Built in Start rather than Awake, so Current is already set when the UIs are
		// constructed.
		hudUi = new HUDUI(this, cfg => {
			cfg.onStartingNewPlague.AddListener(StartNewPlague);
			cfg.onSpeedChange.AddListener(SpeedChange); 
		});

		trackerUi = new DiseaseTrackerUI();

		winUi = new WinScreenUI(cfg => {
			cfg.continueGame.AddListener(() =>{
				winUi.Hide();
			});
			cfg.quitGame.AddListener(() =>{
				Application.Quit();
			});
		});

		superWinUi = new SuperWinScreenUI(cfg => {
			cfg.continueGame.AddListener(() => {
				superWinUi.Hide();
			});
			cfg.quitGame.AddListener(() => {
				Application.Quit();
			});
		});

		menuUi = new MainMenuUI(cfg => {
			cfg.onStartNewGame.AddListener(() => {
				cfg.SwitchToActivePlayButtons();
				hudUi.Show();
				trackerUi.Show();
				StartGame();
			});
			cfg.onContinue.AddListener(() => {
				hudUi.Show();
				trackerUi.Show();
				cfg.Hide();
			});
			cfg.onExit.AddListener(() => {
				Application.Quit();
			});
			cfg.onRestart.AddListener(() => {
				SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
			});
			cfg.onShow.AddListener(() => {
				hudUi.Hide();
				trackerUi.Hide();
			});
		});
		menuUi.Show();
		menuUi.FadeIn(3.14f);
	}

	public void StartGame() {
		isPlaying = true;
		timeStartStamp = Time.time;
		menuUi.Hide();
		onGameStart.Invoke();

		StartCoroutine(GameOverCheck());
	}

	/// <summary>
	/// Checks every five seconds of scaled time by starting a fresh coroutine rather than looping,
	/// and stops once the win screen is shown. That needs game over in DiseaseManager and also no
	/// active agent with a non-zero mask.
	/// </summary>
	IEnumerator GameOverCheck() {
		yield return new WaitForSeconds(5f);

		if (DiseaseManager.Instance.IsGameOver()) {
			int diseased = MonoSingleton<AgentTracker>.Instance.GetEnumerator().Where(
				a => a.gameObject.activeSelf && a.DiseaseIdMask != 0
			).Count();
			if (diseased <= 0) {
				winUi.Show();
				hudUi.Hide();
				trackerUi.Hide();
				if (menuUi.IsShowing) {
					menuUi.Hide();
				}
				yield break;
			}
		}
		StartCoroutine(GameOverCheck());
	}

	/// <summary>
	/// For example, a percentage of 0.85 against the default 0.8 shows the super-win screen;
	/// nothing stops this from being shown again on later calls.
	/// </summary>
	public void WinCheck(float percentage) {
		if (percentage >= percentageToWin) {
			superWinUi.Show();
			hudUi.Hide();
			trackerUi.Hide();
			if (menuUi.IsShowing) {
				menuUi.Hide();
			}
		}
	}

	[Serializable]
	public class UpgradeCost {
		[SerializeField]
		private int baseCost = 5;
		[SerializeField]
		private int costPerLevel = 5;

		private float squareMod = 0.05f;

		public int MaxLevel {
			get {
				return maxLevel;
			}
		}

#pragma warning disable CS0649
		[SerializeField]
		private int maxLevel = 10;
#pragma warning restore CS0649

		public int GetCost(int level) {
			// With the defaults, level 10 costs 5 + 50 + (int)(100 × 0.05) = 60.
			return baseCost + (costPerLevel * level) + (int)((level * level) * squareMod);
		}
	}

	[Serializable]
	public class SpellCost {

		[SerializeField]
		private int timesUsedMod = 0;
		public int TimesUsed { get {
				return timesUsed;
			}
		}

		private int timesUsed;

		public void IncrementUsed() {
			++timesUsed;
		}

		private float squareMod = 0.05f;

		[SerializeField]
		private int baseCost = 5;
		[SerializeField]
		private int costPerLevel = 5;

		public int GetCost(int level) {
			// timesUsedMod defaults to 0, so uses only raise the cost when it is set in the
			// Inspector.
			return baseCost + (costPerLevel * level) + (timesUsed * timesUsedMod) + (int)((level * level) * squareMod);
		}
	}

	/// <summary>
	/// A second press while selection is pending cancels it and drops the location listeners.
	/// </summary>
	private void StartNewPlague(int buttonNumber) {
		if (plagueSelectRoutine == null) {
			plagueSelectRoutine = StartCoroutine(SelectPlagueTarget(buttonNumber));
		} else {
			StopCoroutine(plagueSelectRoutine);
			plagueSelectRoutine = null;
			hudUi.HideLocationWindow();
			hudUi.onLocationSelected.RemoveAllListeners();
		}
	}

	/// <summary>
	/// Polls every frame until the HUD listener supplies a location, then seeds the first
	/// infectable station that has no disease and matches that location; if there is none, nothing
	/// happens.
	/// </summary>
	private IEnumerator SelectPlagueTarget(int buttonNumber) {
		HUDUI.Location l = HUDUI.Location.None;
		UnityAction<HUDUI.Location> function = (t) => {
			l = t;
		};

		hudUi.onLocationSelected.AddListener(function);
		hudUi.ShowLocationWindow();

		while (l == HUDUI.Location.None) {
			yield return null;
		}
		hudUi.onLocationSelected.RemoveListener(function);
		hudUi.HideLocationWindow();

		var station = FindObjectsOfType<AgentStation>().FirstOrDefault(s => s.infectable && s.diseaseId == -1 && LocationMatches(l, s.Id));
		if (station != null) {
			hudUi.StartNewPlague(station);
		}

		plagueSelectRoutine = null;
	}

	private bool LocationMatches(HUDUI.Location loc, string locationId) {
		switch (loc) {
			case HUDUI.Location.Farm:
				return locationId.Equals("Farm");
			case HUDUI.Location.Forest:
				return locationId.Equals("Forest");
			case HUDUI.Location.Mine:
				// The Mine choice matches stations whose id is "Quarry".
				return locationId.Equals("Quarry");
			default:
				return false;
		}
	}

	void Update() {
		hudUi.RefreshPlagueWindow();
		hudUi.RefreshTally();
		if (Input.GetButtonDown("Cancel") && isPlaying) {
			if(!menuUi.IsShowing) {
				menuUi.Show();
			}
			else {
				menuUi.Hide();
			}
		}
		// Pausing sets the time scale directly, so lastSpeed keeps the speed to resume to.
		if (Input.GetButtonDown("Jump")) {
			if (IsPaused) {
				SpeedChange(lastSpeed);
			} else {
				Time.timeScale = 0;
				IsPaused = true;
			}
		}
		if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1)) {
			SpeedChange(1);
		}
		if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2)) {
			SpeedChange(2);
		}
		if(Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3)) {
			SpeedChange(3);
		}
	}

	private void OnEnable() {
		StartCoroutine(TickDiseaseScore());
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so no currency is paid while paused.
	/// </summary>
	private IEnumerator TickDiseaseScore() {
		while (enabled) {
			yield return new WaitForSeconds(diseaseTickInterval);
			int nInfections = 0;
			foreach (var agent in MonoSingleton<AgentTracker>.Instance.GetEnumerator().Where(a => a.gameObject.activeSelf)) {
				int diseaseMask = agent.DiseaseIdMask;
				// Counts the set bits, so a mask of 0b101 adds two infections.
				for (int index = 0; index < 32; ++index) {
					int bit = 1 << index;
					if ((diseaseMask & bit) != 0) {
						nInfections++;
					}
				}
			}
			// Goes through the Currency setter, which refreshes the HUD; the curve value is
			// truncated to an int.
			Currency += (int)currencyCurve.Evaluate(nInfections);
		}
	}

		
	#endregion
}
