using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI to show the Player's vitality as a gauge based on a list of values representing "health points".
/// </summary>
[AddComponentMenu("Text Quest/UI/Vitality Meter")]
public class VitalityBar : MonoBehaviour
{
    public Image foreground;
    public Image background;
    public List<float> healthSegments = new List<float>();

    public int currentSegments = 3;
    public int totalSegments = 8;

    private float vit = 1.0f;

    public float Vitality
    {
        get { return vit; }
        set
        {
            // Only a changed value clamps the vitality to 0..1 and redraws the bar.
            if (vit != value)
            {
                vit = value;
                if (vit < 0f)
                {
                    vit = 0f;
                }
                else if (vit > 1f)
                {
                    vit = 1f;
                }

                UpdateBar();
            }
        }
    }

    private void UpdateBar()
    {
        // When vitality is full, the fill is fixed at 0.36. Otherwise the fill is vit /
        // currentSegments. For example, with 3 segments and vit 0.5 the fill is 0.1667, and at vit
        // 0 it is 0.
        foreground.fillAmount = vit == 1.0f ? 0.36f : 1f / (currentSegments / vit);
    }
}
