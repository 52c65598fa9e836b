using UnityEngine;

/// <summary>
/// The vehicle's engine: its hum follows the effort that Player sets each fixed step.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Engine : MonoBehaviour
{
    /// <summary>
    /// Thrust effort from 0 (idle) to 1 (full).
    /// </summary>
    public float Effort;
    private AudioSource hum;

    private void Awake()
    {
        hum = GetComponent<AudioSource>();
    }

    private void Update()
    {
        // Louder and higher as the effort grows: silent at idle, twice the pitch at full thrust.
        hum.volume = Effort;
        hum.pitch = 1f + Effort;
        if (!hum.isPlaying)
        {
            hum.Play();
        }
    }
}
