/*
 * Spawns an explosion with a random rotation on the projectile's first collision, then removes the
 * projectile. The time scale is 1 / PayloadSpeed, so a faster payload gives a shorter blast.
 */
using System;
using UnityEngine;

public class Explosive : MonoBehaviour
{
    public float PayloadForce;
    public float PayloadSpeed;
    public float PayloadSize;
    public Explosion Explosion;

    private void OnCollisionEnter(Collision collision)
    {
        Instantiate(Explosion, transform.position, UnityEngine.Random.rotationUniform).Trigger(PayloadForce, 1f / PayloadSpeed, PayloadSize);
        Destroy(gameObject);
    }
}
