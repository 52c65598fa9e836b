/*
 * Invokes OnDestruction and destroys its game object when hit with force strictly above
 * ForceNeeded.
 */
using System;
using UnityEngine;

public class Destructible : MonoBehaviour
{
    public float ForceNeeded = 1f;
    public Action OnDestruction;

    public void Hit(float force) {
        if (force > ForceNeeded) {
            OnDestruction?.Invoke();
            Destroy(gameObject);
        }
    }
}
