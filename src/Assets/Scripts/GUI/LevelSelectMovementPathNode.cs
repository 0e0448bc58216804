using UnityEngine;

// A stop on the level select's path (on each interactable); the marker walks from stop to stop.
public class LevelSelectMovementPathNode : MonoBehaviour
{
}
