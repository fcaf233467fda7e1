/*
 * Defines DamageData, an asset type created from the editor's asset menu that holds per-source
 * settings: base damage, a knockback vector, flags and sound banks. Named static properties fetch
 * single assets from the ScriptableEnum registry by a fixed key string and cache each one in a
 * matching static field the first time it is read. AllDamageDatas caches the whole set the same
 * way. GetDamage turns baseDamage into a final amount using the current ComboCounter level and
 * multiplier plus any passive upgrades held by PassiveManager. The two GetExtraForce overloads
 * scale extraForce by combo level in two different ways.
 */
using UnityEngine;

/// <summary>
/// Physical and status damage source
/// </summary>
[CreateAssetMenu(fileName = "Damage Data", menuName = "Scriptable Enum/Damage Data")]
public class DamageData : ScriptableEnum
{
	/// <summary>
	/// Of the settings declared from here down to extraForce, the methods in this class read only
	/// sourceType, isHeroDamage, baseDamage, alwaysDamageFacingDirection and extraForce; the rest
	/// are only stored here.
	/// </summary>
	public bool causeStutter;
	/// <summary>
	/// Only Leg and Arm matter to GetDamage: Leg adds each passive's increaseKickDamage, Arm adds
	/// increasePunchDamage, and any other value gets no passive bonus.
	/// </summary>
	public DamageSourceType sourceType;
	public float explosionForce;
	public bool stun;
	public EffectSoundBank swishSound;
	public EffectSoundBank dealDamageToBodySound;
	public bool reduceFriction;
	public bool canBeOverridenByCounterDamage;
	public bool canDamageBothDirections;
	/// <summary>
	/// Chooses which int argument of GetExtraForce(int, int) signs the horizontal knockback:
	/// facingDirection when true, direction when false.
	/// </summary>
	public bool alwaysDamageFacingDirection;
	public bool alwaysDamageOnContact;
	/// <summary>
	/// Defaults to true. When set, GetDamage adds the floored combo level and passive bonuses and
	/// applies the combo multiplier, and both GetExtraForce overloads scale the knockback by combo
	/// level. When cleared, GetDamage returns baseDamage unchanged.
	/// </summary>
	public bool isHeroDamage = true;
	public bool special;
	public bool endDamagerWhenTravellingWrongDirection;
	public DamageType damageType = DamageType.Melee;
	/// <summary>
	/// A value of exactly 0 makes GetDamage return 0 before any combo or passive bonus is
	/// considered, so a zero-damage source stays at zero.
	/// </summary>
	public float baseDamage = 1f;
	public float range = 0.25f;
	public float velocitySpeedM = 1f;
	/// <summary>
	/// Pushback force
	/// </summary>
	public Vector3 extraForce = Vector3.right;

	/// <summary>
	/// Shared cache for AllDamageDatas; it is static, so one array serves every DamageData, and
	/// nothing in this class clears it once filled.
	/// </summary>
	protected static DamageData[] __allDamageDatas;
	public static DamageData[] AllDamageDatas
	{
		get
		{
			// The registry is queried on the first read only; later reads return the same array
			// object, so changing its elements changes what every caller sees.
			if ( __allDamageDatas == null )
			{
				__allDamageDatas = GetValues<DamageData>();
			}
			return __allDamageDatas;
		}
	}

	/// <summary>
	/// Each named accessor below follows one pattern: a protected static backing field filled by
	/// GetValue with a fixed key string the first time the property is read. If the lookup gives
	/// null, the field stays null and the lookup runs again on the next read. The string is the
	/// only link to the asset, so it must be kept in step with however GetValue identifies values.
	/// </summary>
	protected static DamageData __axeDamage;
	public static DamageData AxeDamage
	{
		get
		{
			if ( __axeDamage == null )
			{
				__axeDamage = GetValue<DamageData>( "Axe Damage" );
			}
			return __axeDamage;
		}
	}

	protected static DamageData __bananaDamage;
	public static DamageData BananaDamage
	{
		get
		{
			if ( __bananaDamage == null )
			{
				__bananaDamage = GetValue<DamageData>( "Banana Damage" );
			}
			return __bananaDamage;
		}
	}

