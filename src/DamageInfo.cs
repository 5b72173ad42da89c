/*
 * Shows one damage entry. Init unpacks four positional options in this order: sprite, damage,
 * fraction and friend flag. Refresh then pushes them onto the head icon, friend marker, progress
 * bar and label.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class DamageInfo : WidgetBase
{
    public Image headIcon;
    public Label damageText;
    public Image friendIcon;
    public ProgressBar progress;

    private Sprite icon;
    private int damage;
    private float percent;
    private bool isFriend;

    public override void Init(params object[] options)
    {
        base.Init(options);
        icon = (Sprite) options[0];
        damage = (int) options[1];
        percent = (float) options[2];
        isFriend = (bool) options[3];
        Refresh();
    }

    public void Refresh()
    {
        headIcon.overrideSprite = icon;
        friendIcon.gameObject.SetActive(isFriend);
        progress.SetProgress(percent);
        // percent is a 0–1 fraction, so 0.456 shows as "45.6%". The "#.#" format drops zeros, so a
        // percent of 0 prints no digits.
        damageText.Text = $"{damage} ( {(percent * 100).ToString("#.#")}% )";
    }
}
