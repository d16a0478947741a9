/*
 * Drives one pool ball: it keeps the ball flat on the table until it falls into a pocket, spins a
 * visual child to match how far the ball has moved, plays collision sounds and runs the target
 * ball's particle indicator. Awake works out the spin rate from the collider radius. Start resets
 * the physics and seeds the roll state. LateUpdate then turns each frame's horizontal movement
 * into extra spin. Collisions with balls set the static Table contact flags, and entering a pocket
 * trigger hands the ball over to full physics.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    [SerializeField] private Transform rollVisualTransform;
    [SerializeField] public bool isTargetBall;

    private bool activeForPockets;

    /// <summary>
    /// Rotation in degrees per unit of distance rolled, 360 divided by the collider circumference;
    /// a radius of 0.5 gives about 114.6.
    /// </summary>
    private float degreesPerUnitsTravelled;
    private Vector3 lastRollPos;
    
    void Awake()
    {
        SphereCollider physicalCollider = GetComponent<SphereCollider>();
        float actualRadius = physicalCollider.radius;
        float circumference = 2f * Mathf.PI * actualRadius;
        degreesPerUnitsTravelled = 360f / circumference;
    }

    public void Shift(Vector3 delta)
    {
        transform.position += delta;
        // Moving lastRollPos by the same delta keeps LateUpdate from reading this jump as rolling.
        lastRollPos += delta;
    }

    public void Colorize(Color color)
    {
        Renderer rendererComponent = (rollVisualTransform == null) ? (GetComponent<Renderer>()) : (rollVisualTransform.GetComponent<Renderer>());

        // Only a renderer with exactly two materials is tinted, and only its second material.
        if(rendererComponent.materials.Length == 2)
            rendererComponent.materials[1].color = color;
    }

    void Start()
    {
        Rigidbody physics = GetComponent<Rigidbody>();
        physics.useGravity = false;
        // With gravity off and Y frozen, the ball stays in the table plane until OnTriggerEnter
        // releases it.
        physics.constraints = RigidbodyConstraints.FreezePositionY;
        activeForPockets = false;

        physics.velocity = Vector3.zero;
        physics.angularVelocity = Vector3.zero;

        if(rollVisualTransform != null)
        {
            rollVisualTransform.rotation = Random.rotation;
            // Seeding prevRoll and lastRollPos here makes the first LateUpdate measure from the
            // spawn point and keep the random orientation.
            prevRoll = rollVisualTransform.rotation;
            lastRollPos = transform.position;
        }

        if(isTargetBall)
        {
            ParticleSystem ballIndicator = GetComponentInChildren<ParticleSystem>();
            ballIndicator.Play();
        }
    }

    private Vector3 rollDelta, rollDeltaOrtho;
    private Quaternion prevRoll;
    private float rollDeltaDist;
    void LateUpdate()
    {
        if(rollVisualTransform != null)
        {
            rollDelta = transform.position - lastRollPos;
            rollDelta.y = 0f;
            rollDeltaDist = rollDelta.magnitude;
            if(rollDeltaDist > 0f)
            {
                // The cross product with down gives a horizontal vector at right angles to the
                // travel. Moving 0.1 along +x gives (0,0,-0.1), so with radius 0.5 the visual
                // turns about -11.46 degrees around z.
                rollDeltaOrtho = Vector3.Cross(rollDelta, Vector3.down);
                // The new spin is applied in world space on top of the stored rotation, so spin
                // builds up frame by frame.
                rollVisualTransform.rotation = Quaternion.Euler(rollDeltaOrtho.normalized * rollDeltaDist * degreesPerUnitsTravelled) * prevRoll;
                prevRoll = rollVisualTransform.rotation;
            }
            lastRollPos = transform.position;
        }
    }

    public void SetIndicatorColor(Color color)
    {
        if(isTargetBall)
        {
            ParticleSystem ballIndicator = GetComponentInChildren<ParticleSystem>();
            ParticleSystem.MainModule mainModule = ballIndicator.main;
            mainModule.startColor = color;
        }
    }

    public void HideIndicator()
    {
        if(isTargetBall)
        {
            ParticleSystem ballIndicator = GetComponentInChildren<ParticleSystem>();
            ballIndicator.Stop();
            // Clear also removes particles already emitted, so the indicator disappears at once.
            ballIndicator.Clear();
        }
    }

    void OnCollisionEnter(Collision other)
    {
        string collisionType = LayerMask.LayerToName(other.gameObject.layer);
        switch(collisionType)
        {
            case "CueBall":
            case "OtherBall":
                if(isTargetBall)
                    Table.targetBallHasBeenContacted = true;
                if(other.gameObject.layer == LayerMask.NameToLayer("CueBall"))
                    Table.cueBallMadeContact = true;
                // Both balls receive this event, so comparing instance IDs lets only one of them
                // play the sound.
                if(gameObject.GetInstanceID() > other.gameObject.GetInstanceID())
                {
                    // Relative speed from 0 to 2.9 maps to 0 to 1. Below 0.5, that is under 1.45,
                    // the softer B clip is used.
                    float normalRange0To1 = Mathf.Clamp01(Mathf.InverseLerp(0f, 2.9f, other.relativeVelocity.magnitude));
                    SoundController.Instance().PlaySound( (normalRange0To1 < 0.5f) ? (SoundController.SoundType.SFX_BALL_COLLIDE_B) : (SoundController.SoundType.SFX_BALL_COLLIDE_A), normalRange0To1, 1f);
                }
            break;
            case "Wall":
            {
                float normalRange0To1 = Mathf.Clamp01(Mathf.InverseLerp(0f, 2.9f, other.relativeVelocity.magnitude));
                // Volume uses a 0.1 floor, so very slow wall touches give zero.
                SoundController.Instance().PlaySound( (normalRange0To1 < 0.5f) ? (SoundController.SoundType.SFX_BALL_BOUNCE_B) : (SoundController.SoundType.SFX_BALL_BOUNCE_A), Mathf.Clamp01(Mathf.InverseLerp(0.1f, 2.9f, other.relativeVelocity.magnitude)), 1f);
            }
            break;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // The flag makes the release happen only on the first pocket trigger.
        if(!activeForPockets)
        {
            if(other.gameObject.layer == LayerMask.NameToLayer("PocketTrigger"))
            {
                Rigidbody physics = GetComponent<Rigidbody>();
                physics.useGravity = true;
                physics.constraints = RigidbodyConstraints.None;
                activeForPockets = true;
            }
        }
    }
}
