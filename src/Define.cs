/// <summary>
/// Holds the game's shared enumerations, plus one static class of string constants, a serializable
/// struct, an interface and a delegate, with no logic of its own. Many enums start at 1 or -1
/// rather than 0. A field left at its default value may then hold a number no member names, or may
/// land on a member such as Normal. Several enums give one value more than one name. Values matter
/// wherever they are stored or cast between enums, since some enums line up by a fixed offset and
/// others do not.
/// </summary>
public enum ItemOpType
{
	Init,
	Pickup,
	Consume,
}

/// <summary>
/// 枪械数值属性定义
/// </summary>
public enum WeaponAttrType
{
	/// <summary>
	/// Starts at 1, so a default-initialized field of this type holds 0, which no member names.
	/// </summary>
	Damage = 1,
	Reload = 2,
	Crit = 3,
	Rate = 4,
	Clip = 5,
	Precision = 6,
	Pierce = 7,
	Recoil = 8,
}

public enum WeaponType
{
	Rifle = 1,//突击
	Snipe = 2,//狙击
	Shotgun = 3,//霰弹
	MachineGun = 4,//机枪
	Rocket = 5,//火箭
    LightingGun=6,//闪电炮
}

/// <summary>
/// 枪械子类型
/// </summary>
public enum WeaponSubType
{
    /// <summary>
    /// Each enemy member is the matching player member plus 4: Sniper 2 pairs with SniperEnemy 6.
    /// </summary>
    Assault = 1,
    Sniper = 2,
    Shotgun = 3,
    Marine = 4,
    AssaultEnemy = 5,
    SniperEnemy = 6,
    ShotgunEnemy = 7,
    MarineEnemy = 8,
}

public enum RotateDirection
{
    X,
    Y,
    Z
}

public enum SlotState
{
    None,
    Exist,
    Add,
    Lock,
}
public enum SlotType
{
    None,
    /// <summary>
    /// Lans1 is 1 here but 3 in WeaponEquipState and 2 in TeamMemberType, so these enums can't be
    /// cast into one another by value.
    /// </summary>
    Lans1,
    Lans2,
    Lans3,
    Vehicle
}
public enum VehicleType
{
    None,
    Truck,
    Hummar,
    Helicopter,
    Panzer,
    Tank,
    Elevator
}


public enum PropType
{
	Unknow,
	Weapon,
	Aide,
	Consumable,
	Fragment,
	Material,
	Vehicle,
	VehicleWeapon,
	Avatar,
    /// <summary>
    /// The members above run 0 to 8, and HWeapon jumps to 12, leaving 9 to 11 unnamed.
    /// </summary>
    HWeapon = 12
}

public enum MaterialSubType
{
    Helmet = 1,
	Armor = 2,
	Uniform = 3,
	Gloves = 4,
	Boots = 5,
 
    /// <summary>
    /// The values go on from Boots at 5, with six parts per gun in the order stock, body, aim,
    /// point, clip, bullet. A part's value is 6 + 6 × (WeaponSubType - 1) + part index.
    /// SniperGunClip gives 6 + 6 + 4 = 16, and MarineGunBullet ends the list at 29.
    /// </summary>
    AssaultGunStock,
	AssaultGunBody,
	AssaultGunAim,
	AssaultGunPoint,
	AssaultGunClip,
    AssaultGunBullet,
    SniperGunStock,
    SniperGunBody,
    SniperGunAim,
    SniperGunPoint,
    SniperGunClip,
    SniperGunBullet,
    ShotgunGunStock,
    ShotgunGunBody,
    ShotgunGunAim,
    ShotgunGunPoint,
    ShotgunGunClip,
    ShotgunGunBullet,
    MarineGunStock,
    MarineGunBody,
    MarineGunAim,
    MarineGunPoint,
    MarineGunClip,
    MarineGunBullet,
}
public enum VehicleSubType
{
    Hummer = 1,
}
public enum VehicleWeaponSubType
{
    HighSpeedMarine = 1,//高速机枪
    Cannon = 2,//高射炮 机炮
    RocketCannon = 3,//火箭炮
    LaserCannon = 4,//镭射
}
public enum ConsumableSubType
{
	MedicalKit = 1,
	RPG = 2,
	Grenade = 3,
	FocusFire = 4,
	WeaponExp = 5,
	AideExp = 6,
	VehicleExp = 7,
	AirSupport = 8,
	ArmorRepair = 9,
	WeaponCrazy = 10,
    InvincibleArmor = 11,
    NoCD=12,
    UAV = 13,
    RaidTicket = 14,
    GiftTicket = 15,
    Goods=16,
    Card=17,//卡片
    XiQuYi = 18, //洗礼仪
    /// <summary>
    /// No member has the value 19, which lies between XiQuYi at 18 and RebornCoin at 20.
    /// </summary>
    RebornCoin=20,
    LoudSpeaker=21,
    Box=22,//这是一种特殊的消耗品  购买一次 打开后获得一种道具
    StarBox = 23,//专门用来打开标星的强化卡礼包的
}
public enum CardType
{
	None,
	Small,
	Middle
}
public enum FragmentSubType
{
	/// <summary>
	/// Each component member is the matching weapon member plus 4: Shotgun 3 pairs with
	/// ShotgunComponent 7.
	/// </summary>
	Assault = 1,
	Sniper = 2,
	Shotgun = 3,
	Marine = 4,
	AssaultComponent = 5,
	SniperComponent = 6,
	ShotgunComponent = 7,
	MarineComponent = 8
}