	protected static DamageData __bicycleKickDamage;
	public static DamageData BicycleKickDamage
	{
		get
		{
			if ( __bicycleKickDamage == null )
			{
				__bicycleKickDamage = GetValue<DamageData>( "Bicycle Kick Damage" );
			}
			return __bicycleKickDamage;
		}
	}

	protected static DamageData __boxDeliverDamage;
	public static DamageData BoxDeliverDamage
	{
		get
		{
			if ( __boxDeliverDamage == null )
			{
				__boxDeliverDamage = GetValue<DamageData>( "Box Deliver Damage" );
			}
			return __boxDeliverDamage;
		}
	}

	protected static DamageData __bulletCoffeeCupDamage;
	public static DamageData BulletCoffeeCupDamage
	{
		get
		{
			if ( __bulletCoffeeCupDamage == null )
			{
				__bulletCoffeeCupDamage = GetValue<DamageData>( "Bullet Coffee Cup Damage" );
			}
			return __bulletCoffeeCupDamage;
		}
	}

	protected static DamageData __bulletGlueDamage;
	public static DamageData BulletGlueDamage
	{
		get
		{
			if ( __bulletGlueDamage == null )
			{
				__bulletGlueDamage = GetValue<DamageData>( "Bullet Glue Damage" );
			}
			return __bulletGlueDamage;
		}
	}

	protected static DamageData __bulletKnifeDamage;
	public static DamageData BulletKnifeDamage
	{
		get
		{
			if ( __bulletKnifeDamage == null )
			{
				__bulletKnifeDamage = GetValue<DamageData>( "Bullet Knife Damage" );
			}
			return __bulletKnifeDamage;
		}
	}

	protected static DamageData __bulletMachinegunDamage;
	public static DamageData BulletMachinegunDamage
	{
		get
		{
			if ( __bulletMachinegunDamage == null )
			{
				__bulletMachinegunDamage = GetValue<DamageData>( "Bullet Machinegun Damage" );
			}
			return __bulletMachinegunDamage;
		}
	}

	/// <summary>
	/// The key spells MiniGun with a capital G, unlike the Machinegun key above; the string, not
	/// the property name, is what GetValue receives.
	/// </summary>
	protected static DamageData __bulletMiniGunDamage;
	public static DamageData BulletMiniGunDamage
	{
		get
		{
			if ( __bulletMiniGunDamage == null )
			{
				__bulletMiniGunDamage = GetValue<DamageData>( "Bullet MiniGun Damage" );
			}
			return __bulletMiniGunDamage;
		}
	}

	protected static DamageData __bulletNinjaStarDamage;
	public static DamageData BulletNinjaStarDamage
	{
		get
		{
			if ( __bulletNinjaStarDamage == null )
			{
				__bulletNinjaStarDamage = GetValue<DamageData>( "Bullet Ninja Star Damage" );
			}
			return __bulletNinjaStarDamage;
		}
	}

	protected static DamageData __bulletPistolDamage;
	public static DamageData BulletPistolDamage
	{
		get
		{
			if ( __bulletPistolDamage == null )
			{
				__bulletPistolDamage = GetValue<DamageData>( "Bullet Pistol Damage" );
			}
			return __bulletPistolDamage;
		}
	}

	protected static DamageData __bulletStapleDamage;
	public static DamageData BulletStapleDamage
	{
		get
		{
			if ( __bulletStapleDamage == null )
			{
				__bulletStapleDamage = GetValue<DamageData>( "Bullet Staple Damage" );
			}
			return __bulletStapleDamage;
		}
	}

	protected static DamageData __bulletTaserDamage;
	public static DamageData BulletTaserDamage
	{
		get
		{
			if ( __bulletTaserDamage == null )
			{
				__bulletTaserDamage = GetValue<DamageData>( "Bullet Taser Damage" );
			}
			return __bulletTaserDamage;
		}
	}

	protected static DamageData __chainsawChargeDamage;
	public static DamageData ChainsawChargeDamage
	{
		get
		{
			if ( __chainsawChargeDamage == null )
			{
				__chainsawChargeDamage = GetValue<DamageData>( "Chainsaw Charge Damage" );
			}
			return __chainsawChargeDamage;
		}
	}

