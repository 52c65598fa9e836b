/*
 * Shows HP as a stack of bar parts that fill one after another as Current / Max rises. Each part's
 * height is a fraction of its parent's height. Resize depends on the parent cache and the per-part
 * fraction that Awake sets up.
 */
using UnityEngine;

public class HPBar : MonoBehaviour
{
    private float oneOverParts;
    private float max = 100f;
    private float current = 100f;
    private float absValue;
    private float partValue;
    [SerializeField]
    private RectTransform[] parts;
    private RectTransform[] parents;

    /// <summary>
    /// The maximum theoretical HP (default should be 100).
    /// </summary>
    public float Max {
        get => max;
        set {
            max = value;
            Resize();
        }
    }

    /// <summary>
    /// Set the current HP on a scale of 0 to Max (Or, equivalently, 0% to 100%)
    /// </summary>
    public float Current {
        get => current;
        set {
            current = value;
            Resize();
        }
    }

    private void Awake()
    {
        oneOverParts = 1f / parts.Length;

        parents = new RectTransform[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            parents[i] = parts[i].parent as RectTransform;
        }

        Resize();
    }

    private void Resize()
    {
        // Clamped to the range 0..1, so HP above Max fills every part and negative HP empties
        // them.
        absValue = Mathf.Clamp01(current / max);
        for (int i = 0; i < parts.Length; i++)
        {
            // Example with 4 parts and absValue 0.6: part 0 gives 2.4 and part 1 gives 1.4, both
            // clamped to 1; part 2 gives 0.4; part 3 gives -0.6, clamped to 0.
            partValue = Mathf.Clamp01((absValue - i * oneOverParts) / oneOverParts);
            parts[i].sizeDelta = new Vector2(parts[i].sizeDelta.x, parents[i].rect.size.y * partValue);
        }
    }
}
