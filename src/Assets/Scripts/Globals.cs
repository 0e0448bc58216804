/*
 * Holds game-wide settings and helpers in static members: build flags, physics layer numbers with
 * their bit masks, negative indices for special levels, room bounds taken from the main camera,
 * easing curves, sound playback and mouse raycasts. Initialize computes the bounds and creates the
 * play-count table, so it must run once, with Camera.main available, before the room getters and
 * PlaySound(AudioClip[]) are used. Later calls to Initialize return at once. Sound requests go
 * through ObjectManager's one-time audio prefab whenever an ObjectManager exists.
 */
using UnityEngine;
using System.Collections;

public class Globals
{
	public static bool	IS_PRODUCTION_BUILD 		= true;
	public static bool	IS_AMAZON_STORE_BUILD 		= false;

	public static int LAYER_WALLS = 8;
	/// <summary>
	/// Each mask sets only the bit of its layer for use as a raycast layerMask; e.g. layer 8 gives
	/// 1 &lt;&lt; 8 = 256.
	/// </summary>
	public static int LAYER_MASK_WALLS = 1 << LAYER_WALLS;
	public static int LAYER_PLAYER = 9;
	public static int LAYER_MASK_PLAYER = 1 << LAYER_PLAYER;
	public static int LAYER_DOORS = 11;
	public static int LAYER_MASK_DOORS = 1 << LAYER_DOORS;
	public static int LAYER_CLICKABLE = 12;
	public static int LAYER_MASK_CLICKABLE = 1 << LAYER_CLICKABLE;
	public static int LAYER_STOP_PADS = 13;
	public static int LAYER_MASK_STOP_PADS = 1 << LAYER_STOP_PADS;

	public static int LEVEL_INDEX_TUTORIAL = -1;
	public static int LEVEL_INDEX_SHOP = -2;
	public static int LEVEL_INDEX_ENDLESS = -3;
	public static int LEVEL_INDEX_BOSS_FIGHT = -4;

	/// <summary>
	/// Widest width-to-height ratio the room may use; CalculateRoomSize narrows the room on wider
	/// screens.
	/// </summary>
	public static float MAX_ASPECT = 0.75f;

	public static string LEVEL_SELECT_SCENE = "LevelSelect3";

	private static Vector3 screenMinPosition;
	private static Vector3 screenMaxPosition;
	private static float hudHeight;

	/// <summary>
	/// Maps an AudioClip instance ID to how many times PlaySound(AudioClip[]) has picked that clip;
	/// the counts are never reset.
	/// </summary>
	private static Hashtable audioBuckets;

	private static bool wasInitialized 				= false;

	public static void Initialize()
	{
		if ( wasInitialized )
		{
			return;
		}
		wasInitialized = true;

		CalculateRoomSize();

		audioBuckets = new Hashtable();
	}

