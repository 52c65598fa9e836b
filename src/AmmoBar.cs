/*
 * Draws a row of ammo pips: one fill and one border image per unit of Max, built from the prefabs,
 * with a child image in each fill that shows recharge progress. Setting Max or Current runs
 * Resize, which adds or destroys pips until their count equals Max and then restyles each pip.
 * Setting Recharge only changes the height of the pip at index Current. The lists are created in
 * Awake, so no setter may run before it, and AmmoColor recolors only pips that already exist.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.ProceduralImage;

public class AmmoBar : MonoBehaviour
{
    private int max = 10;
    private int current = 10;
    private float recharge;
    [SerializeField]
    private RectTransform fillsParent;
    [SerializeField]
    private RectTransform bordersParent;
    public int Max {
        get => max;
        set {
            max = value;
            Resize();
        }
    }

    public int Current {
        get => current;
        set {
            current = value;
            Resize();
        }
    }

    public float Recharge {
        get => recharge;
        set {
            recharge = value;
            ResizeRecharge();
        }
    }

    [HideInInspector]
    public RectTransform FillPrefab;

    [HideInInspector]
    public RectTransform BorderPrefab;

    private List<ProceduralImage> fills;
    private List<ProceduralImage> borders;
    private List<ProceduralImage> rechargeFills;

    /// <summary>
    /// Number of pips actually instantiated; Resize moves it one step at a time until it equals
    /// Max.
    /// </summary>
    private int configuredMax;

    private Color mainColor;
    private Color borderColor;
    private Color rechargeColor;
    private Color rechargeBackColor;

    /// <summary>
    /// Set the colors of the ammo bar pips etc. Should happen after setting Max. (It's not like it's hard to fix, but it might be less performant)
    /// </summary>
    public Color AmmoColor {
        get => mainColor;
        set {
            mainColor = value;
            mainColor.a = 0.5f;

            borderColor = value;
            // Each border channel moves 65% of the way to white: a channel of 0.2 becomes 1 - 0.8
            // * 0.35 = 0.72.
            borderColor.r = 1 - (1 - borderColor.r) * 0.35f;
            borderColor.g = 1 - (1 - borderColor.g) * 0.35f;
            borderColor.b = 1 - (1 - borderColor.b) * 0.35f;

            rechargeColor = value;
            // Recharge color moves 80% toward white, so 0.2 becomes 0.84, and is half transparent.
            rechargeColor.r = 1 - (1 - rechargeColor.r) * 0.2f;
            rechargeColor.g = 1 - (1 - rechargeColor.g) * 0.2f;
            rechargeColor.b = 1 - (1 - rechargeColor.b) * 0.2f;
            rechargeColor.a = 0.5f;

            rechargeBackColor = value;
            // Same hue at alpha 0.05, used as the faint background of the pip that is recharging.
            rechargeBackColor.a = 0.05f;

            foreach (var fill in fills)
            {
                fill.color = mainColor;
            }
            foreach (var fill in rechargeFills)
            {
                fill.color = rechargeColor;
            }
            foreach (var border in borders)
            {
                border.color = borderColor;
            }
        }
    }

    #region Unity methods
    private void Awake()
    {
        fills = new List<ProceduralImage>();
        rechargeFills = new List<ProceduralImage>();
        borders = new List<ProceduralImage>();
    }
    #endregion

    #region Utility methods
    private void Resize()
    {
        while (configuredMax < Max)
        {
            var fill = Instantiate(FillPrefab, fillsParent).GetComponent<ProceduralImage>();
            fills.Add(fill);
            // Takes the fill's first child as its recharge image, so the prefab must have one; all
            // three lists stay index-aligned.
            rechargeFills.Add(fill.transform.GetChild(0).GetComponent<ProceduralImage>());
            borders.Add(Instantiate(BorderPrefab, bordersParent).GetComponent<ProceduralImage>());
            configuredMax++;
        }
        // Removes from the end of every list together, so the indexes stay aligned.
        while (configuredMax > Max)
        {
            Destroy(fills[configuredMax - 1].gameObject);
            fills.RemoveAt(configuredMax-1);
            rechargeFills.RemoveAt(configuredMax - 1);
            Destroy(borders[configuredMax - 1].gameObject);
            borders.RemoveAt(configuredMax-1);
            configuredMax--;
        }
        // After the loops configuredMax equals max, so every index is valid. Example: max 5,
        // current 2 gives full pips 0 and 1, a faint recharging pip 2 with its child shown, and
        // hidden pips 3 and 4.
        for (var ammoLevel = 0; ammoLevel < max; ammoLevel++)
        {
            var full = current > ammoLevel;
            var recharging = current == ammoLevel;
            fills[ammoLevel].enabled = full || recharging;
            rechargeFills[ammoLevel].gameObject.SetActive(recharging);
            // Resets a full pip's child to the full pip size, undoing any height ResizeRecharge
            // gave it while it was recharging.
            if (full)
                ((RectTransform)rechargeFills[ammoLevel].transform).sizeDelta = ((RectTransform)fills[ammoLevel].transform).sizeDelta;
            fills[ammoLevel].color = recharging ? rechargeBackColor : mainColor;
        }
    }

    private void ResizeRecharge()
    {
        // When ammo is full there is no recharging pip and index current would be out of range.
        // Otherwise the height becomes the pip height times recharge: 40 units at 0.25 gives 10.
        if (current < max)
        {
            ((RectTransform)rechargeFills[current].transform).sizeDelta = new Vector2(((RectTransform)rechargeFills[current].transform).sizeDelta.x, ((RectTransform)fills[current].transform).rect.size.y * recharge);
        }
    }
    #endregion
}
