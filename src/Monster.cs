using UnityEngine;

/// <summary>
/// A creature in the rock: ramming it hurts the vehicle, and blasts wear it down.
/// </summary>
public class Monster : MonoBehaviour
{
    /// <summary>
    /// Damage to the player per unit of impact speed.
    /// </summary>
    public float HitDamage = 1f;
    public float Health = 10f;

    public void Hit(float force)
    {
        // The blast's force comes off its health, and it is destroyed once none is left.
        Health -= force;
        if (Health <= 0f)
        {
            Destroy(gameObject);
        }
    }
}
