using UnityEngine;

public class RandomizedSprite : MonoBehaviour 
{
	public Sprite[] possibleSprites;

	public void Start()
	{
		SpriteRenderer sr = GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;
		
		//set my sprite to one of my possible sprites at random
		if(possibleSprites.Length > 0)
		{
			// The int Range excludes its max, so any index is valid. An empty array leaves the
			// sprite as is.
			sr.sprite = possibleSprites[Random.Range(0, possibleSprites.Length)];
		}
	}
}
