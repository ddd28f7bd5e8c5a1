/*
 * Typed wrapper paired with DiseaseTrackerCanvas that passes an optional configure callback to its
 * base.
 */
using UnityEngine;
using UnityEngine.Events;

public class DiseaseTrackerUI : InstantiatableUI<DiseaseTrackerUI, DiseaseTrackerCanvas>
{
    public DiseaseTrackerUI(UnityAction<DiseaseTrackerUI> configure = null) : base(configure)
    {
    }
}
