/*
 * An AI agent that seats passengers in left and right seat lists, carries them along, fires one
 * mounted weapon, and releases or kills its riders. Awake caches the VehicleController, AniAgent
 * and any child weapon manager. OnBorn builds the weapon from the controller's config, collects
 * the VehicleParts and sets up the name panel. UpdateVehicle derives velocity from the position
 * change, updates the parts and moves every passenger to its seat. Subclasses override the
 * boarding, unloading and animation methods.
 */
using Ixvovik;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Vehicle : AIAgent
{
    /// <summary>
    /// Both lists are set in the inspector. A seat whose passenger is null is free.
    /// </summary>
    public Vehicle.SeatInfo[] LeftSeats;

    public Vehicle.SeatInfo[] RightSeats;

    protected SpawnWaveConfig _myWave;

    protected VehicleType _vehicleType;

    protected TaskLevel _myLevel;

    protected VehicleItem _spawnConfig;

    /// <summary>
    /// Chooses the list that LoadPassenger and LoadupPassenger fill. Any value other than LEFT uses
    /// RightSeats.
    /// </summary>
    public SeatType SeatSide;

    protected AniAgent _aniAgent;

    protected VehicleController _owner;

    /// <summary>
    /// Filled only by OnBorn, and only when a weapon manager exists. Otherwise it stays null, and
    /// Start and UpdateVehicleAppearance skip it.
    /// </summary>
    private VehiclePart[] parts;

    private Vector3 _lastPosition;

    public Transform weaponPosition;

    public VehicleType VHType
    {
        get
        {
            return this._vehicleType;
        }
    }

    public SpawnWaveConfig MyWave
    {
        get
        {
            return this._myWave;
        }
        set
        {
            this._myWave = value;
        }
    }

    public TaskLevel MyLevel
    {
        get
        {
            return this._myLevel;
        }
        set
        {
            this._myLevel = value;
        }
    }

    public VehicleItem SpawnConfig
    {
        get
        {
            return this._spawnConfig;
        }
        set
        {
            this._spawnConfig = value;
        }
    }

    public int MaxPassengerCount
    {
        get
        {
            // Boarding fills one side only, so capacity is the longer list: 3 left and 2 right
            // seats give 3.
            return Mathf.Max(this.LeftSeats.Length, this.RightSeats.Length);
        }
    }

    public VehicleController Owner
    {
        get
        {
            return this._owner;
        }
        set
        {
            this._owner = value;
        }
    }

    /// <summary>
    /// Displacement over the last UpdateVehicle call, not divided by time, so it is in units per
    /// frame.
    /// </summary>
    public Vector3 velocity
    {
        get;
        set;
    }

    public Vehicle()
    {
    }

    /// <summary>
    /// Initialises any parts collected so far with this vehicle. Seeds _lastPosition so the first
    /// velocity measures only later movement, and starts the move sound through the controller.
    /// </summary>
    private void Start()
    {
        if (this.parts != null)
        {
            for (int i = 0; i < this.parts.Length; i++)
            {
                this.parts[i].Init(this);
            }
        }
        this._lastPosition = base.transform.position;
        this._owner.PlayMoveAudio();
    }

    /// <summary>
    /// A child weapon manager, if found, is initialised with the controller and weaponPosition
    /// here, and again in OnBorn.
    /// </summary>
    protected override void Awake()
    {
        this._owner = base.GetComponent<VehicleController>();
        this._aniAgent = base.GetComponent<AniAgent>();
        this._weaponManager = base.GetComponentInChildren<PVEWeaponManager>();
        if (this._weaponManager != null)
        {
            this._weaponManager.Init(base.GetComponent<VehicleController>(), this.weaponPosition);
        }
    }

    /// <summary>
    /// Kills every seated passenger through killSelf and clears each seat. ElevatorController calls
    /// this when it dies.
    /// </summary>
    public virtual void LeaveAllPassengers()
    {
        for (int i = 0; i < this.LeftSeats.Length; i++)
        {
            if (this.LeftSeats[i].passenger != null)
            {
                this.LeftSeats[i].passenger.killSelf();
            }
            this.LeftSeats[i].passenger = null;
        }
        for (int j = 0; j < this.RightSeats.Length; j++)
        {
            if (this.RightSeats[j].passenger != null)
            {
                this.RightSeats[j].passenger.killSelf();
            }
            this.RightSeats[j].passenger = null;
        }
    }

    /// <summary>
    /// Puts the passenger in the first free seat of the chosen side and copies that seat's rotation
    /// to it. When every seat is taken the passenger stays unseated and nothing reports it.
    /// </summary>
    public virtual void LoadPassenger(ActionController passenger)
    {
        Vehicle.SeatInfo[] leftSeats;
        if (this.SeatSide == SeatType.LEFT)
        {
            leftSeats = this.LeftSeats;
        }
        else if (this.SeatSide != SeatType.RIGHT)
        {
            leftSeats = this.RightSeats;
        }
        else
        {
            leftSeats = this.RightSeats;
        }
        for (int i = 0; i < leftSeats.Length; i++)
        {
            if (leftSeats[i].passenger == null)
            {
                leftSeats[i].passenger = passenger;
                passenger.gameObject.transform.rotation = leftSeats[i].seatPositionObject.transform.rotation;
                break;
            }
        }
    }

    /// <summary>
    /// Uses the same seat choice as LoadPassenger, but for an AIPlayer. Its ActionController takes
    /// the seat, and the player is given the seat object's Bunker through GotoBunker0.
    /// </summary>
    public void LoadupPassenger(AIPlayer player)
    {
        Vehicle.SeatInfo[] leftSeats;
        if (this.SeatSide == SeatType.LEFT)
        {
            leftSeats = this.LeftSeats;
        }
        else if (this.SeatSide != SeatType.RIGHT)
        {
            leftSeats = this.RightSeats;
        }
        else
        {
            leftSeats = this.RightSeats;
        }
        for (int i = 0; i < leftSeats.Length; i++)
        {
            if (leftSeats[i].passenger == null)
            {
                ActionController acOwner = player.AcOwner;
                leftSeats[i].passenger = acOwner;
                acOwner.gameObject.transform.rotation = leftSeats[i].seatPositionObject.transform.rotation;
                Bunker component = leftSeats[i].seatPositionObject.GetComponent<Bunker>();
                player.GotoBunker0(component);
                break;
            }
        }
    }

    /// <summary>
    /// Relies on _owner's ConfigData. The first bot weapon id is created, given the configured
    /// damage and hit percent (truncated to an int), and enabled as master. The name panel is
    /// attached to the PVE UI canvas and shows the localised name, level and title colour.
    /// </summary>
    protected override void OnBorn()
    {
        base.OnBorn();
        if (this._weaponManager != null)
        {
            this._weaponManager.Init(this._owner, this.weaponPosition);
            this._weaponManager.CreateWeapon(this._owner.ConfigData.botWeaponIds[0]);
            this._weaponManager.MasterWeapon.SetBotWeaponParam(this._owner.ConfigData.weaponDamage, (int)this._owner.ConfigData.aiHitPercent);
            this._weaponManager.EnableMaster();
            this.parts = base.GetComponentsInChildren<VehiclePart>();
        }
        this._owner.SelfUIAgent.CanvasTransfrom = PVEUIManager.Instance.GetComponent<RectTransform>();
        this._owner.SelfUIAgent.Init(this._owner);
        string text = Localization.Instance.GetText(this._owner.ConfigData.name, new object[0]);
        this._owner.SelfUIAgent.SetBotName(text, this._owner.ConfigData.level, this._owner.ConfigData.titleColor);
    }

    /// <summary>
    /// PopupPassengers runs this before any rider is released.
    /// </summary>
    protected virtual void OnPopupPassengers()
    {
    }

    /// <summary>
    /// Plays the Animator's move state by its full path hash and restarts the move sound.
    /// </summary>
    public virtual void PlayMove()
    {
        this._owner.PlayMoveAudio();
        base.GetComponent<Animator>().Play(Animator.StringToHash("Base.move"));
    }

    public virtual void PlayPause()
    {
        base.GetComponent<Animator>().Play(Animator.StringToHash("Base.stop"));
    }

    /// <summary>
    /// Releases all riders at once. Each occupied seat's AI gets OnNotifyTakeOff with this
    /// vehicle's type, and every seat is cleared. Elevator and Helicopter override this with a
    /// staggered coroutine.
    /// </summary>
    public virtual void PopupPassengers()
    {
        this.OnPopupPassengers();
        for (int i = 0; i < this.LeftSeats.Length; i++)
        {
            if (this.LeftSeats[i].passenger != null)
            {
                this.LeftSeats[i].passenger._aiAgent.OnNotifyTakeOff(this._vehicleType);
            }
            this.LeftSeats[i].passenger = null;
        }
        for (int j = 0; j < this.RightSeats.Length; j++)
        {
            if (this.RightSeats[j].passenger != null)
            {
                this.RightSeats[j].passenger._aiAgent.OnNotifyTakeOff(this._vehicleType);
            }
            this.RightSeats[j].passenger = null;
        }
    }

    /// <summary>
    /// Copies each seat's world position and rotation to its passenger, so riders follow their
    /// seats as the vehicle moves.
    /// </summary>
    private void UpdatePassengerPosition()
    {
        for (int i = 0; i < this.LeftSeats.Length; i++)
        {
            if (this.LeftSeats[i].passenger != null)
            {
                this.LeftSeats[i].passenger.transform.position = this.LeftSeats[i].seatPositionObject.transform.position;
                this.LeftSeats[i].passenger.transform.rotation = this.LeftSeats[i].seatPositionObject.transform.rotation;
            }
        }
        for (int j = 0; j < this.RightSeats.Length; j++)
        {
            if (this.RightSeats[j].passenger != null)
            {
                this.RightSeats[j].passenger.transform.position = this.RightSeats[j].seatPositionObject.transform.position;
                this.RightSeats[j].passenger.transform.rotation = this.RightSeats[j].seatPositionObject.transform.rotation;
            }
        }
    }

    /// <summary>
    /// Without a VehicleWeapon in the children nothing changes. Otherwise aiming is turned on and
    /// the target defaults to the local player. With Lansquenet priority and a non-empty list, one
    /// of the player's lansquenets is picked at random. The integer Random.Range excludes its upper
    /// bound, so a list of 3 gives index 0, 1 or 2.
    /// </summary>
    public void SelectTarget(VehicleTargetPriority priority)
    {
        VehicleWeapon componentInChildren = base.GetComponentInChildren<VehicleWeapon>();
        if (componentInChildren == null)
        {
            return;
        }
        AIPlayer localPlayer = ActorManager.Instance.LocalPlayer._aiAgent as AIPlayer;
        this._target = localPlayer.AcOwner;
        componentInChildren.NeedAim = true;
        if (priority == VehicleTargetPriority.Lansquenet)
        {
            List<LansquenetAgent> lansquenetLists = localPlayer._lansquenetMng.lansquenetList;
            if (lansquenetLists.Count > 0)
            {
                int num = UnityEngine.Random.Range(0, lansquenetLists.Count);
                this._target = lansquenetLists[num].AcOwner;
            }
        }
    }

    public override void StartFire()
    {
        // Does nothing when there is no weapon or target, or firing is already on.
        if (this._weaponManager == null || this._weaponManager.MasterWeapon == null || this._target == null || this.IsFiring)
        {
            return;
        }
        this._weaponManager.MasterWeapon.SetTarget(this._target.gameObject);
        // IsFiring takes the weapon's answer, so a refused start leaves it false and the next call
        // tries again.
        this.IsFiring = this._weaponManager.MasterWeapon.StartFire();
    }

    public override void StopFire()
    {
        if (this._weaponManager != null)
        {
            this._weaponManager.MasterWeapon.StopFire(false);
            this.IsFiring = false;
        }
    }

    public void UpdateVehicle()
    {
        if (Time.deltaTime > float.MinValue)
        {
            // When the time scale is zero, velocity is forced to zero even if the transform moved.
            // A move from (0,0,0) to (0,0,0.5) otherwise gives (0,0,0.5).
            this.velocity = (Time.timeScale != 0f ? base.transform.position - this._lastPosition : Vector3.zero);
            this._lastPosition = base.transform.position;
            this.UpdateVehicleAppearance(this.velocity.magnitude);
        }
        this.UpdatePassengerPosition();
    }

    /// <summary>
    /// Calls UpdatePart on each part. The speed argument is not passed on to the parts.
    /// </summary>
    private void UpdateVehicleAppearance(float speed)
    {
        if (this.parts != null)
        {
            for (int i = 0; i < this.parts.Length; i++)
            {
                this.parts[i].UpdatePart();
            }
        }
    }

    /// <summary>
    /// Seat objects are assigned in the inspector. The passenger is hidden there and set only at
    /// runtime.
    /// </summary>
    [Serializable]
    public class SeatInfo
    {
        public GameObject seatPositionObject;

        [HideInInspector]
        public ActionController passenger;

        public SeatInfo()
        {
        }
    }
}
