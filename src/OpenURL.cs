/*
 * Opens the link set in the Inspector with Application.OpenURL when OpenLink is called, for
 * example from a UI button.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour
{
    [SerializeField] string link;

    void Start()
    {

    }

    public void OpenLink()
    {
        Application.OpenURL(link);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
