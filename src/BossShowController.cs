/*
 * Runs a boss cutscene once enough units have died. OnUnitDead counts deaths, and at the limit it
 * shows the first boss animation object and schedules ZoomIn eight seconds later. ZoomIn swaps the
 * main and UI cameras for the boss camera, whose Animator steps through shots by its "animIdx"
 * integer. DoAnimation schedules ZoomOut, ShowVehicle, ThrowCar and End by name through Invoke,
 * and End restores the main and UI cameras. UICamera and animator are only set in Start, so the
 * scheduled steps need Start to have run first.
 */
using UnityEngine;

public class BossShowController : MonoBehaviour {
    public GameObject[] BossAnis;
    public GameObject CarAnis;
    public ParticleSystem roarEffect;
    public ParticleSystem smokeEffect;

    public Camera mainCamera;
    public Camera bossCamera;
    Camera UICamera;

    Animator animator;
    private int curAniIndex;
    private static BossShowController _instance = null;
    public static BossShowController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BossShowController>();
            }
            return _instance;
        }
    }
    void Awake()
    {
        // Registered in Awake and removed in OnDestroy, so a destroyed controller gets no more
        // death events.
        EventDispatcher.RegEvent(EventKeys.OnUnitDead.ToString(), OnUnitDead);
    }
    void OnDestroy()
    {
        EventDispatcher.UnRegEvent(EventKeys.OnUnitDead.ToString(), OnUnitDead);
    }
    void Start()
    {
        // Needs an object named "UI_Camera" with a Camera in the scene.
        UICamera = GameObject.Find("UI_Camera").GetComponent<Camera>();
        // The Animator sits on the boss camera, so each "animIdx" value selects a camera shot.
        animator = bossCamera.GetComponent<Animator>();
        EventDispatcher.SendEvent( EventKeys.SpawnVehicle.ToString());
    }
    private int _triggerCount = 0;
    public int MaxTriggerCount = 3;
    private object[] OnUnitDead(bool hasCallBack, params object[] options)
    {
        // The default MaxTriggerCount of 3 starts the show on the third death. Raising it to 999
        // stops later deaths from restarting it until the count reaches 999.
        _triggerCount++;
        if (_triggerCount >= MaxTriggerCount)
        {
            MaxTriggerCount = 999;
            ShowBossAnim(0);
            Invoke("ZoomIn", 8);
        }
        return null;
    }
    public void HideAllAnim()
    {
        foreach (var ani in BossAnis)
        {
            ani.SetActive(false);
        }
    }
    /// <summary>
    /// Deactivates every entry and then sets only index ani1, so passing show as false leaves all
    /// of them hidden.
    /// </summary>
    public void ShowBossAnim(int ani1, bool show=true)
    {
        foreach (var ani in BossAnis)
        {
            ani.SetActive(false);
        }
        // An index outside BossAnis throws.
        BossAnis[ani1].SetActive(show);
    }
    public void DoAnimation(CamState state)
    {
        switch (state)
        {
            case CamState.ZoomIn:
                // The string names must match the private methods below, since Invoke finds them
                // by name.
                Invoke("ZoomIn", 3);
                break;
            case CamState.ZoomOut:
                Invoke("ZoomOut", 2);
                break;
            case CamState.ShowVehicle:
                Invoke("ShowVehicle", 2);
                break;
            case CamState.ThrowCar:
                Invoke("ThrowCar", 1);
                break;
            case CamState.End:
                Invoke("End", 1);
                break;
            case CamState.Dash:
                // Unlike the other states, Dash runs at once with no delay.
                ShowBossAnim(4);
                break;
        }
    }
    public void ShowSmokeEffect()
    {
        smokeEffect.Play();
    }
    public void ShowBossRoarEffect()
    {
        roarEffect.Play();
    }
    void ZoomIn()
    {
        UICamera.enabled = false;
        PVEUIManager.Instance.ReleaseFireButton();
        bossCamera.enabled = true;
        mainCamera.enabled = false;
        animator.SetInteger("animIdx", 1);
        
    }
    void ZoomOut()
    {
        animator.SetInteger("animIdx", 2);
        ShowBossAnim(1);
       
    }
    void ShowVehicle()
    {
        animator.SetInteger("animIdx", 3);
        ShowBossAnim(2);
        CarAnis.SetActive(true);
        // Chains the next step by delay, three seconds after the vehicle appears.
        Invoke("PlayerRunToTank", 3);

        
    }
    void PlayerRunToTank()
    {
        var ai = Ixvovik.ActorManager.Instance.LocalPlayer.AIAgent as AIPlayerChase;
        ai.RunAwayToTank();
    }
    void ThrowCar()
    {
        animator.SetInteger("animIdx", 4);
        ShowBossAnim(3);
        EventDispatcher.SendEvent("ResumeVehicle");
    }
    void End()
    {
        CarAnis.SetActive(false);
        bossCamera.enabled = false;
        mainCamera.enabled = true;
        UICamera.enabled = true;
    }
}