	protected static DamageData __chokingOnBodyOdour;
	public static DamageData ChokingOnBodyOdour
	{
		get
		{
			if ( __chokingOnBodyOdour == null )
			{
				__chokingOnBodyOdour = GetValue<DamageData>( "Choking On Body Odour" );
			}
			return __chokingOnBodyOdour;
		}
	}

	protected static DamageData __chokingOnFartDamage;
	public static DamageData ChokingOnFartDamage
	{
		get
		{
			if ( __chokingOnFartDamage == null )
			{
				__chokingOnFartDamage = GetValue<DamageData>( "Choking On Fart Damage" );
			}
			return __chokingOnFartDamage;
		}
	}

	protected static DamageData __chopDamage;
	public static DamageData ChopDamage
	{
		get
		{
			if ( __chopDamage == null )
			{
				__chopDamage = GetValue<DamageData>( "Chop Damage" );
			}
			return __chopDamage;
		}
	}

	protected static DamageData __cocaineSnortDamage;
	public static DamageData CocaineSnortDamage
	{
		get
		{
			if ( __cocaineSnortDamage == null )
			{
				__cocaineSnortDamage = GetValue<DamageData>( "Cocaine Snort Damage" );
			}
			return __cocaineSnortDamage;
		}
	}

	protected static DamageData __coffeeSipDamage;
	public static DamageData CoffeeSipDamage
	{
		get
		{
			if ( __coffeeSipDamage == null )
			{
				__coffeeSipDamage = GetValue<DamageData>( "Coffee Sip Damage" );
			}
			return __coffeeSipDamage;
		}
	}

	protected static DamageData __confusedDamage;
	public static DamageData ConfusedDamage
	{
		get
		{
			if ( __confusedDamage == null )
			{
				__confusedDamage = GetValue<DamageData>( "Confused Damage" );
			}
			return __confusedDamage;
		}
	}

	/// <summary>
	/// GroundPunch stays one word in the key, so the key is not simply the property name split at
	/// each capital.
	/// </summary>
	protected static DamageData __enemyBossGroundPunch;
	public static DamageData EnemyBossGroundPunch
	{
		get
		{
			if ( __enemyBossGroundPunch == null )
			{
				__enemyBossGroundPunch = GetValue<DamageData>( "Enemy Boss GroundPunch" );
			}
			return __enemyBossGroundPunch;
		}
	}

	protected static DamageData __enemyBossPunch;
	public static DamageData EnemyBossPunch
	{
		get
		{
			if ( __enemyBossPunch == null )
			{
				__enemyBossPunch = GetValue<DamageData>( "Enemy Boss Punch" );
			}
			return __enemyBossPunch;
		}
	}

	/// <summary>
	/// A separate asset from BulletNinjaStarDamage, with its own isHeroDamage flag and values, so
	/// the two are tuned and scaled independently.
	/// </summary>
	protected static DamageData __enemyBulletNinjaStarDamage;
	public static DamageData EnemyBulletNinjaStarDamage
	{
		get
		{
			if ( __enemyBulletNinjaStarDamage == null )
			{
				__enemyBulletNinjaStarDamage = GetValue<DamageData>( "Enemy Bullet Ninja Star Damage" );
			}
			return __enemyBulletNinjaStarDamage;
		}
	}

	protected static DamageData __enemyBulletPistolBossSuicideDamage;
	public static DamageData EnemyBulletPistolBossSuicideDamage
	{
		get
		{
			if ( __enemyBulletPistolBossSuicideDamage == null )
			{
				__enemyBulletPistolBossSuicideDamage = GetValue<DamageData>( "Enemy Bullet Pistol Boss Suicide Damage" );
			}
			return __enemyBulletPistolBossSuicideDamage;
		}
	}

	protected static DamageData __enemyBulletPistolDamage;
	public static DamageData EnemyBulletPistolDamage
	{
		get
		{
			if ( __enemyBulletPistolDamage == null )
			{
				__enemyBulletPistolDamage = GetValue<DamageData>( "Enemy Bullet Pistol Damage" );
			}
			return __enemyBulletPistolDamage;
		}
	}

