/*
 * Shakes its own transform, and the UI parent in the opposite direction at 100 times the offset,
 * with a fading three-axis cosine wobble. The static Trigger adds force to any shake in progress
 * and restarts the timer. Update fades the amplitude linearly over duration, then clears all state
 * and recenters the transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenShake : MonoBehaviour
{
    public float ForceScale = 0.01f;
    public float PhaseScale = 50f;

    public static ScreenShake Instance { get; private set; }

    public RectTransform UIShakeParent;
    private bool active;
    private float force;
    private float duration;
    private float currentTime;
    private float phase;
    private float amplitude;

    private void Awake()
    {
        Instance = this;
    }

    public static void Trigger(float force, float duration)
    {
        Instance.force += force;
        // Keeps the longer of the new duration and the time left: a 1 s shake at 0.4 s,
        // retriggered with 0.3, lasts 0.6 s more.
        Instance.duration = Mathf.Max(duration, Instance.duration - Instance.currentTime);
        Instance.currentTime = 0f;
        Instance.active = true;
    }

    private void Update()
    {
        if (active)
        {
            currentTime += Time.deltaTime;
            if (currentTime < duration)
            {
                phase = currentTime * PhaseScale;
                // Example: ForceScale 0.01 and force 5 give an amplitude of 0.025 halfway through
                // the shake.
                amplitude = ForceScale * force * (1 - currentTime / duration);

                // The axes use frequency factors of 1, 1.3 and 1.7, so they do not move in
                // lockstep.
                var pos = new Vector3(
                    amplitude * Mathf.Cos(phase),
                    amplitude * Mathf.Cos(phase * 1.3f),
                    amplitude * Mathf.Cos(phase * 1.7f)
                );

                transform.localPosition = pos;

                UIShakeParent.anchoredPosition3D = -100f * pos;
            }
            else
            {
                force = 0f;
                duration = 0f;
                currentTime = 0f;
                active = false;
                transform.localPosition = Vector3.zero;
            }
        }
    }
}
