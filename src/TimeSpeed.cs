/*
 * A component with empty Start and Update methods, so it has no behaviour yet.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeSpeed : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
