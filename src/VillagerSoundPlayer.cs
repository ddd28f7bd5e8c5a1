using UnityEngine;

/// <summary>
/// Plays a villager's cough and vomit clips on its AudioSource.
/// </summary>
public class VillagerSoundPlayer : MonoBehaviour
{
    [SerializeField]
    private AudioClip coughClip;
    [SerializeField]
    private AudioClip vomitClip;

    public void PlayCoughSound()
    {
        GetComponent<AudioSource>().PlayOneShot(coughClip, 1f);
    }

    public void PlayVomitSound()
    {
        GetComponent<AudioSource>().PlayOneShot(vomitClip, 1f);
    }
}
