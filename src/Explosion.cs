/*
 * Plays one explosion. Trigger fires the shared weapon effect, grows the object and its light,
 * then shrinks the object and destroys it, and finally pushes and damages the player. While the
 * object exists, its trigger collider hits each Destructible or Monster that enters, with force
 * falling off with distance.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(Light))]
public class Explosion : MonoBehaviour
{
    public float Force;
    public float Time;
    public float Size;
    private Light light;
    public AudioClip TriggerSound;

    private void Awake()
    {
        light = GetComponent<Light>();
    }

    public void Trigger(float force, float time, float size)
    {
        WeaponEffects.Instance.Trigger(transform.position);
        Force = force;
        Time = time;
        Size = size;
        transform.localScale = Vector3.zero;
        // With time 1, the object grows over 0.2 s, shrinks to half size over 1.9 s, and is
        // destroyed after 2.1 s in total.
        transform.DOScale(new Vector3(size, size, size), 0.2f * time).SetEase(Ease.InCubic).OnComplete(() => {
            transform.DOScale(new Vector3(size * 0.5f, size * 0.5f, size * 0.5f), 1.9f * time).SetEase(Ease.OutCubic).OnComplete(() => {
                Destroy(gameObject);
            });
        });

        light.intensity = 0;
        // The light peaks at force * size * 2 after 0.5 * time, then fades over 1.4 * time; force
        // 3 and size 2 give a peak of 12.
        light.DOIntensity(force * size * 2f, 0.5f * time).SetEase(Ease.OutCubic).OnComplete(() => {
            light.DOIntensity(0, 1.4f * time).SetEase(Ease.InCubic);
        });
        if (TriggerSound != null)
        {
            AudioSource.PlayClipAtPoint(TriggerSound, transform.position);
        }

        // Force, Time and Size are stored above before this call, because Player reads them from
        // this instance.
        Player.Instance.ExplosionForce(this);
    }

    private void OnTriggerEnter(Collider other)
    {
        var destructible = other.GetComponent<Destructible>();
        if (destructible != null)
        {
            // Hit force is Force times Size over distance, so it falls off with distance from the
            // centre, as the player's damage does.
            destructible.Hit(Force * Size / Vector3.Distance(transform.position, destructible.transform.position));
            return;
        }
        // A Monster is checked only when the collider has no Destructible.
        var monster = other.GetComponent<Monster>();
        if (monster != null)
            monster.Hit(Force * Size / Vector3.Distance(transform.position, monster.transform.position));
    }
}
