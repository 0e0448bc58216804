/*
 * Tracks one level session: when it began, exposed as elapsed seconds through time, and counters
 * for starts, boosts and swipes that each increase by one per call.
 */
using UnityEngine;

public class LevelSessionData {

	public float startTime { get; protected set; }
	public int startCount { get; protected set; }
	public int boostCount { get; protected set; }
	public int swipeCount { get; protected set; }

	public LevelSessionData()
	{
		startTime = Time.time;
		startCount = 0;
		boostCount = 0;
		swipeCount = 0;
	}

	public float time 
	{
		get 
		{
			return Time.time - startTime;
		}
	}

	public void AddStart()
	{
		++startCount;
	}

	public void AddBoost()
	{
		++boostCount;
	}

	public void AddSwipe()
	{
		++swipeCount;
	}
}