	protected static DamageData __enemyBulletStapleDamage;
	public static DamageData EnemyBulletStapleDamage
	{
		get
		{
			if ( __enemyBulletStapleDamage == null )
			{
				__enemyBulletStapleDamage = GetValue<DamageData>( "Enemy Bullet Staple Damage" );
			}
			return __enemyBulletStapleDamage;
		}
	}

	protected static DamageData __enemyBulletTaserDamage;
	public static DamageData EnemyBulletTaserDamage
	{
		get
		{
			if ( __enemyBulletTaserDamage == null )
			{
				__enemyBulletTaserDamage = GetValue<DamageData>( "Enemy Bullet Taser Damage" );
			}
			return __enemyBulletTaserDamage;
		}
	}

	/// <summary>
	/// EnemyDamage and EnemyDamageBigGuy resolve different keys and therefore different assets,
	/// even though one key is a prefix of the other.
	/// </summary>
	protected static DamageData __enemyDamage;
	public static DamageData EnemyDamage
	{
		get
		{
			if ( __enemyDamage == null )
			{
				__enemyDamage = GetValue<DamageData>( "Enemy Damage" );
			}
			return __enemyDamage;
		}
	}

	protected static DamageData __enemyDamageBigGuy;
	public static DamageData EnemyDamageBigGuy
	{
		get
		{
			if ( __enemyDamageBigGuy == null )
			{
				__enemyDamageBigGuy = GetValue<DamageData>( "Enemy Damage Big Guy" );
			}
			return __enemyDamageBigGuy;
		}
	}

	protected static DamageData __enemyHeadButtDamage;
	public static DamageData EnemyHeadButtDamage
	{
		get
		{
			if ( __enemyHeadButtDamage == null )
			{
				__enemyHeadButtDamage = GetValue<DamageData>( "Enemy HeadButt Damage" );
			}
			return __enemyHeadButtDamage;
		}
	}

	protected static DamageData __enemyKickDamage;
	public static DamageData EnemyKickDamage
	{
		get
		{
			if ( __enemyKickDamage == null )
			{
				__enemyKickDamage = GetValue<DamageData>( "Enemy Kick Damage" );
			}
			return __enemyKickDamage;
		}
	}

	protected static DamageData __enemyPunchDamageBigGuy;
	public static DamageData EnemyPunchDamageBigGuy
	{
		get
		{
			if ( __enemyPunchDamageBigGuy == null )
			{
				__enemyPunchDamageBigGuy = GetValue<DamageData>( "Enemy Punch Damage Big Guy" );
			}
			return __enemyPunchDamageBigGuy;
		}
	}

	protected static DamageData __enemyShoulderChargeDamage;
	public static DamageData EnemyShoulderChargeDamage
	{
		get
		{
			if ( __enemyShoulderChargeDamage == null )
			{
				__enemyShoulderChargeDamage = GetValue<DamageData>( "Enemy Shoulder Charge Damage" );
			}
			return __enemyShoulderChargeDamage;
		}
	}

	protected static DamageData __grenadeDamage;
	public static DamageData GrenadeDamage
	{
		get
		{
			if ( __grenadeDamage == null )
			{
				__grenadeDamage = GetValue<DamageData>( "Grenade Damage" );
			}
			return __grenadeDamage;
		}
	}

	protected static DamageData __groinKickDamage;
	public static DamageData GroinKickDamage
	{
		get
		{
			if ( __groinKickDamage == null )
			{
				__groinKickDamage = GetValue<DamageData>( "Groin Kick Damage" );
			}
			return __groinKickDamage;
		}
	}

	protected static DamageData __hadokenDamage;
	public static DamageData HadokenDamage
	{
		get
		{
			if ( __hadokenDamage == null )
			{
				__hadokenDamage = GetValue<DamageData>( "Hadoken Damage" );
			}
			return __hadokenDamage;
		}
	}

	protected static DamageData __hammerDamage;
	public static DamageData HammerDamage
	{
		get
		{
			if ( __hammerDamage == null )
			{
				__hammerDamage = GetValue<DamageData>( "Hammer Damage" );
			}
			return __hammerDamage;
		}
	}

	protected static DamageData __headButtDamage;
	public static DamageData HeadButtDamage
	{
		get
		{
			if ( __headButtDamage == null )
			{
				__headButtDamage = GetValue<DamageData>( "HeadButt Damage" );
			}
			return __headButtDamage;
		}
	}