	private static void CalculateRoomSize()
	{
		// The bounds are the viewport corners projected 10 units in front of the camera.
		screenMinPosition = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, 10f));
		screenMaxPosition = Camera.main.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 10f));

		// On a screen wider than MAX_ASPECT both x bounds are scaled about world x = 0. For
		// example, aspect 1.0 multiplies each x by 0.75.
		if ( Camera.main.aspect > MAX_ASPECT )
		{
			screenMinPosition.x *= MAX_ASPECT / Camera.main.aspect;
			screenMaxPosition.x *= MAX_ASPECT / Camera.main.aspect;
		}

		// The HUD takes one fifteenth of the room height, so a room 15 units tall gives a HUD 1
		// unit high.
		hudHeight = (screenMaxPosition.y - screenMinPosition.y) / 15f;
	}

	// Min position in the level (bottom corner)
	public static Vector3 GetRoomMinPosition() 
	{ 
		return screenMinPosition; 
	}

	// Max position in the level (top corner)
	public static Vector3 GetRoomMaxPosition() 
	{ 
		return screenMaxPosition; 
	}

	public static Vector2 GetScreenSize()
	{
		return new Vector2(screenMaxPosition.x - screenMinPosition.x, screenMaxPosition.y - screenMinPosition.y);
	}

	public static float GetHUDHeight() 
	{ 
		return hudHeight; 
	}

	public static Vector3 GetRoomSize()
	{
		return screenMaxPosition - screenMinPosition;
	}
	
	// Determines if a world coordatine is within the room's boundries
	public static bool IsWithinRoomBounds(Vector3 pos)
	{
		// Inclusive on all four edges.
		return 	pos.x >= screenMinPosition.x 
			&&  pos.y >= screenMinPosition.y
			&&  pos.x <= screenMaxPosition.x
			&&  pos.y <= screenMaxPosition.y;
	}

	public static Vector3 GetEaseInOutPosition(float time, float duration, Vector3 start, Vector3 end)
	{
		return GetNormalizedEaseInOutTime(time, duration) * (end - start) + start;
	}

	public static float GetEaseInOutPosition(float time, float duration, float start, float end)
	{
		return GetNormalizedEaseInOutTime(time, duration) * (end - start) + start;
	}

	public static float GetEaseInOutTime(float time, float duration)
	{
		return GetNormalizedEaseInOutTime(time, duration) * duration;
	}

	/// <summary>
	/// Quadratic ease-in-out: the first half accelerates and the second decelerates, meeting at 0.5
	/// at the midpoint. For duration 2, time 0.5 gives ic 0.5 and returns 0.125; time 1.5 gives ic
	/// 0.5 after the decrement and returns 0.875. Time at or past duration returns 1, which also
	/// covers a zero duration at time 0. There is no clamp below zero.
	/// </summary>
	public static float GetNormalizedEaseInOutTime(float time, float duration)
	{ 
		if ( time >= duration )
		{
			return 1.0f;
		}
		
		float ic = time / (duration / 2);
		if ( ic < 1 ) 
		{
			return 0.5f * ic * ic;
		}
		--ic;
		return -0.5f * (ic * (ic - 2) - 1);
	}

	/// <summary>
	/// Quadratic curve: for duration 1, time 0.5 returns 0.25.
	/// </summary>
	public static float GetNormalizedEaseInTime(float time, float duration)
	{ 
		if ( time >= duration )
		{
			return 1.0f;
		}
		
		float ic = time / (duration);
		return ic * ic;
	}
	
	public static float GetNormalizedEaseOutTime(float time, float duration)
	{ 
		if ( time >= duration )
		{
			return 1.0f;
		}
		
		float ic = time / (duration);
		// Equals ic * (2 - ic); for duration 1, time 0.5 returns 0.75.
		return -1 * ic * (ic - 2); 
	}

	public static void PlaySound(AudioSource audio, AudioClip[] sounds)
	{
		if ( audio == null || sounds.Length <= 0 )
		{
			return;
		}

		// Without an ObjectManager the random clip plays on the given source. Otherwise the source
		// is not used, and the array goes through the count-balanced one-time-sound path.
		if ( ObjectManager.GetInstance() == null )
		{
			audio.clip = sounds[Random.Range(0,sounds.Length)];
			audio.Play();
		}
		else
		{
			Globals.PlaySound(sounds);
		}
	}

	public static void PlaySound(AudioClip[] sounds)
	{
		if ( sounds.Length <= 0 )
		{
			return;
		}

		if ( sounds.Length <= 1 )
		{
			Globals.PlaySound(sounds[0]);
		}
		else
		{
			// Starts from a random clip, and any clip with a strictly lower play count replaces
			// it. So the first least-played clip wins unless the random pick already has the
			// lowest count. E.g. with counts A=2, B=1, C=1 and A picked, B replaces A, C does not
			// replace B, and B's count becomes 2.
			AudioClip toPlay    = sounds[Random.Range(0,sounds.Length)];
			object temp         = audioBuckets[toPlay.GetInstanceID()];
			int minBucket       = temp == null ? 0 : (int)temp;
			for( int i = 0; i < sounds.Length; ++i )
			{
				int id  = sounds[i].GetInstanceID();
				int bucket = 0;

				object temp2 = audioBuckets[id];
				if ( temp2 != null )
				{
					bucket  = (int)temp2;
				}

				if ( bucket < minBucket )
				{
					toPlay              = sounds[i];
					minBucket           = bucket;
				}
			}

			audioBuckets[toPlay.GetInstanceID()] = minBucket + 1;

			Globals.PlaySound(toPlay);
		}
	}

	public static void PlaySound(AudioClip sound)
	{
		// Needs an ObjectManager instance; each call spawns a new object from its one-time audio
		// prefab to play the clip.
		GameObject oneTimeAudio 			= GameObject.Instantiate(ObjectManager.GetInstance().oneTimeAudioPrefab) as GameObject;
		(oneTimeAudio.GetComponent(typeof(OneTimeSound)) as OneTimeSound).Play(sound);
	}

	public static Collider MouseRaycast(int layerMask)
	{
		Ray ray = GetMouseRay();
		RaycastHit hit;
		if ( Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask ) )
		{
			return hit.collider;
		}
		
		return null;
	}
	/// <summary>
	/// The argument is passed as GetRayIntersection's layer mask, so callers give a LAYER_MASK_
	/// value. The collider is null when nothing is hit.
	/// </summary>
	public static Collider2D MouseRaycast2D(int layer)
	{
		Ray ray = Globals.GetMouseRay();
		return Physics2D.GetRayIntersection(ray,Mathf.Infinity,layer).collider;
	}

	// 3D! raycast from mouse pos to room z axis
	public static Ray GetMouseRay()
	{
		return Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x,Input.mousePosition.y,0f));
	}

	// 2D! raycast from mouse to the 0 value of the world plane.
	public static Vector3 GetMousePosition()
	{
		Ray ray = GetMouseRay();
		// Only when the camera looks straight along z does moving the camera's distance from z = 0
		// along the ray land on that plane.
		return ray.GetPoint(Mathf.Abs(Camera.main.transform.position.z));
	}
}
