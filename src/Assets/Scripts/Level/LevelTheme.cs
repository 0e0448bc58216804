/*
 * Supplies a theme's wall, exit and gutter prefabs, falling back to the shared defaults on the
 * ObjectManager singleton whenever a slot is empty, so a theme only sets the pieces it overrides.
 * The corner, floor and music fields have no fallback getter here.
 */
using UnityEngine;

public class LevelTheme : MonoBehaviour {
	public GameObject northWallPrefab;
	public GameObject southWallPrefab;
	public GameObject eastWallPrefab;
	public GameObject westWallPrefab;
	public GameObject northEastCornerPrefab;
	public GameObject northWestCornerPrefab;
	public GameObject southEastCornerPrefab;
	public GameObject southWestCornerPrefab;
	public GameObject gutterPrefab;
	public GameObject northExitPrefab;
	public GameObject southExitPrefab;
	public GameObject eastExitPrefab;
	public GameObject westExitPrefab;
	public GameObject floorBackgroundPrefab;
	public GameObject floorForegroundPrefab;

	public AudioClip music;

	/// <summary>
	/// Unity's overloaded == treats an unassigned or destroyed object as null, so either case falls
	/// back; all four wall sides share the one default wall prefab.
	/// </summary>
	public GameObject GetNorthWallPrefab() {
		if (northWallPrefab == null) {
			return ObjectManager.GetInstance().wallPrefab;
		}
		return northWallPrefab;
	}
	public GameObject GetSouthWallPrefab() {
		if (southWallPrefab == null) {
			return ObjectManager.GetInstance().wallPrefab;
		}
		return southWallPrefab;
	}
	public GameObject GetEastWallPrefab() {
		if (eastWallPrefab == null) {
			return ObjectManager.GetInstance().wallPrefab;
		}
		return eastWallPrefab;
	}
	public GameObject GetWestWallPrefab() {
		if (westWallPrefab == null) {
			return ObjectManager.GetInstance().wallPrefab;
		}
		return westWallPrefab;
	}

	/// <summary>
	/// Missing exits fall back to the shared door prefab rather than to a wall.
	/// </summary>
	public GameObject GetNorthExitPrefab() {
		if (northExitPrefab == null) {
			return ObjectManager.GetInstance().doorPrefab;
		}
		return northExitPrefab;
	}
	public GameObject GetSouthExitPrefab() {
		if (southExitPrefab == null) {
			return ObjectManager.GetInstance().doorPrefab;
		}
		return southExitPrefab;
	}
	public GameObject GetEastExitPrefab() {
		if (eastExitPrefab == null) {
			return ObjectManager.GetInstance().doorPrefab;
		}
		return eastExitPrefab;
	}
	public GameObject GetWestExitPrefab() {
		if (westExitPrefab == null) {
			return ObjectManager.GetInstance().doorPrefab;
		}
		return westExitPrefab;
	}

	/// <summary>
	/// The gutter falls back to the ObjectManager's own gutter prefab.
	/// </summary>
	public GameObject GetGutterPrefab() {
		if (gutterPrefab == null) {
			return ObjectManager.GetInstance().gutterPrefab;
		}
		return gutterPrefab;
	}
}
