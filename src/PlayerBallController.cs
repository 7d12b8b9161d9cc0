/*
 * Moves the player ball with physics. On the ground, held input applies torque and fills a
 * rotation meter, and no driving force is added until the meter passes a difficulty-dependent
 * threshold. In the air, input adds torque only and drag is lowered. Difficulty also sets mass and
 * drag through GameController, jumps are restored when a downward ray finds ground, and leaving a
 * DeathZone trigger costs a life and reloads the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerBallController : MonoBehaviour
{
    [Header("Configuración de movimiento")]
    [SerializeField]
    private float moveForwardForce = 500f;

    [SerializeField]
    private float moveSideForce = 300f;

    [SerializeField]
    private float jumpUpForce = 5f;

    [SerializeField]
    private float maxMoveSpeed = 10f;

    [SerializeField]
    private float groundCheckDistance = 0.2f;

    [SerializeField]
    private int maxJumps = 2;

    [Header("Control de rotación en el aire")]
    [SerializeField]
    private float airTorqueMultiplier = 50f;

    [SerializeField]
    private bool useInputTorqueInAir = true;

    [Header("Control de fricción en el aire")]
    [SerializeField]
    private float airDrag = 0.01f;

    [SerializeField]
    private float airAngularDrag;

    [Header("Control de fricción en el suelo")]
    [SerializeField]
    private float groundLateralFriction = 0.8f;

    [SerializeField]
    [Header("Detección de suelo y saltos")]
    private LayerMask groundLayer;

    /// <summary>
    /// Each array is indexed by difficulty and must have an entry for every difficulty in use.
    /// </summary>
    [Header("Dificultad - Acumulación de giro")]
    [SerializeField] private float[] rotationThresholds = { 1f, 40f, 80f, 130f };
    [SerializeField] private float[] accumulationSpeeds = { 50f, 30f, 20f, 12f };
    [SerializeField] private float[] movementMultipliers = { 1f, 0.7f, 0.4f, 0.2f };
    [SerializeField] private float[] decayBaseValues = { 5f, 12f, 18f, 25f };
    [SerializeField] private float[] groundTorqueByDifficulty = { 10f, 60f, 120f, 200f };
    [SerializeField] private float decaySpeedFactor = 20f;

    private Rigidbody ballRigidbody;
    private Vector2 movementInput;
    private int jumpsRemaining;
    private bool isGrounded;
    private float accumulatedRotation = 0f;
    private float currentRotationThreshold;
    private float currentAccumulationSpeed;
    private float currentMovementMultiplier;
    private float currentDecayBase;
    private float currentGroundTorque;
    private float normalDrag;
    private float normalAngularDrag;
    private PhysicMaterial currentPhysicsMaterial;
    private bool isInDeath = false;

    void Awake()
    {

        ballRigidbody = GetComponent<Rigidbody>();

        // Raises the spin cap above Unity's default of 7, so strong torques can spin the ball
        // faster.
        ballRigidbody.maxAngularVelocity = 20f;

        // This runs before SetupPhysicsMaterial, so its material branch is skipped here and
        // friction is set in that method instead.
        AdjustPhysicsByDifficulty();
        jumpsRemaining = maxJumps;
        SetupPhysicsMaterial();
    }

    private void AdjustPhysicsByDifficulty()
    {
        int difficulty = GameController.gameDifficulty;

        float massMult = GameController.GetMassMultiplier(difficulty);
        float dragMult = GameController.GetDragMultiplier(difficulty);
        float angularDragMult = GameController.GetAngularDragMultiplier(difficulty);

        // The multiplier is used directly as the mass, so on Extreme the ball has mass 2.5 and
        // drag 0.3.
        ballRigidbody.mass = massMult;
        ballRigidbody.drag = dragMult;
        ballRigidbody.angularDrag = angularDragMult;

        // These are kept so FixedUpdate can restore ground drag after airborne steps lower it.
        normalDrag = dragMult;
        normalAngularDrag = angularDragMult;

        currentRotationThreshold = rotationThresholds[difficulty];
        currentAccumulationSpeed = accumulationSpeeds[difficulty];
        currentMovementMultiplier = movementMultipliers[difficulty];
        currentDecayBase = decayBaseValues[difficulty];
        currentGroundTorque = groundTorqueByDifficulty[difficulty];

        if (currentPhysicsMaterial != null)
        {
            currentPhysicsMaterial.dynamicFriction = groundLateralFriction;
            currentPhysicsMaterial.staticFriction = groundLateralFriction;
        }

        string difficultyName = GameController.GetDifficultyName(difficulty);
        Debug.Log($"Dificultad: {difficultyName} - Umbral: {currentRotationThreshold}, Torque suelo: {currentGroundTorque}");
    }

    private void SetupPhysicsMaterial()
    {
        SphereCollider ballCollider = GetComponent<SphereCollider>();
        if (ballCollider != null)
        {
            // A new material is created when the collider has none. An existing material is taken
            // from the collider and changed in place.
            if (ballCollider.material == null)
            {
                PhysicMaterial material = new PhysicMaterial("BallPhysics");
                ballCollider.material = material;
                currentPhysicsMaterial = material;
            }
            else
            {
                currentPhysicsMaterial = ballCollider.material;
            }


            currentPhysicsMaterial.dynamicFriction = groundLateralFriction;
            currentPhysicsMaterial.staticFriction = groundLateralFriction;
            // Maximum uses the higher of this ball's and the surface's friction, while Minimum
            // keeps the lower bounciness.
            currentPhysicsMaterial.frictionCombine = PhysicMaterialCombine.Maximum;
            currentPhysicsMaterial.bounciness = 0.3f;
            currentPhysicsMaterial.bounceCombine = PhysicMaterialCombine.Minimum;
        }
    }

    void CheckGrounded()
    {
        // The ray reaches groundCheckDistance past the surface. A ball of radius 0.5 at scale 1
        // casts 0.7 units down from its centre.
        float ballRadius = GetComponent<SphereCollider>().radius * transform.localScale.x;
        if (Physics.Raycast(
            transform.position,
            Vector3.down,
            ballRadius + groundCheckDistance,
            groundLayer
        ))
        {
            // Right after a jump the ray still reaches the ground, so jumps come back on landing
            // or once the ball stops rising.
            if (!isGrounded || ballRigidbody.velocity.y <= 0f) jumpsRemaining = maxJumps;
            isGrounded = true;
        }
        else
        {
            isGrounded = false;
        }
    }

    void Update()
    {
        movementInput.x = Input.GetAxis("HorizontalB");
        movementInput.y = Input.GetAxis("VerticalB");


        // The impulse is applied immediately from Update. With maxJumps at 2, the ball can jump
        // twice before touching ground again.
        if (Input.GetButtonDown("Jump") && jumpsRemaining > 0)
        {

            ballRigidbody.AddForce(Vector3.up * jumpUpForce, ForceMode.Impulse);
            jumpsRemaining--;
        }
    }

    void FixedUpdate()
    {

        CheckGrounded();


        if (!isGrounded)
        {
            ballRigidbody.drag = airDrag;
            ballRigidbody.angularDrag = airAngularDrag;
        }
        else
        {
            ballRigidbody.drag = normalDrag;
            ballRigidbody.angularDrag = normalAngularDrag;
        }

        if (isGrounded)
        {
            






            // Each axis has a 0.1 dead zone. Only the sign of an axis sets the torque, so partial
            // input spins the ball as hard as full input.
            if (Mathf.Abs(movementInput.x) > 0.1f || Mathf.Abs(movementInput.y) > 0.1f)
            {

                if (Mathf.Abs(movementInput.x) > 0.1f)
                {
                    Vector3 lateralTorque = Vector3.forward * -Mathf.Sign(movementInput.x) * currentGroundTorque;
                    ballRigidbody.AddTorque(lateralTorque, ForceMode.Force);
                }
                if (Mathf.Abs(movementInput.y) > 0.1f)
                {
                    Vector3 forwardTorque = Vector3.right * Mathf.Sign(movementInput.y) * currentGroundTorque;
                    ballRigidbody.AddTorque(forwardTorque, ForceMode.Force);
                }



                // While input is held, the meter rises by currentAccumulationSpeed per second up
                // to a cap of 200. On Medium it rises 30 per second and reaches the 40 threshold
                // after about 1.33 s.
                accumulatedRotation += currentAccumulationSpeed * Time.fixedDeltaTime;
                accumulatedRotation = Mathf.Min(accumulatedRotation, 200f);
            }
            else
            {

                float currentSpeed = ballRigidbody.velocity.magnitude;
                // Faster balls drain the meter faster. On Medium at speed 5 with maxMoveSpeed 10,
                // the rate is 12 + 0.5 × 20 = 22 per second.
                float decayRate = currentDecayBase + (currentSpeed / maxMoveSpeed) * decaySpeedFactor;
                accumulatedRotation -= decayRate * Time.fixedDeltaTime;
                accumulatedRotation = Mathf.Max(accumulatedRotation, 0f);
            }




            if (accumulatedRotation >= currentRotationThreshold)
            {

                float excessRotation = accumulatedRotation - currentRotationThreshold;
                // The force grows with how far the meter is past the threshold, reaching its limit
                // at double the threshold. On Medium a meter of 60 gives 20/40 = 0.5, times 0.7,
                // which is 175 force per unit of input.
                float forceMultiplier = excessRotation / currentRotationThreshold;
                forceMultiplier = Mathf.Min(forceMultiplier, 1f) * currentMovementMultiplier;


                Vector3 forwardForce = new Vector3(movementInput.x, 0, movementInput.y);
                if (forwardForce.magnitude > 0.1f)
                {
                    ballRigidbody.AddForce(forwardForce * moveForwardForce * forceMultiplier, ForceMode.Force);
                }


                float currentSpeed = ballRigidbody.velocity.magnitude;
                float decayRate = currentDecayBase + (currentSpeed / maxMoveSpeed) * decaySpeedFactor;
                // While driving, the meter drains at half the idle rate and is floored at half the
                // threshold. With input held on Medium at top speed, the net change is 30 − 16 =
                // +14 per second.
                accumulatedRotation -= decayRate * Time.fixedDeltaTime * 0.5f;
                accumulatedRotation = Mathf.Max(accumulatedRotation, currentRotationThreshold * 0.5f);
            }
        }


        if (!isGrounded)
        {


            // Dividing by the mass, with a floor of 0.1, makes heavier balls turn less in the air.
            // Mass 2.5 gives 0.4, so 20 around the forward axis and 10 around the right axis.
            float massTorqueCompensator = 1f / Mathf.Max(ballRigidbody.mass, 0.1f);

            if (useInputTorqueInAir)
            {
                if (Mathf.Abs(movementInput.x) > 0.1f)
                {
                    // For the same input, these signs are the reverse of the ground torques.
                    Vector3 airTorqueX = Vector3.forward * Mathf.Sign(movementInput.x);
                    float scaledAirTorqueX = airTorqueMultiplier * massTorqueCompensator;
                    ballRigidbody.AddTorque(airTorqueX * scaledAirTorqueX, ForceMode.Acceleration);
                }
                if (Mathf.Abs(movementInput.y) > 0.1f)
                {
                    Vector3 airTorqueY = Vector3.right * -Mathf.Sign(movementInput.y);
                    float scaledAirTorqueY = airTorqueMultiplier * massTorqueCompensator * 0.5f;
                    ballRigidbody.AddTorque(airTorqueY * scaledAirTorqueY, ForceMode.Acceleration);
                }
            }
        }

        // The cap applies to the full velocity, vertical included, so jumps and falls are also
        // limited to maxMoveSpeed.
        if (ballRigidbody.velocity.magnitude > maxMoveSpeed)
        {
            ballRigidbody.velocity = ballRigidbody.velocity.normalized * maxMoveSpeed;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // This fires on leaving the trigger. isInDeath stops further exits from counting again
        // before the reload creates a fresh ball.
        if (other.gameObject.name.Contains("DeathZone") && !isInDeath)
        {
            isInDeath = true;


            GameController.LoseLife();


            // On the last life, LoseLife has already sent the game to the main menu, so the reload
            // is skipped.
            if (GameController.playerLives > 0)
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            }
        }
    }
}
