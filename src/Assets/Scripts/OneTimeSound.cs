using UnityEngine;

// A sound effect on its own object, gone once the sound is over.
public class OneTimeSound : MonoBehaviour
{
	public void Play(AudioClip sound)
	{
		AudioSource source = GetComponent<AudioSource>();
		source.clip = sound;
		source.Play();
	}

	public void Update()
	{
		if (!GetComponent<AudioSource>().isPlaying)
		{
			Destroy(gameObject);
		}
	}
}
