/*
 * Plays short interface sound effects through one AudioSource on the same GameObject. Each public
 * method pairs a serialized clip with its volume and fires it with PlayOneShot, so overlapping
 * sounds don't interrupt each other. The source is looked up in Start, so these methods depend on
 * Start having run first.
 */
using UnityEngine;

public class UISoundController : MonoBehaviour
{
    private AudioSource source;
    
    [SerializeField]
    private AudioClip clickClip;
    [SerializeField]
    private AudioClip infectClip;
    [SerializeField]
    private AudioClip physicalUpgradeClip;
    [SerializeField]
    private AudioClip behaviouralUpgradeClip;
    [SerializeField]
    private AudioClip pauseClip;
    [SerializeField]
    private AudioClip normalClip;
    [SerializeField]
    private AudioClip fastClip;
    [SerializeField]
    private AudioClip fasterClip;

    /// <summary>
    /// Each volume is a 0 to 1 scale factor passed with its clip to PlayOneShot.
    /// </summary>
    [SerializeField, Range(0, 1f)]
    private float clickVolume;
    [SerializeField, Range(0, 1f)]
    private float infectVolume;
    [SerializeField, Range(0, 1f)]
    private float upgradeVolume;
    [SerializeField, Range(0, 1f)]
    private float timeVolume;

    // Start is called before the first frame update
    void Start()
    {
        // Only the AudioSource on this GameObject is used; if none exists, source stays null.
        source = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlayClickSound()
    {
        source.PlayOneShot(clickClip, clickVolume);
    }

    public void PlayInfectSound()
    {
        source.PlayOneShot(infectClip, infectVolume);
    }

    /// <summary>
    /// The physical and behavioural upgrade sounds share upgradeVolume, so changing it affects
    /// both.
    /// </summary>
    public void PlayPhysicalSound()
    {
        source.PlayOneShot(physicalUpgradeClip, upgradeVolume);
    }

    public void PlayBehaviouralSound()
    {
        source.PlayOneShot(behaviouralUpgradeClip, upgradeVolume);
    }

    public void PlayPauseSound()
    {
    }

    public void PlayNormalSound()
    {
    }

    public void PlayFastSound()
    {
    }

    public void PlayFasterSound()
    {
    }
}
