/*
 * Builds Unity Analytics custom events from a name and a key/value dictionary, and sends them
 * through UnityEngine.Analytics.Analytics.CustomEvent. The nested classes hold the event names,
 * data keys and data values as string constants. The plain SendEvent overloads fill in defaults
 * and can add saved player data. SendGameplayEvent first adds the current level's session figures
 * from World and SaveSystem, and optionally the live player's class and power, before it hands off
 * to SendEvent. The overloads that add data write into the dictionary they are given, so a
 * caller's dictionary comes back holding the extra keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class BKAnalytics
{
	// string constants..... Unity doesn't have string enums, so here we are...
	public sealed class EventName
	{
		public const string LEVEL_START  		= "levelStart";
		public const string PLAYER_WON			= "playerWon";
		public const string PLAYER_DIED			= "playerDied";
		public const string PLAYER_RESTARTED	= "playerRestarted";

		public const string CHANGED_ROOMS		= "roomTransition";
		public const string ENTERED_SHOP  		= "enteredShop";

		public const string BOUGHT_CLASS		= "boughtClass";
		public const string BOUGHT_UPGRADE		= "boughtUpgrade";
		public const string SET_CLASS			= "setClass";

		public const string VIEWED_AD			= "viewedAd";
	}

	public sealed class DataName
	{
		public const string CLASS							= "class";
		public const string COIN_COUNT_CURRENT 				= "currentCoinCount";
		public const string COIN_COUNT_ALL_TIME 			= "allTimeCoinCount";
		public const string DEATH_COUNT_ALL_TIME			= "allTimeDeathCount";
		public const string POWER							= "power";

		public const string KILL_COUNT						= "thisLifeKillCount";
		public const string SCORE							= "score";

		public const string TIME_IN_LEVEL					= "sessionTime";
		public const string DEATH_COUNT_SESSION				= "sessionDeathCount";
		/// <summary>
		/// The key reads as a level index, but SendGameplayEvent stores the level prefab's name
		/// under it, not the number.
		/// </summary>
		public const string LEVEL_INDEX						= "level";
		public const string BOOST_COUNT						= "sessionBoostCount";
		public const string SWIPE_COUNT						= "sessionSwipeCount";

		public const string KILLER_NAME						= "killerName";
		public const string KILLER_POWER_DIFFERENCE			= "killerPowerDifference";

		public const string ROOM_POSITION					= "roomPosition";

		public const string PRICE							= "price";
		public const string NEW_COUNT						= "newCount";

		public const string SHOP_INDEX						= "shop";
		public const string ITEM_NAME						= "itemName";

		public const string AD_ORIGIN 						= "adOrigin";
	}

	public sealed class DataValue
	{
		public const string SHOP							= "shop";
		public const string DEATH_SCREEN					= "death";
	}

	public static void SendEvent(string eventName)
	{
		// A fresh dictionary is needed because the later overloads may write keys into it.
		SendEvent(eventName, new Dictionary<string, object>());
	}

	public static void SendEvent(string eventName,Dictionary<string,object> eventData)
	{
		SendEvent(eventName,eventData,false);
	}

	/// <summary>
	/// With includePlayerData set, the saved class and coin counts are added, and they overwrite
	/// any keys of the same name already present.
	/// </summary>
	public static void SendEvent(string eventName,Dictionary<string,object> eventData,bool includePlayerData)
	{
		if (includePlayerData)
		{
			InsertPlayerData(eventData);
		}

		UnityEngine.Analytics.Analytics.CustomEvent(eventName,eventData);
	}

	public static void SendGameplayEvent(string eventName)
	{
		SendGameplayEvent(eventName,new Dictionary<string,object>());
	}

	public static void SendGameplayEvent(string eventName,bool includePlayerData)
	{
		SendGameplayEvent(eventName,new Dictionary<string,object>(),includePlayerData);
	}
	
	public static void SendGameplayEvent(string eventName,Dictionary<string,object> eventData)
	{
		SendGameplayEvent(eventName,eventData,false);
	}

	public static void SendGameplayEvent(string eventName,Dictionary<string,object> eventData,bool includePlayerData)
	{
		// Without a World or a current level there are no session figures, so the event is dropped
		// and nothing is sent.
		if ( World.GetInstance() == null 
			|| World.GetInstance().GetCurrentLevel() == null )
		{
			return;
		}

		int levelIndex = World.GetInstance().GetCurrentLevelIndex();
		LevelSessionData levelData = World.GetInstance().GetLevelSessionData();

		eventData[DataName.LEVEL_INDEX]						= World.GetInstance().GetLevelPrefab(levelIndex).name;
		eventData[DataName.DEATH_COUNT_ALL_TIME]			= SaveSystem.GetDeathCountAtLevel(levelIndex);

		eventData[DataName.TIME_IN_LEVEL]					= levelData.time;
		eventData[DataName.DEATH_COUNT_SESSION]				= levelData.startCount;
		eventData[DataName.BOOST_COUNT]						= levelData.boostCount;
		eventData[DataName.SWIPE_COUNT]						= levelData.swipeCount;

		// Here class and power come from the live PlayerFighter, not from SaveSystem as in
		// InsertPlayerData. If there is no Game or no player, the event goes out without them.
		if (includePlayerData && Game.GetInstance() != null && Game.GetInstance().player != null)
		{
			PlayerFighter player = Game.GetInstance().player.GetComponent<PlayerFighter>();

			eventData[DataName.CLASS] 							= player.fighterName;
			eventData[DataName.POWER] 							= player.GetNormalizedWarriorPower();
		}

		// The two-argument overload passes includePlayerData as false, so InsertPlayerData does
		// not also run for a gameplay event.
		SendEvent(eventName,eventData);
	}

	public static void InsertPlayerData(Dictionary<string,object> eventData)
	{
		eventData[DataName.CLASS] 						= SaveSystem.GetSelectedClass();
		eventData[DataName.COIN_COUNT_CURRENT]			= SaveSystem.GetCoinCount();
		eventData[DataName.COIN_COUNT_ALL_TIME]			= SaveSystem.GetCoinCountAllTime();
	}

	/// <summary>
	/// Renders the dictionary as a JSON-like string in dictionary enumeration order, e.g. {"level":
	/// "L1", "power": 3}. String values are wrapped in double quotes as they are. Other values are
	/// appended by string concatenation, so a null value adds nothing after the colon.
	/// </summary>
	protected static string GetDataString(Dictionary<string,object> eventData)
	{
		string dataString 	= "{";
		bool first 			= true;
		foreach(string key in eventData.Keys)
		{
			if ( !first )
			{
				dataString += ", ";
			}
			dataString += "\"" + key + "\": ";

			object value 	= eventData[key];

			if ( value is string )
			{
				dataString += "\"" + value + "\"";
			}
			else
			{
				dataString += value;
			}

			first 			= false;
		}

		dataString += "}";

		return dataString;
	}
}
