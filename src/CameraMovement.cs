using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraMovement : MonoBehaviour 
{
    [Header("Movement options")]
    [SerializeField]
    bool invertScrollWheel;

    [Header("Movement variables")]
    [SerializeField, Range(0, 100)]
    float movementSpeed = 20f;
    [SerializeField, Range(0, 2000)]
    float scrollWheelSpeed = 500f;
    [SerializeField]
    Vector2 scrollWheelClamp = new Vector2(90f, 140f);
    [SerializeField]
    Vector3 clampCenter = Vector3.zero;
    [SerializeField, Range(0, 2000)]
    float clampRadius = 300f;

    [Header("Rotation options")]
    [SerializeField]
    bool invertRotationY = false;

    [Header("Rotation variables")]
    [SerializeField, Range(0, 100)]
    float rotationSpeedX = 20f;
    [SerializeField, Range(0, 100)]
    float rotationSpeedY = 20f;
    [SerializeField]
    Vector2 rotationClamp = new Vector2(60f, 10f);
    [SerializeField]
    RotationMode mode;
    int scrollWheelInvertValue = 1;
    Vector3 position = Vector3.zero;

    int rotationYInvertValue = 1;
    float scrollWheelValue;
    Vector2 rotationValues = Vector2.zero;
    bool startedRotation;

    Vector3 lookAtPoint = Vector3.zero;

    void Start () 
	{
        position = transform.position;
        scrollWheelInvertValue = invertScrollWheel ? -1 : 1;
        rotationYInvertValue = invertRotationY ? -1 : 1;

        scrollWheelValue = transform.position.y;
        rotationValues = new Vector2(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y);

    }
	
	void Update ()
	{
        Vector3 inputValue = new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical"));

        Vector3 forward = transform.forward;
        forward.y = 0;

        Vector3 movementValue = Quaternion.LookRotation(forward.normalized, Vector3.up) * inputValue * (Input.GetKey(KeyCode.LeftShift) ? movementSpeed * 3 : movementSpeed) * Time.unscaledDeltaTime;
        Vector3 temp = transform.position + movementValue;
        Vector3 dist = (temp - clampCenter);
     
        transform.position = clampCenter + Vector3.ClampMagnitude(dist, clampRadius);

        if (Input.GetMouseButton(1))
        {
            if (!startedRotation)
            {
                startedRotation = true;
                LockCursor(startedRotation);
                rotationValues = new Vector2(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y);
            }

            rotationValues += new Vector2(Input.GetAxis("Mouse Y") * rotationYInvertValue * rotationSpeedY, 
                                          Input.GetAxis("Mouse X") * rotationSpeedX) 
                                          * Time.unscaledDeltaTime;

            rotationValues.x = Mathf.Clamp(rotationValues.x, rotationClamp.y, rotationClamp.x);
            Quaternion yaw = Quaternion.Euler(rotationValues);

            switch (mode)
            {
                case RotationMode.Self:
                    lookAtPoint = Vector3.zero;
                    transform.rotation = yaw;
                    break;
                case RotationMode.AroundPoint:
                    float distance = 100f;
                    lookAtPoint = transform.position + transform.forward.normalized * distance;
                    Vector3 vectorDistance = new Vector3(0, 0, distance);
                    transform.position = lookAtPoint - (yaw * vectorDistance);
                    transform.LookAt(lookAtPoint + (yaw * new Vector3(vectorDistance.x, vectorDistance.y, 0)));
                    transform.position = new Vector3(transform.position.x, scrollWheelValue, transform.position.z);
                    break;
                default:
                    break;
            }
        }
        else
        {
            if (startedRotation)
            {
                startedRotation = false;
                LockCursor(startedRotation);
            }
            scrollWheelValue += Input.GetAxis("Mouse ScrollWheel") * scrollWheelInvertValue * scrollWheelSpeed * Time.unscaledDeltaTime;
            scrollWheelValue = Mathf.Clamp(scrollWheelValue, scrollWheelClamp.x, scrollWheelClamp.y);
            transform.position = new Vector3(transform.position.x, Mathf.Lerp(transform.position.y, scrollWheelValue, 10 * Time.unscaledDeltaTime), transform.position.z);
        }
    }

    void LockCursor(bool state)
    {
        Cursor.lockState = state ? CursorLockMode.Locked : CursorLockMode.None;
        Cursor.visible = !state;
    }

#if UNITY_EDITOR
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(clampCenter, clampRadius);
    }
#endif
}
