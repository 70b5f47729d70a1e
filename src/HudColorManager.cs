/*
 * Records each HUD graphic's colour once in Awake, then ChangeHudColor sets every graphic either
 * to one shared dark-zone colour or back to its own recorded colour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Recolours the HUD so it stays readable in dark zones.
/// </summary>
public class HudColorManager : MonoBehaviour
{
    [SerializeField]
    private List<Graphic> hudGraphics;
    [SerializeField]
    private Color darkZoneColor = Color.white;

    /// <summary>
    /// Filled once in Awake, index for index with hudGraphics, so normalColors[i] belongs to
    /// hudGraphics[i].
    /// </summary>
    private List<Color> normalColors = new List<Color>();

    void Awake()
    {
        foreach (Graphic graphic in hudGraphics)
            normalColors.Add(graphic.color);
    }

    public void ChangeHudColor(bool dark)
    {
        for (int i = 0; i < hudGraphics.Count; i++)
            hudGraphics[i].color = dark ? darkZoneColor : normalColors[i];
    }
}
