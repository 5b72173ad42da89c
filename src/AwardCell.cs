/*
 * Fills one award slot: sets the icon sprite, tints the background from the integer prop color
 * through ResUtil, and prints the count as text.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class AwardCell : MonoBehaviour {

    public Image icon;
    public Text count;
    public Image bg;

    public void OnCreate(Sprite sprite, int count, int color)
    {
        icon.overrideSprite = sprite;
        bg.color = ResUtil.GetColorByPropColor(color);
        this.count.text = count.ToString();
    }
}