public enum PriceType
{
	None,
	Gold,
	Diamond,
    PKCoin = 4,
    ChlgCoin = 5,
}


public enum SensitiveMode
{
	origin,
	sniper
}


public enum DAMAGE_TYPE
{
	NONE,
	blood,
	ice
}


public enum StrikeType
{
	None,
	Fire,
	Cold,
	Elec
}

public enum HFlagType
{
	/// <summary>
	/// The values are powers of two, so flags combine bitwise: Enemy | Boss is 2048 + 16384 =
	/// 18432, and a flag is tested with (value &amp; HFlagType.Boss) != 0. The type has no [Flags]
	/// attribute, so ToString on a combination prints the number.
	/// </summary>
	None = 0,
	Flyable = 1,
	Aggressive = 2,
	StrongFirepower = 4,
	LightFirepower = 8,
	Vehicle = 16,
	Explosible = 32,
	Ranged = 64,
	Melee = 128,
	Curable = 256,
	Grende = 512,
	Rocket = 1024,
	Enemy = 2048,
	Ally = 4096,
    Self = 8192,
    Boss = 16384,
    Hostage=32768,
    /// <summary>
    /// 64*1024 is 65536, bit 16, the highest flag here.
    /// </summary>
    Enginner = 64*1024,
}

public enum WeaponEquipState
{
	None,
	PlayerPrimary,
	PlayerSecondary,
	Lans1,
	Lans2,
	Lans3
}

public enum TeamMemberType
{
	None,
	Player,
	Lans_1,
	Lans_2,
	Lans_3,
    vehicle
}
public enum SkillSource
{
	Equiped,
	Picked,
}

public enum SkillType
{
	NONE,
	Grenade,
	Cure,
	RPG,
	CallUAV,
	Poison,
	Focus,
	MachineCrazy,
    UAV_RPG,
    Plane,
    Jet,
    Ball,
    Needling,
    Lightning,
    BaluThrow,
    BaluStomp,
}

public enum WeaponItemType
{
	None,
	Normal,
	PlayerPrimary,
	PlayerSecondary,
	LansPrimary1,
	LansPrimary2,
	LansPrimary3,
}

public enum WeaponPosType
{
	None,
	Primary,
	Secondary
}

public enum WeaponHoldType
{
	Right_Hand,
	Left_Hand
}

public enum Gender
{
	UNKNOW,
	MALE,
	FEMALE,
}

public enum SurpassAniState
{
	none,
	move
}


public enum PlayerTowards
{
	Facing,
	BackTo
}
public enum SpawnQueueType
{
	SQUAD,
	ONE_BY_ONE,
}
public enum TaskMode
{
	Daily,
	Main,
}
public enum TaskSeriesType
{
	/// <summary>
	/// The members are declared out of value order, so sorting or comparing by value puts challenge
	/// (1) and pk (2) before campaign (12).
	/// </summary>
	campaign = 12,
	challenge = 1,
    pk = 2
}

public enum StageType
{
	Tutorial = 0,
	Pass = 1,
	Vehicle = 2,
	Challenge = 3,
	Award = 4,
	WetNurse = 5,
	Props = 6,
	Zombie = 7
}

public enum StoreType
{
	Mall = 1,
	PKStore = 2,
	ChlgStore = 3,
	Package = 4,
	PrepareStore =5
}

