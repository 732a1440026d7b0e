/*
 * Table cell for a round record. It switches between a plain background and a glow background, and
 * it tints both.
 */
using UnityEngine;
using UnityEngine.UI;
using Prinovio;

public class RoundRecordCell : TableViewCell
{
    public Image bg;
    public Image growBg;
    public Text title, score, mark;

    public void SetCurrent(bool val)
    {
        // Exactly one of the two backgrounds is active at a time; the glow one marks the current
        // row.
        if (val)
        {
            bg.gameObject.SetActive(false);
            growBg.gameObject.SetActive(true);
        }
        else
        {
            bg.gameObject.SetActive(true);
            growBg.gameObject.SetActive(false);
        }
    }

    public void SetBGColor(Color color)
    {
        bg.color = color;
        // The glow copy has the same RGB with alpha times 1.5, so an alpha of 0.4 becomes 0.6.
        growBg.color = new Color(color.r, color.g, color.b, color.a*1.5f);
    }
}
