/*
 * Builds a main-menu UI whose start-game and destroy events only write log messages.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour {

	private MainMenuUI mainMenuUi;

	private void Awake() {
		mainMenuUi = new MainMenuUI(cfg => {
			cfg.onStartNewGame.AddListener(() => {
				Debug.Log("START");
			});
			cfg.onDestroy.AddListener(() => {
				Debug.Log("DED");
			});
		});
	}

	private void Update() {

	}

}
