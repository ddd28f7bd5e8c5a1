/*
 * Keeps a reference to its own RectTransform, refreshed whenever the component is validated in the
 * editor, next to an array of images set in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiseaseTracker : MonoBehaviour {
	public RectTransform rectT;
	public Image[] images;

	private void OnValidate() {
		rectT = GetComponent<RectTransform>();
	}
}
