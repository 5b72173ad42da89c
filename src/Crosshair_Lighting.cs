/*
 * Three-armed crosshair whose arms spread with inaccuracy plus a short burst on each shot.
 * DrawCSCrosshair only stores a target value. Each frame, Update eases the current value toward
 * that target at csCrosshairSpeed per second, adds the burst from UpdateBurstDistance, and moves
 * the arms with ApplyEnlargeDistance. Init must run before any of this and is triggered by Awake
 * or by the first Enable. The cooldown fill drains in FixedUpdate as remaining time over total
 * time.
 */
using UnityEngine;
using UnityEngine.UI;

public class Crosshair_Lighting : Crosshair {
  public Image coolDown;

  private GameObject[] crosses;
  private Image[] images;
  private Image core;
  private bool isInit;

  private float cdTime;
  private float timer;
  /// <summary>
  /// Init sets this to -1. The Mathf.Max in Update stops that negative start from pulling the arms
  /// inward.
  /// </summary>
  private float targetInaccurrency;
  private float curInaccurrency = 0;
  //启用缩放
  private float enlargeDistance = 40;
  //默认缩放距离
  protected float originalDistance = 4;
  //加速度
  public float csCrosshairSpeed = 2;
  //每次开枪喷射放大的值
  public float fireBurstDuration = 0.1f;
  public float fireBurstDistance = 8;
  //射击的时候的喷射距离
  private float curFireBurstDistance = 0;
  /// <summary>
  /// Holds the Time.time of the last shot, or 0 when no burst is running.
  /// </summary>
  private float burstStartTime = 0;

  protected void Awake() {
    if (!isInit) {
      Init();
    }
  }

  private void Init() {
    targetInaccurrency = -1;
    crosses = new GameObject[3];
    images = new Image[3];
    core = GetComponent<Image>();

    // Arms are found by child name. A missing child makes Find return null, and the .gameObject
    // access then throws.
    crosses[0] = transform.Find("CoolDown").gameObject;
    images[0] = crosses[0].GetComponent<Image>();

    crosses[1] = transform.Find("left").gameObject;
    images[1] = crosses[1].GetComponent<Image>();

    crosses[2] = transform.Find("right").gameObject;
    images[2] = crosses[2].GetComponent<Image>();

    isInit = true;
    // The base offset comes from the first arm's y position as laid out in the scene, replacing
    // the field's initial 4.
    originalDistance = crosses[0].transform.localPosition.y;
  }

  public override void Enable(bool isEnabled) {
    base.Enable(isEnabled);
    // Enable can arrive before Awake, for example from the manager while this object is still
    // inactive, so Init runs on demand.
    if (!isInit) {
      Init();
    }
    if (isEnabled) {
      timer = 0;
      if (coolDown != null) coolDown.fillAmount = 0;
    }
  }

  public override void SetColor(Color color) {
    core.color = color;
    for (int i = 0; i < images.Length; i++) {
      images[i].color = color;
    }

    if (coolDown == null)
      return;
    coolDown.color = color;
  }

  public override void OnFireAmmo() {
    burstStartTime = Time.time;
  }


  public override void DrawCSCrosshair(float accuracy) {
    // While the crosshair is hidden the target is not updated, so the arms resume from the last
    // stored value when shown.
    if (!gameObject.activeSelf) {
      return;
    }
    targetInaccurrency = accuracy;
  }

  public override void SetCrosshairDistance(float newDistance) {
    enlargeDistance = newDistance;
  }

  void Update() {
    if (!gameObject.activeSelf) {
      return;
    }
    // The value eases toward the target without overshooting it; going from 0 to 0.5 at speed 2
    // takes 0.25 s.
    if (curInaccurrency < targetInaccurrency) {
      curInaccurrency += csCrosshairSpeed * Time.deltaTime;
      if (curInaccurrency > targetInaccurrency) {
        curInaccurrency = targetInaccurrency;
      }
    }
    else if (curInaccurrency > targetInaccurrency) {
      curInaccurrency -= csCrosshairSpeed * Time.deltaTime;
      if (curInaccurrency < targetInaccurrency) {
        curInaccurrency = targetInaccurrency;
      }
    }
    UpdateBurstDistance();
    // With inaccuracy 0.5 and enlargeDistance 40, the arms sit 20 units beyond originalDistance,
    // plus any burst. After SetCrosshairDistance(0), only the burst moves them.
    ApplyEnlargeDistance(Mathf.Max(curInaccurrency, 0) * enlargeDistance + curFireBurstDistance);
  }

  private void ApplyEnlargeDistance(float curDistance) {
    // The first arm moves along +y, the second along +x and the third along -x.
    crosses[0].transform.localPosition = new Vector3(0, originalDistance + curDistance, 0);
    crosses[1].transform.localPosition = new Vector3(originalDistance + curDistance, 0, 0);
    crosses[2].transform.localPosition = new Vector3(-originalDistance - curDistance, 0, 0);
  }

  public void UpdateBurstDistance() {
    if (burstStartTime <= 0) {
      return;
    }
    float expireTime = Time.time - burstStartTime;
    // Once the duration has passed, the burst is zeroed and marked finished.
    if (expireTime > fireBurstDuration) {
      burstStartTime = 0;
      curFireBurstDistance = 0;
    }
    else {
      // The burst rises during the first half of fireBurstDuration and falls during the second.
      // With the defaults of 8 and 0.1 s, step is 8 / 0.05 = 160 units per second, and the clamp
      // keeps the value between 0 and 8.
      float step = fireBurstDistance / (fireBurstDuration / 2.0f);
      if (expireTime < fireBurstDuration / 2.0f) {
        curFireBurstDistance += step * Time.deltaTime;
      }
      else {
        curFireBurstDistance -= step * Time.deltaTime;
      }
      curFireBurstDistance = Mathf.Clamp(curFireBurstDistance, 0, fireBurstDistance);
    }
  }

  private void FixedUpdate() {
    if (coolDown == null || timer <= 0)
      return;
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
