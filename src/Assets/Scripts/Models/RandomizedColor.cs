using UnityEngine;

public class RandomizedColor : MonoBehaviour 
{
	public Color[] possibleColors;

	public void Start()
	{
		SpriteRenderer sr = GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;
		
		//tint me with one of my possible colors at random
		if(possibleColors.Length > 0)
		{
			sr.color = possibleColors[Random.Range(0, possibleColors.Length)];
		}
	}
}
