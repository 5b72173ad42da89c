/*
 * Animates a four-arm crosshair whose arms spread diagonally from the centre, plus an optional
 * cooldown fill. Each frame, Update eases the current inaccuracy toward the last value given to
 * DrawCSCrosshair at csCrosshairSpeed per second. It adds a short burst that grows then shrinks
 * after OnFireAmmo, and places the arms at originalDistance plus that spread. FixedUpdate runs the
 * cooldown countdown started by ShowCoolDown. Init must run before SetColor or Update touch the
 * arm arrays, and Awake ensures that.
 */
using UnityEngine;
using UnityEngine.UI;

public class Crosshair_Rocket : Crosshair
{
	protected float originalDistance = 4;
    public Image coolDown;
    bool isInit = false;

    private GameObject[] crosses;
    private Image[] images;
    private Image core;
    private float enlargeDistance = 40;

    public float csCrosshairSpeed = 2f;
    public float fireBurstDuration = 0.1f;
    public float fireBurstDistance = 8;


    protected void Awake()
    {
        if (!isInit)
        {
            Init();
        }
    }

    /// <summary>
    /// Finds the four arms by child name. The order L_U, R_D, L_D, R_U must match the signs used in
    /// ApplyEnlargeDistance. originalDistance is then read from the first arm's local y, overriding
    /// the field default of 4.
    /// </summary>
    void Init()
    {
        crosses = new GameObject[4];
        images = new Image[4];
        core = GetComponent<Image>();
        crosses[0] = transform.Find("L_U").gameObject;
        images[0] = crosses[0].GetComponent<Image>();
        crosses[1] = transform.Find("R_D").gameObject;
        images[1] = crosses[1].GetComponent<Image>();
        crosses[2] = transform.Find("L_D").gameObject;
        images[2] = crosses[2].GetComponent<Image>();
        crosses[3] = transform.Find("R_U").gameObject;
        images[3] = crosses[3].GetComponent<Image>();
        isInit = true;
        originalDistance = crosses[0].transform.localPosition.y;
    }

    public override void SetColor(Color color)
    {
        core.color = color;
        for (int i = 0; i < images.Length; i++)
        {
            images[i].color = color;
        }

        if(coolDown == null)
        {
            return;
        }
    }

    public override void OnFireAmmo()
    {
        burstStartTime = Time.time;
    }

    float targetInaccurrency = 0;
    float curInaccurrency = 0;
    /// <summary>
    /// Only records the target; Update moves toward it. At speed 2, going from 0 to 1 takes half a
    /// second.
    /// </summary>
    public override void DrawCSCrosshair(float accuracy)
    {
        if (!this.gameObject.activeSelf)
        {
            return;
        }
        targetInaccurrency = accuracy;
    }

    public override void SetCrosshairDistance(float newDistance)
    {
        enlargeDistance = newDistance;
    }

    float curFireBurstDistance = 0;
    float burstStartTime = 0;
    void Update()
    {
        if (!this.gameObject.activeSelf)
        {
            return;
        }
        if (curInaccurrency < targetInaccurrency)
        {
            curInaccurrency += csCrosshairSpeed * Time.deltaTime;
            if (curInaccurrency > targetInaccurrency)
            {
                curInaccurrency = targetInaccurrency;
            }
        }
        else if (curInaccurrency > targetInaccurrency)
        {
            curInaccurrency -= csCrosshairSpeed * Time.deltaTime;

            if (curInaccurrency < targetInaccurrency)
            {
                curInaccurrency = targetInaccurrency;
            }
        }


        // Spread is inaccuracy times enlargeDistance plus the burst. For example, 0.5 with the
        // default 40 and no burst moves each arm 20 units outward on both axes.
        ApplyEnlargeDistance(curInaccurrency * enlargeDistance + curFireBurstDistance);

        UpdateBurstDistance();
    }

    void ApplyEnlargeDistance(float curDistance)
    {
        crosses[0].transform.localPosition = new Vector3(-originalDistance - curDistance, originalDistance + curDistance, 0);
        crosses[1].transform.localPosition = new Vector3(originalDistance + curDistance, -originalDistance - curDistance, 0);
        crosses[2].transform.localPosition = new Vector3(-originalDistance - curDistance, -originalDistance - curDistance, 0);
        crosses[3].transform.localPosition = new Vector3(originalDistance + curDistance, originalDistance + curDistance, 0);
    }
    public void UpdateBurstDistance()
    {
        // A start time of 0 means no burst is running. OnFireAmmo sets it to the current time.
        if (burstStartTime <= 0)
        {
            return;
        }

        float deltaTime = Time.time - burstStartTime;

        if (deltaTime > fireBurstDuration)
        {
            burstStartTime = 0;
            curFireBurstDistance = 0;
        }
        else
        {
            // The burst rises for the first half of fireBurstDuration and falls for the second.
            // With the defaults, the speed is 8 / 0.05 = 160 units per second, clamped to 0..8.
            float speed = fireBurstDistance / (fireBurstDuration / 2f);
            if (deltaTime < fireBurstDuration / 2)
            {
                curFireBurstDistance += speed * Time.deltaTime;
            }
            else
            {
                curFireBurstDistance -= speed * Time.deltaTime;
            }

            curFireBurstDistance = Mathf.Clamp(curFireBurstDistance, 0, fireBurstDistance);
        }
    }

    float cdTime = 0;
    float timer = 0;
    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime is the fixed step. The fill falls from 1 to 0 as timer
    /// counts down to 0.
    /// </summary>
    void FixedUpdate()
    {
        if(coolDown == null || timer <= 0)
        {
            return;
        }
        timer -= Time.deltaTime;
        if(timer <= 0)
        {
            timer = 0;
        }
        coolDown.fillAmount = timer / cdTime;
    }

    public override void ShowCoolDown(float cd)
    {
        cdTime = cd;
        timer = cd;
    }
    /// <summary>
    /// Ends the countdown and empties the fill at once, without waiting for FixedUpdate.
    /// </summary>
    public override void StopCoolDown()
    {
        timer = 0;
        if (coolDown != null)
            coolDown.fillAmount = 0;
    }
}
