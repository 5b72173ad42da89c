/*
 * Four-armed crosshair whose arms are placed directly from the accuracy passed to DrawCSCrosshair,
 * with no easing and no fire burst. Init finds the arms by child name and runs from Awake or the
 * first Enable. The cooldown fill drains in FixedUpdate as remaining time over total time.
 */
using UnityEngine;
using UnityEngine.UI;

public class Crosshair_Other : Crosshair {
  public Image coolDown;

  private GameObject[] crosses;
  private Image[] images;
  private Image core;
  private bool isInit;

  private float cdTime;
  private float timer;

  /// <summary>
  /// These are the base gap and the gap per unit of accuracy; DrawCSCrosshair adds them together.
  /// </summary>
  private float crossSizeNormal = 26;
  private float crossSizeBase = 26;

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
  }

  public override void Enable(bool isEnabled) {
    base.Enable(isEnabled);
    // Enable can arrive before Awake while the object is inactive, so Init runs here if needed.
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


  public override void DrawCSCrosshair(float accuracy) {
    // Computes distance = 26 + 26 * accuracy. Accuracy 0.5 puts each arm 39 units from the center,
    // and accuracy 0 leaves it at 26. Init must have run first.
    float distance = crossSizeNormal + crossSizeBase * accuracy;
    crosses[0].transform.localPosition = new Vector3(0, distance, 0); ;
    crosses[1].transform.localPosition = new Vector3(0, -distance, 0);
    crosses[2].transform.localPosition = new Vector3(-distance, 0, 0);
    crosses[3].transform.localPosition = new Vector3(distance, 0, 0);
  }

  private void FixedUpdate() {
    if (coolDown == null || timer <= 0)
      return;
    timer -= Time.deltaTime;
    // Fill is the remaining fraction; a 4 s cooldown reads 0.5 after 2 s.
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
