/*
 * Base crosshair keyed by a CrosshairType. Enable and IsEnable set and read the GameObject's own
 * active flag. The color, drawing, fire, cooldown and distance hooks do nothing until a subclass
 * overrides them.
 */
using UnityEngine;

public class Crosshair : MonoBehaviour {
  public CrosshairType type;

  public virtual void Enable(bool isEnabled = true)
  {
    if (gameObject != null)
    {
  		gameObject.SetActive(isEnabled);
  	}
  }

  public virtual bool IsEnable() {
    return gameObject.activeSelf;
  }

  public virtual void SetColor(Color color) {
  }

  public virtual void DrawCSCrosshair(float accuracy) {
  }

  public virtual void OnFireAmmo() {
  }

  public virtual void ShowCoolDown(float cdTime) {

  }

  public virtual void StopCoolDown() {

  }

  public virtual void SetCrosshairDistance(float newDistance) { 

  }
}
