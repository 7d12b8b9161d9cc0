/*
 * Tilts this object from the keyboard axes, and optionally the mouse, by accumulating pitch and
 * roll angles. Each angle is clamped to plus or minus maximumTiltAngle and written as an absolute
 * rotation with yaw fixed at zero.
 */
using UnityEngine;

public class GroundTiltController : MonoBehaviour
{
    [Header("Controles de teclado")]
    [SerializeField]
    private float keyboardTiltSpeed = 20f;

    [SerializeField]
    private float maximumTiltAngle = 75f;

    [Header("Controles del ratón")]
    [SerializeField]
    private bool enableMouseControl;

    [SerializeField]
    private float mouseTiltSpeed = 30f;

    private Vector3 currentTiltRotation;

    void Update()
    {

        currentTiltRotation.x += Input.GetAxis("Vertical") * keyboardTiltSpeed * Time.deltaTime;
        currentTiltRotation.z -= Input.GetAxis("Horizontal") * keyboardTiltSpeed * Time.deltaTime;


        if (enableMouseControl)
        {

            currentTiltRotation.x += Input.GetAxis("Mouse Y") * mouseTiltSpeed * Time.deltaTime;
            currentTiltRotation.z -= Input.GetAxis("Mouse X") * mouseTiltSpeed * Time.deltaTime;
        }


        // At full vertical input and 20 degrees per second, the 75 degree limit is reached after
        // 3.75 s. Input past the limit is discarded, so reversing direction responds at once.
        currentTiltRotation.x = Mathf.Clamp(currentTiltRotation.x, -maximumTiltAngle, maximumTiltAngle);
        currentTiltRotation.z = Mathf.Clamp(currentTiltRotation.z, -maximumTiltAngle, maximumTiltAngle);


        transform.rotation = Quaternion.Euler(currentTiltRotation);
    }
}