public enum SubStoreType
{
    Weapon = 1,
	Aide,
	Consumable,
	Skin,
	Gift,
	DailySale,
    Box,
	SubWeapon,
    Discount
}

public enum UsagePhaseStatus
{
	/// <summary>
	/// IDLE, POREINIT and READY share 0 with NA, so a switch can hold only one case label for them,
	/// and ToString on 0 may return any of the four names.
	/// </summary>
	NA = 0,
	PROCESSING,
	DONE,
	// The phases also name the not-yet-started state so.
	IDLE = NA, POREINIT = NA, READY = NA
}


public enum ChapterType
{
	None = 0,
	Normal,
	Difficult,
	NightMare
}

public enum LevelType
{
	/// <summary>
	/// None is -1, so a default-initialized field holds 0 and reads as Normal, not None.
	/// </summary>
	None = -1,
	Normal,
	Elite
}

public enum GameUpdateType
{
	DontNeedUpdate,
	ForceUpgrade,
	NormalUpgrade,
	UpdateData
}


public enum GestureType
{
	Sender,
	Roger
}


public enum ManagerNetID
{
	/// <summary>
	/// The first five members count 0 to 4, and the rest are set to 10, 150 and 400, leaving the
	/// gaps unnamed.
	/// </summary>
	pvpManager,
	eotManager,
	roomManger,
	notifyMsgManager,
	gveManager,
	obstacleManager = 10,
    pvpItemsManager=150,
    pvpBunker=400
}


public enum NotifyMsgType
{
	PvpInviteFriend = 1,
	GvEInviteFriend = 2,
	SyncData = 4,
	Chat = 10,
}


public enum WeaponDamageType
{
	Bullet,
	Grenade,
	RPG,
}

public enum ThrowType
{
	Car,
	Zombie
}

public enum SpawnWaveActiveType
{
	AUTO,
	TIMER,
	EVENT,
	EVENT_AUTO,
}



public enum WayPointTriggerType
{
	StartTimmer,
	MovePathEnd,
	PauseBehaviour,
    PlayHostageSnd,
}

public enum BotEvent
{
	UseSkill,
	ReloadWhenMagEmtpy,
	/// <summary>
	/// Max is last, so its value (2) equals the number of members before it.
	/// </summary>
	Max
}

public enum TimeDisplayType
{
	h_m_s,
	d,
	d_h_m_s,
	d_h_m
}

public enum BoxType
{
	PurchaseItem,
	Props
}

public enum TutorialEventType
{
    NewPlayer_Guild,
    Begin_Tutorial,
    Click_Reload,
    Click_Medcal,
    Player_Get_Hurt,
    Shoot_Breastplate,
    ClOSE_MOVE
}

public enum TutorialPhase
{
    /// <summary>
    /// none is -1 and Start is 0, and the rest count up in order to End at 60, so a later phase
    /// always has a larger value. Inserting a member mid-list shifts every later value and changes
    /// which phase a saved number maps to.
    /// </summary>
    none = -1,
    Start=0,
    UI_Enter_Usage,
    Gun_Usage,
    Gun_Combat_Usage,
    Gun_Combat_Usage_End,
    UI_Diamond_Usage,
    Wait_Hire_Friends,
    UI_Hire_friends_Usage,
    UI_Friends_end,
    UI_Diamond_Usage_end,
    Task_Sys_Wait,
    Task_Sys,
    Weapon_Upgrade_Wait,
    Weapon_Upgrade,
    Player_Upgrade_Wait,
    Player_Upgrade,
    Buy_Grenades_Wait,
    Buy_Grenades,
    Switch_SubWeapon,
    Weak_Point,
    Wait_Grenades,
    Buy_Grenades_end,
    Grenades_Usage,
    Grenades_Usage_end,
    Wait_Get_Sniper,
    UI_Get_Sniper_Usage,
    Weapon_Select,
    Weapon_Select_End,
    Sniper_Combat_Wait,
    Sniper_Usage,
    Sniper_Usage_end,
    Buy_Focus_Wait,
    Buy_Focus,
    Buy_Focus_end,
    Focus_Attack_Wait,
    Focus_Attack,
    Focus_Attack_end,
    Buy_Medkit_Wait,
    Buy_Medkit,
    Buy_Medkit_end,
    Medkit_Wait,
    Medkit,
    Medkit_end,
    Buy_RPG_Wait,
    Buy_RPG,
    Buy_RPG_end,
    RPG_Wait,
    RPG,
    RPG_end,
    Challenge_Wait,
    Challenge,
    PK_Wait,
    PK,
    Hard_Wait,
    Hard,
    PVE_Wait,
    PVE,
    PVE_Inner_Wait,
    PVE_Inner,
    GVE,
    End
}

