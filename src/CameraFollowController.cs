using UnityEngine;

public class CameraFollowController : MonoBehaviour
{
    [Header("Configuración de la cámara")]
    [SerializeField]
    private float cameraFollowDistance = 5f;

    [SerializeField]
    private float cameraHeightOffset = 1.5f;

    [SerializeField]
    public float cameraSmoothTime = 0.1f;

    [SerializeField]
    private Transform targetBall;

    [SerializeField]
    private float minimumBallHeight;

    private Vector3 smoothVelocity = Vector3.zero;
    private float currentCameraHeight;

    void Start()
    {
        // Seed the remembered height in case the ball starts below minimumBallHeight.
        currentCameraHeight = transform.position.y;
    }

    /// <summary>
    /// LateUpdate runs after the ball has moved this frame, so the camera uses its final position.
    /// </summary>
    void LateUpdate()
    {
        if (targetBall == null)
            return;

        Vector3 desiredPosition;

        // Below minimumBallHeight the camera keeps its last height instead of following the ball
        // down.
        if (targetBall.position.y >= minimumBallHeight)
        {
            // La bola está sobre el suelo, sigue la posición con su altura
            desiredPosition = new Vector3(
                targetBall.position.x,
                targetBall.position.y + cameraHeightOffset,
                targetBall.position.z - cameraFollowDistance
            );

            // Actualiza la altura memorada
            currentCameraHeight = desiredPosition.y;
        }
        else
        {
            // La bola está por debajo del suelo, mantiene vista horizontal
            desiredPosition = new Vector3(
                targetBall.position.x,
                currentCameraHeight, // Mantiene la última altura
                targetBall.position.z - cameraFollowDistance
            );
        }

        // Movimiento suave hacia la posición deseada
        transform.position = Vector3.SmoothDamp(
            transform.position,
            desiredPosition,
            ref smoothVelocity,
            cameraSmoothTime
        );

        // La rotación se mantiene suave
        Vector3 directionToTarget = targetBall.position - transform.position;
        // LookRotation needs a non-zero direction.
        if (directionToTarget != Vector3.zero)
        {
            Quaternion targetRotation = Quaternion.LookRotation(directionToTarget);
            // The Slerp factor is cameraSmoothTime * deltaTime * 5. At 0.1 and 60 fps that is
            // about 0.008 per frame, so rotation trails well behind position.
            transform.rotation = Quaternion.Slerp(
                transform.rotation,
                targetRotation,
                cameraSmoothTime * Time.deltaTime * 5f
            );
        }
    }
}
