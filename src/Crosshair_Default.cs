/*
 * Single-image crosshair with an optional radial cooldown fill. ShowCoolDown starts a countdown
 * that FixedUpdate drains, setting fillAmount to remaining time over total time; a 2 s cooldown
 * reads 0.75 after 0.5 s. Enabling the crosshair resets both the countdown and the fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class Crosshair_Default : Crosshair {
  public Image coolDown;

  private Image sprite;

  private float cdTime;
  private float timer;

  private void Awake() {
    sprite = GetComponent<Image>();
  }

  public override void Enable(bool isEnabled) {
    base.Enable(isEnabled);
    if (isEnabled) {
      timer = 0;
      if (coolDown != null)
        coolDown.fillAmount = 0;
    }
  }

  public override void SetColor(Color color) {
    sprite.color = color;
    if (coolDown != null) {
      coolDown.color = color;
    }
  }

  private void FixedUpdate() {
    if (coolDown == null || timer <= 0)
      return;
    // Inside FixedUpdate, Time.deltaTime returns the fixed step.
    timer -= Time.deltaTime;
    coolDown.fillAmount = timer / cdTime;
    if (timer <= 0)
      timer = 0;
  }

  public override void ShowCoolDown(float cd) {
    cdTime = cd;
    timer = cd;
  }

  public override void StopCoolDown() {
    timer = 0;
    if (coolDown != null)
      coolDown.fillAmount = 0;
  }
}
