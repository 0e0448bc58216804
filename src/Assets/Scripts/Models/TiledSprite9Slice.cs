using UnityEngine;

// A tiled sprite whose corners and edges keep their size (the codger's speech bubble).
public class TiledSprite9Slice : TiledSprite
{
}