	/// <summary>
	/// The key is "HeadTorpedo Damage" with no space inside HeadTorpedo, matching the spelling of
	/// the HeadButt and KickKnee keys.
	/// </summary>
	protected static DamageData __headTorpedoDamage;
	public static DamageData HeadTorpedoDamage
	{
		get
		{
			if ( __headTorpedoDamage == null )
			{
				__headTorpedoDamage = GetValue<DamageData>( "HeadTorpedo Damage" );
			}
			return __headTorpedoDamage;
		}
	}

	protected static DamageData __kickDamage;
	public static DamageData KickDamage
	{
		get
		{
			if ( __kickDamage == null )
			{
				__kickDamage = GetValue<DamageData>( "Kick Damage" );
			}
			return __kickDamage;
		}
	}

	protected static DamageData __kickKneeDamage;
	public static DamageData KickKneeDamage
	{
		get
		{
			if ( __kickKneeDamage == null )
			{
				__kickKneeDamage = GetValue<DamageData>( "KickKnee Damage" );
			}
			return __kickKneeDamage;
		}
	}

	/// <summary>
	/// The key keeps "100Palms" as one token after "Punch".
	/// </summary>
	protected static DamageData __punch100PalmsDamage;
	public static DamageData Punch100PalmsDamage
	{
		get
		{
			if ( __punch100PalmsDamage == null )
			{
				__punch100PalmsDamage = GetValue<DamageData>( "Punch 100Palms Damage" );
			}
			return __punch100PalmsDamage;
		}
	}

	protected static DamageData __punchBothSidesDamage;
	public static DamageData PunchBothSidesDamage
	{
		get
		{
			if ( __punchBothSidesDamage == null )
			{
				__punchBothSidesDamage = GetValue<DamageData>( "Punch Both Sides Damage" );
			}
			return __punchBothSidesDamage;
		}
	}

	protected static DamageData __punchDamage;
	public static DamageData PunchDamage
	{
		get
		{
			if ( __punchDamage == null )
			{
				__punchDamage = GetValue<DamageData>( "Punch Damage" );
			}
			return __punchDamage;
		}
	}

	protected static DamageData __punchGroundSlam;
	public static DamageData PunchGroundSlam
	{
		get
		{
			if ( __punchGroundSlam == null )
			{
				__punchGroundSlam = GetValue<DamageData>( "Punch GroundSlam" );
			}
			return __punchGroundSlam;
		}
	}

	protected static DamageData __punchShoryukenDamage;
	public static DamageData PunchShoryukenDamage
	{
		get
		{
			if ( __punchShoryukenDamage == null )
			{
				__punchShoryukenDamage = GetValue<DamageData>( "Punch Shoryuken Damage" );
			}
			return __punchShoryukenDamage;
		}
	}

	protected static DamageData __punchSpinDamage;
	public static DamageData PunchSpinDamage
	{
		get
		{
			if ( __punchSpinDamage == null )
			{
				__punchSpinDamage = GetValue<DamageData>( "Punch Spin Damage" );
			}
			return __punchSpinDamage;
		}
	}

	protected static DamageData __punchStrikeDamage;
	public static DamageData PunchStrikeDamage
	{
		get
		{
			if ( __punchStrikeDamage == null )
			{
				__punchStrikeDamage = GetValue<DamageData>( "Punch Strike Damage" );
			}
			return __punchStrikeDamage;
		}
	}

	protected static DamageData __punchUppercutDamage;
	public static DamageData PunchUppercutDamage
	{
		get
		{
			if ( __punchUppercutDamage == null )
			{
				__punchUppercutDamage = GetValue<DamageData>( "Punch Uppercut Damage" );
			}
			return __punchUppercutDamage;
		}
	}

	protected static DamageData __redbullSipDamage;
	public static DamageData RedbullSipDamage
	{
		get
		{
			if ( __redbullSipDamage == null )
			{
				__redbullSipDamage = GetValue<DamageData>( "Redbull Sip Damage" );
			}
			return __redbullSipDamage;
		}
	}