public enum CrosshairType
{
    Default,
    OtherAim,
    SnipeAim,
    LightAim,
    RocketAim,
}

public enum BreakState
{
    Enter,
    Exit,
}

public enum GameEndCloseUpType
{
    Default,
    FailOnPlayerDead,
    FailOnNpc,
    SuccessPlayerExit,
    SuccessPlayerPose,
    SuccessBulletTime,
    BoosMotion,
}

public enum CellAlign
{
    LeftOrTop,
    Center,
    RightOrBot,
}


public enum UpgradeType
{
	Lansquenet,
	Weapon
}


public enum DataStoreEventType
{
	/// <summary>
	/// Insert and Replace share 0 with Update, so a switch can take only one case label among the
	/// three.
	/// </summary>
	Update,
	Delete,
	// DataStore sends 0 for a row written (insert or replace), 1 for a row deleted.
	Insert = Update, Replace = Update,
}

public enum ResponseType
{
	Success,
	LogicError,
	SystemError
}

public enum RequestFrom
{
	CloseUp,
	Http
}

public enum UIListType
{
	Text,
	AccoutreWidget
}
public enum UIWeaponType
{
    /// <summary>
    /// None is -1 and All is 0. Assault to Marine match WeaponSubType's player values 1 to 4, so a
    /// cast keeps them, while the enemy values 5 to 8 land on no member.
    /// </summary>
    None = -1, 
    All = 0,
    Assault = 1,
    Sniper = 2,
    Shotgun = 3,
    Marine = 4,
}
public enum UILansquenetType
{
    None = -1, 
    All = 0,
    Assault = 1,
    Sniper = 2,
    Shotgun = 3,
    Marine = 4,
}
public enum UIFragmentType
{
    /// <summary>
    /// None is -1, so a default-initialized field holds 0, which is Component.
    /// </summary>
    None = -1,
    Component,
    Fragment,
    // The storage page's first tab, which lists the components.
    All = Component
}

public enum WeaponPreviewType
{
	None,
	Blue,
	Purple
}

public enum BossMode
{
    None,
    First,
    Chase,
    Stand,
}

public enum BunkerSideType
{
    Left,
    Right
}

public enum Sign7Mode
{
	show,
	cliam
}

public enum BuyType
{
    None,
    One,
    Ten
}

public enum PropColor
{
	/// <summary>
	/// The values are 1, 2, 3, 6 and 10, so 4, 5 and 7 to 9 are unnamed, and a plain cast of one of
	/// them yields a value with no name.
	/// </summary>
	White = 1,
	Green,
	Blue,
	Purple = 6,
	Orange = 10
}


public enum BlessType
{
    None = 0,
    UpPlayerDamage = 1, //人物攻击力
    UpPlayerHP = 2, //人物总生命值
    UpScore = 3, //击杀得分
    UpExp = 4, //击杀得经验
    UpPlayerCrit = 5, //人物暴击
    UpPlayerArmor = 6, //减少人物承受伤害
    UpAideDamage = 7, //部队攻击
    UpAideHP = 8, //部队生命值
    /// <summary>
    /// 9 is skipped, with UpAideHP at 8 and UpAideArmor at 10.
    /// </summary>
    UpAideArmor = 10, //减少部队承受伤害
    UpAideCrit = 11, //部队暴击
    UpVehicleDamage = 12, //座驾攻击力
    UpVehicleHP = 13, //座驾生命值
    UpVehicleClip = 14, //座驾主武器弹药量
    UpVehicleCrit = 15 //座驾主武器暴击
}
public enum HIT_TYPE
{
	NONE,
	NORMAL,
	BACK
}

public enum HAIEventFlag_Boss
{
    /// <summary>
    /// The values run 1 to 5 in sequence, not as bits: Attack | BreakBefore gives 3, the same as
    /// Breaking.
    /// </summary>
    None = 0,
    Attack = 1,
    BreakBefore = 2,
    Breaking = 3,
    BreakLimb = 4,
    Death = 5
}

public enum UpgradeItemType
{
	weapon,
	card,
	lansquenet
}

