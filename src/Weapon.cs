/*
 * Base class for weapons that keeps ammo and a recharge fraction in step with an AmmoBar.
 * FixedUpdate refills one ammo every RechargeTime seconds while below max. Update counts down
 * cooldown and pushes the recharge fraction to the bar. The MaxAmmo and CurrentAmmo setters write
 * straight to AmmoBar, so it must be assigned.
 */
using UnityEngine;

public abstract class Weapon : MonoBehaviour
{
    public float RechargeTime = 5f;
    protected int maxAmmo;
    protected int currentAmmo;
    public GameObject Projectile;
    public AmmoBar AmmoBar;
    public Color AmmoColor;
    public Sprite WeaponSprite;
    public Sprite ReticleSprite;
    public AudioClip FireSound;
    private float recharge;
    /// <summary>
    /// Starts at 1, so firing is refused for the first second.
    /// </summary>
    protected float cooldown = 1f;

    public int MaxAmmo
    {
        get => maxAmmo;
        set
        {
            maxAmmo = value;
            AmmoBar.Max = value;
        }
    }

    public int CurrentAmmo
    {
        get => currentAmmo;
        set
        {
            currentAmmo = value;
            AmmoBar.Current = value;
        }
    }

    protected virtual void Start()
    {
        // Fills from maxAmmo, so subclasses set MaxAmmo before calling this.
        CurrentAmmo = maxAmmo;
        AmmoBar.AmmoColor = AmmoColor;
    }

    /// <returns>Whether the weapon could be fired</returns>
    public virtual bool Fire()
    {
        if (cooldown > 0f)
            return false;
        
        if (recharge == 1f)
            recharge = 0f;
       
        if (FireSound != null)
        {
            AudioSource.PlayClipAtPoint(FireSound, transform.position);
        }

        // Always false; subclasses report a successful shot themselves.
        return false;
    }

    private void FixedUpdate()
    {
        if (currentAmmo < maxAmmo)
        {
            // With RechargeTime 5 and a 0.02 s step, each step adds 0.004, so one ammo takes 250
            // steps.
            recharge += Time.deltaTime / RechargeTime;
            if (recharge >= 1f)
            {
                recharge = 0f;
                // Goes through the property so the bar shows the new pip.
                CurrentAmmo++;
            }
        }
    }

    protected virtual void Update()
    {
        if (cooldown > 0f)
        {
            cooldown -= Time.deltaTime;
        }
        if (currentAmmo < maxAmmo)
        {
            this.AmmoBar.Recharge = recharge;
        }
    }
}
