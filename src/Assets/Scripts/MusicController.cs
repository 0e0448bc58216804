/*
 * Keeps a single instance, and a later copy destroys its own object in Awake. Play loops a clip
 * and does nothing if that clip is already playing, so scenes that share music carry on without a
 * restart. PlayOnce stops the music, and Update then starts the clip unlooped once the delay has
 * passed. Play and Stop both cancel a pending once-clip.
 */
using UnityEngine;

// Kept across scenes: loops the music of the screen or room, or plays a tune once (the fanfare).
public class MusicController : MonoBehaviour
{
	protected static MusicController instance;

	protected AudioSource music;
	protected AudioClip onceClip;
	protected float onceTime;

	public static MusicController GetInstance()
	{
		return instance;
	}

	public void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
		music = GetComponent<AudioSource>();
	}

	public void Play(AudioClip clip)
	{
		onceClip = null;
		if (music.clip == clip && music.isPlaying)
		{
			return;
		}

		music.clip = clip;
		music.loop = true;
		music.Play();
	}

	public void PlayOnce(AudioClip clip, float delay)
	{
		music.Stop();
		onceClip = clip;
		onceTime = Time.time + delay;
	}

	public void Stop()
	{
		onceClip = null;
		music.Stop();
	}

	public void Update()
	{
		if (onceClip != null && Time.time >= onceTime)
		{
			music.clip = onceClip;
			music.loop = false;
			music.Play();
			onceClip = null;
		}
	}
}