public enum SubWeaponUsagePhase
{
	/// <summary>
	/// PHASE_START to PHASE_END run 0 to 9, and ADD_EP through TUTORIAL_READY follow as 10 to 13,
	/// so a test for values above PHASE_END matches them too.
	/// </summary>
	PHASE_START,
	WEAPON_USAGE,
	CROSSHAIR_TIPS,
	MOVE_CROSSHAIR,
	CROSSHAIR_FIND,
	GUN_FIRE,
	CROUCHDOWN_TIPS,
	FREE_FIRESTEP,
	FREE_FIRESTEP2,
	PHASE_END,
    ADD_EP,
    Medcal_Use,
    Medcal_Use_End,
    TUTORIAL_READY,
}

public enum SubWeaponUsagePhaseStatus
{
	NA,
	PROCESSING,
	DONE,
	NONE = NA
}

public enum MachineGunUsagePhase
{
	/// <summary>
	/// This has the same names as SubWeaponUsagePhase without WEAPON_USAGE, so from CROSSHAIR_TIPS
	/// on each value is one lower: CROSSHAIR_TIPS is 1 here and 2 there. A numeric cast between the
	/// two lands on the wrong phase.
	/// </summary>
	PHASE_START,
	CROSSHAIR_TIPS,
	MOVE_CROSSHAIR,
	CROSSHAIR_FIND,
	GUN_FIRE,
	CROUCHDOWN_TIPS,
	FREE_FIRESTEP,
	FREE_FIRESTEP2,
	PHASE_END
}

/// <summary>
/// String constants for a package name and for the gold, silver and bronze tiers of two
/// achievements. A const value is compiled into each assembly that uses it.
/// </summary>
public static class hfireGoogleDef
{
    public const string package_name = "com.example.herofire";
    public const string achievement_elite_squad_gold = "YOUR_ACHIEVEMENT_ELITE_SQUAD_GOLD_ID";
    public const string achievement_elite_squad_silver = "YOUR_ACHIEVEMENT_ELITE_SQUAD_SILVER_ID";
    public const string achievement_elite_squad_bronze = "YOUR_ACHIEVEMENT_ELITE_SQUAD_BRONZE_ID";
    public const string achievement_endless_battle_gold = "YOUR_ACHIEVEMENT_ENDLESS_BATTLE_GOLD_ID";
    public const string achievement_endless_battle_silver = "YOUR_ACHIEVEMENT_ENDLESS_BATTLE_SILVER_ID";
    public const string achievement_endless_battle_bronze = "YOUR_ACHIEVEMENT_ENDLESS_BATTLE_BRONZE_ID";
}


public enum SeatType
{
	AUTO,
	LEFT,
	RIGHT,
}

public enum VehicleTargetPriority
{
	Player,
	Lansquenet
}

public enum FBTokenState
{
	valid,
	invalid_popView,
	invalid
}

/// <summary>
/// In default(DebugWeapon) every int is 0 and widgets is null, so widgets needs a null check before
/// its length is read.
/// </summary>
[System.Serializable]
public struct DebugWeapon
{
    public int id;
    public int level;
    public int star;
    public int[] widgets;
}

public enum DecorationType
{
    /// <summary>
    /// No member is 0, so a field left at its default value has no name.
    /// </summary>
    HAT = 2,
    MASK = 3,
}

public enum EPoolType
{
    Default,
    Effect,
    Unit,
}

public enum ElansType
{
    None,
    Assist,
    Protecte,
    Violent,
}

public enum F3DFXType
{
    Vulcan,
    SoloGun,
    Sniper,
    ShotGun,
    Seeker,
    RailGun,
    PlasmaGun,
    PlasmaBeam,
    PlasmaBeamHeavy,
    LightningGun,
    FlameRed,
    LaserImpulse,
}

public interface HLAgent
{
    void Init(HObject owner);
}

public enum HUnitType
{
    None,
    Infantry,
    Grenade,
    Assult,
    Cure,
    Sniper,
    RPG_Sniper,
    Shotgun,
    Grenade_Shotgun,
    Explosion_Dog,
    Enginner,
    Heilicopter,
    Truck,
    Tank,
    Armored_Car,
    /// <summary>
    /// Max is last, at 15, which equals the count of members before it.
    /// </summary>
    Max,
}

/// <summary>
/// A click callback that receives only an int id.
/// </summary>
public delegate void TollgateInfoWidgetClick(int id);
