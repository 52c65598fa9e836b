/*
 * Shows the player's depth in its label as whole meters below y = 0, rewriting the text only when
 * that integer changes.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class DepthMeter : MonoBehaviour
{
    public Transform Player;
    private int lastDepth;
    private int depth;
    private TextMeshProUGUI label;

    private void Awake()
    {
        label = GetComponent<TextMeshProUGUI>();
    }

    private void Update()
    {
        // The cast truncates toward zero, so y = -12.7 shows as 12 m.
        depth = (int)-Player.position.y;
        if (lastDepth != depth)
        {
            label.text = $"{depth} m";
            lastDepth = depth;
        }
    }
}
