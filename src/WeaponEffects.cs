/*
 * Gives scene-wide access, through a static Instance, to one visual effect that Explosion
 * triggers. Trigger moves the effect to a world position and sends its Trigger event. Update
 * writes back a stored local position when the reset flag is set.
 */
using UnityEngine;
using UnityEngine.VFX;

public class WeaponEffects : MonoBehaviour
{
    public static WeaponEffects Instance { get; private set; }

    public VisualEffect vfx;

    private bool reset;
    private Vector3 fixedPos;

    private void Awake()
    {
        Instance = this;
    }

    public void Trigger(Vector3 position)
    {
        vfx.transform.position = position;
        vfx.SendEvent("Trigger");
    }

    private void Update()
    {
        if (reset)
        {
            vfx.transform.localPosition = fixedPos;
            reset = false;
        }
    }
}
