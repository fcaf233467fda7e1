/*
 * Defines OfficeArchitype, an asset type created from the editor's asset menu that bundles
 * per-archetype settings: an icon, starting health, starting and common movement-state lists,
 * starting passive cards, description texts, and unlock and level fields. Named static properties
 * fetch individual archetypes from the ScriptableEnum registry by fixed key strings and cache them
 * in static fields on first read. AllOfficeArchitypes caches the full set the same way. The class
 * holds data only and has no instance methods.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu( fileName = "Office Architype", menuName = "Scriptable Enum/Office Architype" )]
public class OfficeArchitype : ScriptableEnum
{
	public Sprite icon;
	/// <summary>
	/// Starts at 10 for a newly created asset; each asset can override it in its own data.
	/// </summary>
	public int startingHealth = 10;
	public List<CharacterMovementState> startingMoves;
	public List<CharacterMovementState> commonMoves;
	/// <summary>
	/// Both texts default to empty strings rather than null, so readers get "" for an asset that
	/// never set them.
	/// </summary>
	public string description = "";
	public string lockedDescription = "";
	public List<PassiveCards> startingPassives;
	public bool unlocked;
	public bool isPromotionUnlock;
	public int promotionLevel;
	public int bossLevel;
	public bool avoidWorking;

	/// <summary>
	/// Shared static cache for the full set. It is filled from ScriptableEnum.GetValues on the
	/// first read of AllOfficeArchitypes and returned as the same array afterwards, so edits to its
	/// elements are seen by every caller.
	/// </summary>
	protected static OfficeArchitype[] __allOfficeArchitypes;
	public static OfficeArchitype[] AllOfficeArchitypes
	{
		get
		{
			if ( __allOfficeArchitypes == null )
			{
				__allOfficeArchitypes = ScriptableEnum.GetValues<OfficeArchitype>();
			}
			return __allOfficeArchitypes;
		}
	}

	/// <summary>
	/// Same lazy pattern as every accessor here: the field is filled from a fixed key on first read
	/// and looked up again only while it is still null.
	/// </summary>
	protected static OfficeArchitype __allMovesArchetype;
	public static OfficeArchitype AllMovesArchetype
	{
		get
		{
			if ( __allMovesArchetype == null )
			{
				__allMovesArchetype = ScriptableEnum.GetValue<OfficeArchitype>( "All Moves Archetype" );
			}
			return __allMovesArchetype;
		}
	}

	protected static OfficeArchitype __caffeineAddict;
	public static OfficeArchitype CaffeineAddict
	{
		get
		{
			if ( __caffeineAddict == null )
			{
				__caffeineAddict = ScriptableEnum.GetValue<OfficeArchitype>( "Caffeine Addict" );
			}
			return __caffeineAddict;
		}
	}

	protected static OfficeArchitype __conservative;
	public static OfficeArchitype Conservative
	{
		get
		{
			if ( __conservative == null )
			{
				__conservative = ScriptableEnum.GetValue<OfficeArchitype>( "Conservative" );
			}
			return __conservative;
		}
	}

	protected static OfficeArchitype __egoManiac;
	public static OfficeArchitype EgoManiac
	{
		get
		{
			if ( __egoManiac == null )
			{
				__egoManiac = ScriptableEnum.GetValue<OfficeArchitype>( "Ego Maniac" );
			}
			return __egoManiac;
		}
	}

	protected static OfficeArchitype __extrovert;
	public static OfficeArchitype Extrovert
	{
		get
		{
			if ( __extrovert == null )
			{
				__extrovert = ScriptableEnum.GetValue<OfficeArchitype>( "Extrovert" );
			}
			return __extrovert;
		}
	}

	protected static OfficeArchitype __firstDay;
	public static OfficeArchitype FirstDay
	{
		get
		{
			if ( __firstDay == null )
			{
				__firstDay = ScriptableEnum.GetValue<OfficeArchitype>( "First Day" );
			}
			return __firstDay;
		}
	}

	protected static OfficeArchitype __handyman;
	public static OfficeArchitype Handyman
	{
		get
		{
			if ( __handyman == null )
			{
				__handyman = ScriptableEnum.GetValue<OfficeArchitype>( "Handyman" );
			}
			return __handyman;
		}
	}

	protected static OfficeArchitype __jogger;
	public static OfficeArchitype Jogger
	{
		get
		{
			if ( __jogger == null )
			{
				__jogger = ScriptableEnum.GetValue<OfficeArchitype>( "Jogger" );
			}
			return __jogger;
		}
	}

	protected static OfficeArchitype __proteinJunky;
	public static OfficeArchitype ProteinJunky
	{
		get
		{
			if ( __proteinJunky == null )
			{
				__proteinJunky = ScriptableEnum.GetValue<OfficeArchitype>( "Protein Junky" );
			}
			return __proteinJunky;
		}
	}

	protected static OfficeArchitype __slob;
	public static OfficeArchitype Slob
	{
		get
		{
			if ( __slob == null )
			{
				__slob = ScriptableEnum.GetValue<OfficeArchitype>( "Slob" );
			}
			return __slob;
		}
	}

	protected static OfficeArchitype __taskDodger;
	public static OfficeArchitype TaskDodger
	{
		get
		{
			if ( __taskDodger == null )
			{
				__taskDodger = ScriptableEnum.GetValue<OfficeArchitype>( "Task Dodger" );
			}
			return __taskDodger;
		}
	}

	protected static OfficeArchitype __testingArchetype;
	public static OfficeArchitype TestingArchetype
	{
		get
		{
			if ( __testingArchetype == null )
			{
				__testingArchetype = ScriptableEnum.GetValue<OfficeArchitype>( "Testing Archetype" );
			}
			return __testingArchetype;
		}
	}

	protected static OfficeArchitype __testingArchetypeJarred;
	public static OfficeArchitype TestingArchetypeJarred
	{
		get
		{
			if ( __testingArchetypeJarred == null )
			{
				__testingArchetypeJarred = ScriptableEnum.GetValue<OfficeArchitype>( "Testing Archetype Jarred" );
			}
			return __testingArchetypeJarred;
		}
	}

	/// <summary>
	/// The key "The Temp" keeps its leading word, so the property is TheTemp rather than Temp.
	/// </summary>
	protected static OfficeArchitype __theTemp;
	public static OfficeArchitype TheTemp
	{
		get
		{
			if ( __theTemp == null )
			{
				__theTemp = ScriptableEnum.GetValue<OfficeArchitype>( "The Temp" );
			}
			return __theTemp;
		}
	}

	/// <summary>
	/// This is the last cached accessor; a new archetype needs its own static field, property and
	/// key string in this form.
	/// </summary>
	protected static OfficeArchitype __weeb;
	public static OfficeArchitype Weeb
	{
		get
		{
			if ( __weeb == null )
			{
				__weeb = ScriptableEnum.GetValue<OfficeArchitype>( "Weeb" );
			}
			return __weeb;
		}
	}

}
