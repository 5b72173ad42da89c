/*
 * Owns every crosshair under this object, keyed by type, and switches between them as weapons,
 * items and reloads change. Awake builds the map and leaves only the Default crosshair shown.
 * ChangeWeaponCrosshair, ChangeWeaponSubCrosshair and ShowUseItemCrosshair choose currCrosshair.
 * SetDefaultCrossfireEnable then shows one of currCrosshair or the default and hides the other,
 * unless the reload indicator's flag blocks it. Update periodically recolors both crosshairs red
 * while the local player has an aimed target, and fire, cooldown and draw calls are passed on to
 * currCrosshair.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixvovik;

public class CrosshairManager : MonoBehaviour {
  [Multiline]
  public string description;
  public Animator _animator;

  /// <summary>
  /// Update recolors only after more than this many seconds have accumulated.
  /// </summary>
  private float aimCheckInterval = 0.2f;
  private float checkTime;
  /// <summary>
  /// Filled in Awake from the child crosshairs, with one entry per CrosshairType.
  /// </summary>
  private Dictionary<CrosshairType, Crosshair> map;

  [HideInInspector]
  public Crosshair currCrosshair;
  [HideInInspector]
  public Crosshair defaultCrosshair;
  private ReloadIndicator reloadIndicator;

  private AIPlayerBase player;

  /// <summary>
  /// Set by Destroy; HideSniperCrosshair and HideReloadIndicator return early once it is set.
  /// </summary>
  private bool isDestroy;

  private void Awake() {
    map = new Dictionary<CrosshairType, Crosshair>();
    // Passing true includes inactive children, so crosshairs that start hidden are still
    // registered. Dictionary.Add throws if two children share a type, and the Default lookup below
    // throws if no child has that type.
    Crosshair[] cList = GetComponentsInChildren<Crosshair>(true);
    for (int i = 0; i < cList.Length; i++) {
      map.Add(cList[i].type, cList[i]);
      cList[i].Enable(false);
    }
    reloadIndicator = GetComponentInChildren<ReloadIndicator>();
    defaultCrosshair = map[CrosshairType.Default];
    defaultCrosshair.Enable(true);
  }

  private void Start() {
  }

  private void Update() {
    // This throttles the work below. With a 0.2 s interval at 60 fps (about 0.0167 s per frame),
    // the recolor runs roughly every 13th frame, and then checkTime restarts at zero.
    checkTime += Time.deltaTime;
    if (checkTime <= aimCheckInterval) {
      return;
    }

    checkTime = 0;
    Color color = Color.white;
    // The player is looked up lazily from the local ActionController's AI agent. On the tick that
    // finds it the color stays white, and the aim is checked from the next tick on.
    if (player) {
      if (player.GetCurrentAimed() != null) {
        color = Color.red;
      }
    }
    else {
      ActionController ac = ActorManager.Instance.LocalPlayer;
      if (ac) {
        player = ac._aiAgent as AIPlayerBase;
      }
    }

    // Both crosshairs are recolored even while hidden, so whichever one is shown next already
    // matches.
    defaultCrosshair.SetColor(color);
    if (currCrosshair) {
      currCrosshair.SetColor(color);
    }
  }

  private void Destroy() {
    isDestroy = true;
  }

  //设置切换主武器时的准星
  public void SetDefaultCrossfireEnable(bool isDefaultEnable) {
    // While the reload indicator flag is set, neither crosshair is toggled; HideReloadIndicator
    // clears that flag. Otherwise currCrosshair gets the opposite state of the default, so passing
    // false shows currCrosshair and hides the default.
    if (reloadIndicator.showReloadIndicator) {
      return;
    }

    if (currCrosshair) {
      currCrosshair.Enable(!isDefaultEnable);
    }

    if (defaultCrosshair != null) {
      defaultCrosshair.Enable(isDefaultEnable);
    }
  }

  /// <summary>
  /// The default crosshair is used without a null check and relies on Awake having assigned it.
  /// </summary>
  public void HideAllCrosshairs() {
    if (currCrosshair) {
      currCrosshair.Enable(false);
    }
    defaultCrosshair.Enable(false);
  }

  //设置切换使用道具时的准星
  public void ShowUseItemCrosshair(CrosshairType type) {
    // Hiding the indicator also clears its flag. An unknown type leaves currCrosshair unchanged,
    // and the default crosshair is not hidden here either way.
    this.HideReloadIndicator();
    if (map.ContainsKey(type)) {
      if (currCrosshair != null) {
        currCrosshair.Enable(false);
      }
      currCrosshair = map[type];
      currCrosshair.Enable(true);
    }
  }

  public void HideSniperCrosshair() {
    if (isDestroy) {
      return;
    }

    Crosshair cross = null;
    // This only acts when the sniper crosshair is the current one, so another weapon's crosshair
    // is left alone.
    if (map.TryGetValue(CrosshairType.SnipeAim, out cross) && cross == currCrosshair) {
      if (cross.gameObject != null) {
        cross.Enable(false);
      }
    }
  }

  public void ChangeWeaponCrosshair(HWeapon weapon, bool isDefaultEnable = true) {
    // Sniper weapons use SnipeAim, and every other type uses OtherAim with its enlarge distance
    // set to 0. The new crosshair is not enabled here; the call to SetDefaultCrossfireEnable at
    // the end decides which crosshair shows. If the map lacks the key, currCrosshair stays as it
    // was.
    WeaponType type = weapon._type;
    switch (type) {
      case WeaponType.Snipe:
        if (map.ContainsKey(CrosshairType.SnipeAim)) {
          if (currCrosshair) {
            currCrosshair.Enable(false);
          }
          currCrosshair = map[CrosshairType.SnipeAim];
        }
        break;
      default:
        if (map.ContainsKey(CrosshairType.OtherAim)) {
          if (currCrosshair) {
            currCrosshair.Enable(false);
          }
          currCrosshair = map[CrosshairType.OtherAim];
          currCrosshair.SetCrosshairDistance(0);
        }
        break;
    }

    // A weapon that is mid-reload shows the indicator, which hides both crosshairs. Otherwise the
    // indicator is hidden first, so its flag no longer blocks SetDefaultCrossfireEnable.
    if (weapon.IsReloading) {
      this.ShowReloadIndicator(weapon);
    }
    else {
      HideReloadIndicator();
      this.SetDefaultCrossfireEnable(isDefaultEnable);
    }
  }

  public void ChangeWeaponSubCrosshair(WeaponType _type, bool isDefaultEnable = true) {
    // This follows the same selection pattern keyed by sub-weapon type, but it never checks reload
    // state. The final toggle is therefore skipped while the reload indicator flag is still set.
    switch (_type) {
      case WeaponType.Rocket:
        if (map.ContainsKey(CrosshairType.RocketAim)) {
          if (currCrosshair) {
            currCrosshair.Enable(false);
          }
          currCrosshair = map[CrosshairType.RocketAim];
        }
        break;
      case WeaponType.LightingGun:
        if (map.ContainsKey(CrosshairType.LightAim)) {
          if (currCrosshair) {
            currCrosshair.Enable(false);
          }
          currCrosshair = map[CrosshairType.LightAim];
          currCrosshair.GetComponent<Crosshair_Lighting>();
        }
        break;
      default:
        if (map.ContainsKey(CrosshairType.OtherAim)) {
          if (currCrosshair) {
            currCrosshair.Enable(false);
          }
          currCrosshair = map[CrosshairType.OtherAim];
        }
        break;
    }
    this.SetDefaultCrossfireEnable(isDefaultEnable);
  }

  public void ShowReloadIndicator(HWeapon weapon) {
    this.HideAllCrosshairs();
    reloadIndicator.gameObject.SetActive(true);
    // Passes the full reload time and the full time minus CurrReloadTime. For example, a 3 s
    // reload with CurrReloadTime 1 gives (3, 2).
    reloadIndicator.SetReloadTime(weapon._reloadTime, weapon._reloadTime - weapon.CurrReloadTime);
  }

  public void HideReloadIndicator() {
    if (isDestroy) { 
      return;
    }

    if (reloadIndicator != null && reloadIndicator.gameObject != null){
      // Clearing the flag lets SetDefaultCrossfireEnable toggle crosshairs again.
      reloadIndicator.showReloadIndicator = false;
      reloadIndicator.gameObject.SetActive(false);
    }
  }

  public void DrawCrosshair(float accuracy) {
    if (currCrosshair) {
      // This checks the component's enabled flag, not whether its GameObject is active. Subclasses
      // that ignore hidden calls check activeSelf themselves.
      if (currCrosshair.enabled) {
        currCrosshair.DrawCSCrosshair(accuracy);
      }
    }
  }

  public bool isSnipeScopeVisible() {
    // Reports the sniper crosshair's own active flag, whether or not it is currCrosshair.
    return map.ContainsKey(CrosshairType.SnipeAim) && map[CrosshairType.SnipeAim].IsEnable();
  }

  public void ShowCoolDown(float cdTime) {
    // Needs currCrosshair to have been chosen by an earlier Change or Show call. The default
    // crosshair never receives cooldowns through this method.
    currCrosshair.ShowCoolDown(cdTime);
  }

  public void StopCoolDown() {
    currCrosshair.StopCoolDown();
  }

  public void OnHitTarget() {
    // Restarts the hitBlood state on layer 0 from normalized time 0, so rapid hits replay it from
    // the start.
    _animator.Play("hitBlood", 0, 0);
  }

  public void OnPlayerStateChange() {
  }

  public void OnFireAmmo() {
    currCrosshair.OnFireAmmo();
  }
}
