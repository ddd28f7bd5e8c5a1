/*
 * Resets two sliders and a toggle to zero each time the panel is enabled, and subscribes their
 * change handlers once in Start.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour
{
    public Slider musicSlider;
    public Slider fxSlider;
    public Toggle vfxToggle;

    /// <summary>
    /// The first OnEnable runs before Start, so that reset fires no handlers. On later enables, a
    /// value that changes does fire onValueChanged.
    /// </summary>
    private void OnEnable()
    {
        musicSlider.value = 0;
        fxSlider.value = 0;

        vfxToggle.isOn = false;
    }

    private void Start()
    {
        vfxToggle.onValueChanged.AddListener(VfxToggleChanged);
        musicSlider.onValueChanged.AddListener(MusicSliderChanged);

        fxSlider.onValueChanged.AddListener(FxSliderChanged);
    }

    private void Update()
    {

    }

    void VfxToggleChanged(bool toggleValue)
    {
    }

    void MusicSliderChanged(float sliderValue)
    {
    }

    void FxSliderChanged(float sliderValue)
    {

    }
}