	/// <summary>
	/// Each reload level resolves its own asset, so changing one level's damage or force leaves the
	/// other two as they are.
	/// </summary>
	protected static DamageData __reloadLevel1Damage;
	public static DamageData ReloadLevel1Damage
	{
		get
		{
			if ( __reloadLevel1Damage == null )
			{
				__reloadLevel1Damage = GetValue<DamageData>( "Reload Level 1 Damage" );
			}
			return __reloadLevel1Damage;
		}
	}

	protected static DamageData __reloadLevel2Damage;
	public static DamageData ReloadLevel2Damage
	{
		get
		{
			if ( __reloadLevel2Damage == null )
			{
				__reloadLevel2Damage = GetValue<DamageData>( "Reload Level 2 Damage" );
			}
			return __reloadLevel2Damage;
		}
	}

	protected static DamageData __reloadLevel3Damage;
	public static DamageData ReloadLevel3Damage
	{
		get
		{
			if ( __reloadLevel3Damage == null )
			{
				__reloadLevel3Damage = GetValue<DamageData>( "Reload Level 3 Damage" );
			}
			return __reloadLevel3Damage;
		}
	}

	protected static DamageData __shoulderChargeDamage;
	public static DamageData ShoulderChargeDamage
	{
		get
		{
			if ( __shoulderChargeDamage == null )
			{
				__shoulderChargeDamage = GetValue<DamageData>( "Shoulder Charge Damage" );
			}
			return __shoulderChargeDamage;
		}
	}

	protected static DamageData __slapDamage;
	public static DamageData SlapDamage
	{
		get
		{
			if ( __slapDamage == null )
			{
				__slapDamage = GetValue<DamageData>( "Slap Damage" );
			}
			return __slapDamage;
		}
	}

	protected static DamageData __slapDamageHard;
	public static DamageData SlapDamageHard
	{
		get
		{
			if ( __slapDamageHard == null )
			{
				__slapDamageHard = GetValue<DamageData>( "Slap Damage Hard" );
			}
			return __slapDamageHard;
		}
	}

	/// <summary>
	/// Parade and Parade Enemy are separate keys, so these two slap variants are separate assets
	/// with independent flags.
	/// </summary>
	protected static DamageData __slapDamageParade;
	public static DamageData SlapDamageParade
	{
		get
		{
			if ( __slapDamageParade == null )
			{
				__slapDamageParade = GetValue<DamageData>( "Slap Damage Parade" );
			}
			return __slapDamageParade;
		}
	}

	protected static DamageData __slapDamageParadeEnemy;
	public static DamageData SlapDamageParadeEnemy
	{
		get
		{
			if ( __slapDamageParadeEnemy == null )
			{
				__slapDamageParadeEnemy = GetValue<DamageData>( "Slap Damage Parade Enemy" );
			}
			return __slapDamageParadeEnemy;
		}
	}

	protected static DamageData __spinKickDamage;
	public static DamageData SpinKickDamage
	{
		get
		{
			if ( __spinKickDamage == null )
			{
				__spinKickDamage = GetValue<DamageData>( "Spin Kick Damage" );
			}
			return __spinKickDamage;
		}
	}

	protected static DamageData __stampedeKickDamage;
	public static DamageData StampedeKickDamage
	{
		get
		{
			if ( __stampedeKickDamage == null )
			{
				__stampedeKickDamage = GetValue<DamageData>( "Stampede Kick Damage" );
			}
			return __stampedeKickDamage;
		}
	}

	protected static DamageData __streetSweeperDamage;
	public static DamageData StreetSweeperDamage
	{
		get
		{
			if ( __streetSweeperDamage == null )
			{
				__streetSweeperDamage = GetValue<DamageData>( "Street Sweeper Damage" );
			}
			return __streetSweeperDamage;
		}
	}

	/// <summary>
	/// This is the last cached accessor; adding a new damage asset means adding another field,
	/// property and key string in the same form.
	/// </summary>
	protected static DamageData __thunderClapDamage;
	public static DamageData ThunderClapDamage
	{
		get
		{
			if ( __thunderClapDamage == null )
			{
				__thunderClapDamage = GetValue<DamageData>( "Thunder Clap Damage" );
			}
			return __thunderClapDamage;
		}
	}


