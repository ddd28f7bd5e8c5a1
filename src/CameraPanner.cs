using UnityEngine;

public class CameraPanner : MonoBehaviour
{
    [SerializeField]
    private float panSpeed = 5;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 direction = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        // Normalized so diagonal input is not faster than straight input. Scrolling the wheel up
        // lowers the camera.
        direction.Normalize();
        transform.position += direction * Time.deltaTime * panSpeed  + Vector3.up * -Input.mouseScrollDelta.y;
    }
}
