/*
 * Four-armed crosshair that combines accuracy easing with a fire burst. DrawCSCrosshair stores a
 * target inaccuracy. Update eases toward that target at csCrosshairSpeed per second and places
 * each arm at originalDistance plus inaccuracy times enlargeDistance plus the burst. OnFireAmmo
 * starts a burst that grows and then shrinks over fireBurstDuration. Init finds the arms by child
 * name and is run by Awake or the first Enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class Crosshair_Other1 : Crosshair {
  public Image coolDown;

  private GameObject[] crosses;
  private Image[] images;
  private Image core;
  private bool isInit;

  private float cdTime;
  private float timer;
  /// <summary>
  /// No lower clamp is applied here, so a negative target moves the arms inside originalDistance.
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
  /// Holds the Time.time of the last shot; 0 means no burst is running.
  /// </summary>
  private float burstStartTime = 0;

  protected void Awake() {
    if (!isInit) {
      Init();
    }
  }

  private void Init() {
    crosses = new GameObject[4];
    images = new Image[4];
    core = GetComponent<Image>();

    crosses[0] = transform.Find("up").gameObject;
    images[0] = crosses[0].GetComponent<Image>();

    crosses[1] = transform.Find("down").gameObject;
    images[1] = crosses[1].GetComponent<Image>();

    crosses[2] = transform.Find("left").gameObject;
    images[2] = crosses[2].GetComponent<Image>();

    crosses[3] = transform.Find("right").gameObject;
    images[3] = crosses[3].GetComponent<Image>();

    isInit = true;
    // The base offset is taken from the up arm's y position in the scene.
    originalDistance = crosses[0].transform.localPosition.y;
  }

  public override void Enable(bool isEnabled) {
    base.Enable(isEnabled);
    // Enable can arrive before Awake while the object is inactive, so Init runs on demand.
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
    // Firing again mid-burst restarts the timing but keeps the current burst value.
    burstStartTime = Time.time;
  }


  public override void DrawCSCrosshair(float accuracy) {
    // While the crosshair is hidden the target is kept, so the arms resume from it when shown.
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
    // The value eases without overshooting; going from 0.5 to 1 at speed 2 takes 0.25 s.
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
    // The arms use the burst value from the previous frame, because UpdateBurstDistance runs
    // afterward. Inaccuracy 0.5, enlargeDistance 40 and a burst of 4 give an extra 24 units.
    ApplyEnlargeDistance(curInaccurrency * enlargeDistance + curFireBurstDistance);
    UpdateBurstDistance();
  }

  private void ApplyEnlargeDistance(float curDistance) {
    // The offsets are symmetric: up along +y, down along -y, left along -x and right along +x.
    crosses[0].transform.localPosition = new Vector3(0, originalDistance + curDistance, 0);
    crosses[1].transform.localPosition = new Vector3(0, -originalDistance - curDistance, 0);
    crosses[2].transform.localPosition = new Vector3(-originalDistance - curDistance, 0, 0);
    crosses[3].transform.localPosition = new Vector3(originalDistance + curDistance, 0, 0);
  }

  public void UpdateBurstDistance() {
    if (burstStartTime <= 0) {
      return;
    }
    // The burst rises during the first half of fireBurstDuration and falls during the second. With
    // 8 and 0.1 s the step is 160 per second, which peaks near 8 and is clamped to the range 0 to
    // 8. Past the duration the burst is zeroed and ends.
    float expireTime = Time.time - burstStartTime;
    if (expireTime > fireBurstDuration) {
      burstStartTime = 0;
      curFireBurstDistance = 0;
    }
    else {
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
    // Inside FixedUpdate, Time.deltaTime is the fixed step; the fill shows the remaining fraction
    // of cdTime.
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
