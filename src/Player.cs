/*
 * Controls the player's rigidbody. Input System callbacks only store the latest move and look
 * vectors, and FixedUpdate turns them into torque and thrust, adds a self-righting torque, moves
 * the reticle and regenerates health. All damage from explosions and monster collisions goes
 * through Health, which restarts the regen cooldown, updates the HP bar and, at zero, shows the
 * game-over stats and disables the component. Awake publishes the static Instance that Explosion
 * calls and selects Weapons[0].
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;

[RequireComponent(typeof(Rigidbody))]
public class Player : MonoBehaviour
{
    [Header("Player config")]
    public float EngineForce = 100f;
    public float AngularAcceleration = 20f;
    public float LookSensitivity = 0.01f;
    public float RightingTorque = 0.0001f;
    public float OnHitRegenCooldown = 3f;
    private new Rigidbody rigidbody;
    private Vector2 moveInput;
    private Vector2 moveVelocity;
    private Vector2 lookInput;

    [NonSerialized]
    public float vehiclePitch;
    [NonSerialized]
    public float vehicleRoll;
    public static Player Instance { get; private set; }

    [HideInInspector]
    public Weapon[] Weapons;
    private Weapon currentWeapon;

    [Header("UI references")]
    public Engine Engine;
    public HPBar HPBar;
    public AmmoBar AmmoBar;
    public GameObject GameOver;
    private float regenCooldown;
    public TextMeshProUGUI DepthLabel;
    public TextMeshProUGUI GoalLabel;
    public RectTransform Reticle;
    public AudioClip KnockOnGlass;

    private float hp;
    public float Health
    {
        get => hp;
        set {
            // Only a drop restarts the cooldown; regen raises health and so never resets it.
            if (value < hp)
                regenCooldown = OnHitRegenCooldown;

            // Clamped to 0..100 whatever HPBar.Max is, so any damage past zero lands exactly on 0
            // and the check below catches it.
            hp = Mathf.Clamp(value, 0, 100f);
            HPBar.Current = hp;
            if (hp == 0f)
            {
                GameOver.SetActive(true);
                var depth = (int)-transform.position.y;
                // Example: at depth 1400, toGoal is 2,798,600 and percent is 0.05, shown with
                // three decimals as 0.050.
                var toGoal = 2_800_000 - depth;
                var percent = 100f * depth / 2.8e6f;
                DepthLabel.text = $"{depth} m";
                GoalLabel.text = $"(That's just {toGoal} m to go to the outer core, you made it {percent.ToString("n3")}% of the way!)";
                // Disabling the component stops FixedUpdate, so turning, thrust and regen end once
                // health reaches zero.
                enabled = false;
            }
        }
    }

    public void MoveInput(InputAction.CallbackContext context)
    {
        moveInput = context.ReadValue<Vector2>();
    }

    public void LookInput(InputAction.CallbackContext context)
    {
        lookInput = context.ReadValue<Vector2>();
    }

    public void FireInput(InputAction.CallbackContext context)
    {
        // Acts only in the performed phase, so one press fires once; the weapon's return value is
        // ignored.
        if (context.performed)
        {
            currentWeapon.Fire();
        }
    }

    private void Awake()
    {
        Instance = this;
        rigidbody = GetComponent<Rigidbody>();
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        currentWeapon = Weapons[0];
    }

    private void Start()
    {
        // The bar's Max is set before Health so the first fill is scaled to 100. Raising health
        // from 0 does not start the regen cooldown.
        HPBar.Max = 100f;
        Health = 100f;
    }

    private void FixedUpdate()
    {
        // mouse input for turning
        rigidbody.AddRelativeTorque(
            -lookInput.y * LookSensitivity * AngularAcceleration,
            lookInput.x * LookSensitivity * AngularAcceleration,
            0,
            ForceMode.Acceleration
        );

        // automatic pitch/roll correction for stability
        vehiclePitch = ((transform.localEulerAngles.x + 180f) % 360f) - 180f;
        // Wraps Euler angles from 0..360 into -180..180, so 350 becomes (530 % 360) - 180 = -10.
        vehicleRoll = ((transform.localEulerAngles.z + 180f) % 360f) - 180f;
        // The correction grows with the square of the tilt and opposes its sign: 10 degrees with
        // RightingTorque 0.0001 gives -0.01.
        rigidbody.AddRelativeTorque(
            -vehiclePitch * Mathf.Abs(vehiclePitch) * RightingTorque,
            0,
            -vehicleRoll * Mathf.Abs(vehicleRoll) * RightingTorque,
            ForceMode.Acceleration
        );

        // Update reticle
        Reticle.anchoredPosition = Reticle.anchoredPosition * 0.98f + lookInput * 0.5f;
        // Each fixed step the reticle keeps 98% of its offset, so it drifts back to centre once mouse
        // input stops.
        Reticle.localEulerAngles = new Vector3(0f, 0f, -vehicleRoll);

        // engine
        Engine.Effort = Mathf.Abs(moveInput.y);
        // Effort uses the absolute input, so reversing shows the same engine effort as going
        // forward.
        rigidbody.AddForce(transform.forward * EngineForce * moveInput.y, ForceMode.Force);

        if (regenCooldown > 0f)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so regen adds 1 HP per second
            // once the cooldown runs out.
            regenCooldown -= Time.deltaTime;
        }
        else
        {
            Health += Time.deltaTime;
        }
    }

    public void ExplosionForce(Explosion explosion)
    {
        // The push scales Force by 1000 and reaches out to twice the explosion's Size.
        rigidbody.AddExplosionForce(explosion.Force * 1000, explosion.transform.position, explosion.Size * 2f);
        // The shake strength equals the damage below, and the shake lasts 0.2 times the
        // explosion's time.
        ScreenShake.Trigger(explosion.Force * explosion.Size / Vector3.Distance(transform.position, explosion.transform.position), explosion.Time * 0.2f);

        // Example: Force 2 and Size 3 at distance 2 deal 3 HP; at distance 0.5 they deal 12.
        var damage = explosion.Force * explosion.Size / Vector3.Distance(transform.position, explosion.transform.position);
        Health -= damage;
    }

    private void OnCollisionEnter(Collision collision)
    {
        var monster = collision.gameObject.GetComponent<Monster>();
        if (monster != null)
        {
            // Damage scales with impact speed: HitDamage 5 at 3 m/s removes 15 HP.
            var damage = monster.HitDamage * collision.relativeVelocity.magnitude;
            Health -= damage;
        }
        
        // Every collision, not just a monster hit, plays the knock, at a volume of half the
        // relative speed.
        AudioSource.PlayClipAtPoint(KnockOnGlass, collision.contacts[0].point, collision.relativeVelocity.magnitude * 0.5f);
    }
}
