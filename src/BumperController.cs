using UnityEngine;

public class BumperController : MonoBehaviour
{
    [SerializeField]
    private float bounceForceMultiplier = 0.5f;

    private Vector3 contactNormal;
    private float contactSpeed;
    private Rigidbody ballRigidbodyRef;

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Ball"))
        {
            contactNormal = -collision.contacts[0].normal;

            contactSpeed = collision.relativeVelocity.magnitude;

            ballRigidbodyRef = collision.gameObject.GetComponent<Rigidbody>();

            // The contact normal points into the bumper, so the impulse goes against it, scaled by
            // impact speed. For example, a hit at 10 m/s with multiplier 0.5 adds an impulse of 5.
            ballRigidbodyRef.AddForce(contactNormal * contactSpeed * bounceForceMultiplier, ForceMode.Impulse);
        }
    }
}
