/*
 * A weapon that throws its projectile forward with an impulse from the weapon's position, using a
 * random rotation. Each throw spends one ammo and needs ammo left and no cooldown.
 */
using System;
using UnityEngine;

public class TNTWeapon : Weapon
{
    public float ThrowForce = 10f;

    protected override void Start()
    {
        // MaxAmmo is set before base.Start so the bar is sized and CurrentAmmo refills to 10.
        MaxAmmo = 10;
        base.Start();
    }

    public override bool Fire()
    {
        if (currentAmmo > 0 && cooldown <= 0f)
        {
            // launch grenade
            var proj = Instantiate(Projectile, transform.position, UnityEngine.Random.rotationUniform);
            var rigid = proj.GetComponent<Rigidbody>();
            rigid.AddForce(transform.forward * ThrowForce, ForceMode.Impulse);
            CurrentAmmo--;
            // The base call plays the fire sound. This method returns true itself, because the
            // base always returns false.
            base.Fire();
            return true;
        }
        
        return false;
    }
}
