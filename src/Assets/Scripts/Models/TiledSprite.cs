using UnityEngine;

// A sprite repeated over an area (walls, gutters, floors): tiledSize is the area in world units.
public class TiledSprite : MonoBehaviour
{
	public Vector2 tiledSize = new Vector2(1, 1);

	// Moves the transform's scale into the tiled area, so the tiles keep their own size.
	public void NormalizeScale()
	{
		Vector3 scale = transform.localScale;
		tiledSize = new Vector2(tiledSize.x * Mathf.Abs(scale.x), tiledSize.y * Mathf.Abs(scale.y));
		transform.localScale = new Vector3(scale.x < 0 ? -1 : 1, scale.y < 0 ? -1 : 1, scale.z);
	}
}