	/// <summary>
	/// Computes final damage as (baseDamage + floor(ComboLevel) + passive bonus) × combo multiplier
	/// for hero damage, and as baseDamage alone otherwise. For example, take baseDamage 1,
	/// sourceType Arm, ComboLevel 2.7, two active upgrades each with increasePunchDamage 0.5, and
	/// GetDamageMultiplier() 1.5: the result is (1 + 2 + 1) × 1.5 = 6.
	/// </summary>
	public float GetDamage()
	{
		// The comparison is exact; a tiny nonzero baseDamage such as 0.001 still goes through the
		// full formula.
		if ( baseDamage == 0f )
		{
			return 0f;
		}
		// Without a ComboCounter the passive bonus is skipped too, because this return comes
		// before PassiveManager is read.
		if ( !ComboCounter.HasInstance )
		{
			return baseDamage;
		}

		float increaseDamage = 0f;
		// Passives count only for hero damage and only when a PassiveManager exists; non-hero
		// damage keeps increaseDamage at 0.
		if ( isHeroDamage && PassiveManager.HasInstance )
		{
			for ( int i = 0; i < PassiveManager.Instance.activePassiveUpgrades.Count; i++ )
			{
				// sourceType is the same on every pass, so each upgrade contributes only its kick
				// field or only its punch field, never both.
				if ( sourceType == DamageSourceType.Leg )
				{
					increaseDamage += PassiveManager.Instance.activePassiveUpgrades[i].increaseKickDamage;
				}
				else if ( sourceType == DamageSourceType.Arm )
				{
					increaseDamage += PassiveManager.Instance.activePassiveUpgrades[i].increasePunchDamage;
				}
			}
		}
		
		// Floor drops the fractional part of ComboLevel, so 2.9 adds 2. For non-hero damage both
		// combo terms fall away and the result equals baseDamage, since increaseDamage is also 0.
		return ( baseDamage + ( isHeroDamage ? Mathf.Floor( ComboCounter.Instance.ComboLevel ) : 0f ) + increaseDamage ) * ( isHeroDamage ? ComboCounter.Instance.GetDamageMultiplier() : 1 );
	}

	/// <summary>
	/// Returns 1 plus the floored combo level, so ComboLevel 3.9 gives 4, regardless of any asset's
	/// baseDamage or passives. It reads ComboCounter.Instance without the HasInstance check that
	/// GetDamage makes.
	/// </summary>
	public static int GetHeroDamage()
	{
		return 1 + Mathf.FloorToInt( ComboCounter.Instance.ComboLevel );
	}

	/// <summary>
	/// Grows the knockback by 25% per whole combo level for hero damage: extraForce (1, 0.5, 0) at
	/// ComboLevel 2.4 is scaled by 1 + 2 × 0.25 = 1.5, giving (1.5, 0.75, 0). The conditional
	/// operator reads ComboCounter.Instance only when isHeroDamage is true, but in that case it
	/// does not check HasInstance.
	/// </summary>
	public Vector3 GetExtraForce()
	{
		return extraForce + extraForce * ( isHeroDamage ? Mathf.Floor( ComboCounter.Instance.ComboLevel ) * 0.25f : 0f );
	}

	/// <summary>
	/// Returns knockback whose x sign comes from a direction argument and whose z is forced to 0,
	/// so extraForce.z is ignored. Unlike the parameterless overload, the hero multiplier here
	/// starts at 2: at ComboLevel 2 it is 1 + (1 + 2 × 0.25) = 2.5. Non-hero damage, or a missing
	/// ComboCounter, gives a multiplier of 1.
	/// </summary>
	public Vector3 GetExtraForce( int facingDirection, int direction )
	{
		float multiplier = 1f + ( isHeroDamage && ComboCounter.HasInstance ? 1f + Mathf.Floor( ComboCounter.Instance.ComboLevel ) * 0.25f : 0f );
		// Example: extraForce (2, 1, 5), alwaysDamageFacingDirection false, direction -1 and
		// multiplier 1 give (-2, 1, 0). With the flag true, facingDirection is used instead and
		// direction is ignored.
		return new Vector3( extraForce.x * ( alwaysDamageFacingDirection ? facingDirection : direction ) * multiplier, extraForce.y * multiplier, 0f );
	}
}
