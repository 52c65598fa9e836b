/*
 * Gives scene-wide access, through a static Instance set in Awake, to one visual effect. Trigger
 * moves the effect, sets its Radius property and sends its Trigger event.
 */
using UnityEngine;
using UnityEngine.VFX;

public class RockEffect : MonoBehaviour
{
    public static RockEffect Instance { get; private set; }

    public VisualEffect vfx;

    private bool reset;
    private Vector3 fixedPos;

    private void Awake()
    {
        Instance = this;
    }

    public void Trigger(Vector3 position, float radius)
    {
        // These names must match the exposed property and event in the effect's graph.
        vfx.SetFloat("Radius", radius);
        vfx.transform.position = position;
        vfx.SendEvent("Trigger");
    }

    /// <summary>
    /// When reset is set, puts the effect back at the stored local position and clears the flag.
    /// </summary>
    private void Update()
    {
        if (reset)
        {
            vfx.transform.localPosition = fixedPos;
            reset = false;
        }
    }
}
