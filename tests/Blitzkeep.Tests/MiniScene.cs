/*
 * Builds a fresh scene in one Engine.Build, then runs the caller's objects in the same build once
 * the shared objects exist. Make gives an object a named sprite, a circle collider and the
 * component asked for. Run advances the engine in steps of 1/60 second.
 */
using System;
using UnityEngine;

// A small game scene made in code: the camera, Game, World and the ObjectManager's effects.
public static class MiniScene
{
	public static void Build(Action objects)
	{
		Engine.Reset();
		Engine.Build(() =>
		{
			// The camera sits at z = -10, behind objects placed at z = 0.
			new GameObject("Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
			new GameObject("World").AddComponent<World>();
			new GameObject("Game").AddComponent<Game>();
			// The strings table holds an empty English section.
			new GameObject("Strings").AddComponent<Strings>().strings = new TextAsset("{ \"English\": {} }");
			ObjectManager manager = new GameObject("ObjectManager").AddComponent<ObjectManager>();
			ExplosionSprite explosion = Engine.Prefab("explosion").AddComponent<ExplosionSprite>();
			// The explosion gets two frames, and its renderer starts on the first.
			explosion.sprites = new[] { new Sprite("a", 1, 1), new Sprite("b", 1, 1) };
			explosion.gameObject.AddComponent<SpriteRenderer>().sprite = explosion.sprites[0];
			explosion.delay = 0.1f;
			explosion.wrapMode = "clamp";
			manager.explosionPrefabs = new[] { explosion.gameObject };
			// The four effect prefabs share one "effect" object, so the TextMesh added next is on
			// all four.
			manager.gainPowEffectPrefab = manager.gainXPEffectPrefab = manager.levelUpEffectPrefab = manager.playerNameEffectPrefab = Engine.Prefab("effect");
			manager.gainPowEffectPrefab.AddComponent<TextMesh>();
			manager.upgradeGearPrefab = Engine.Prefab("upgrade");
			manager.upgradeGearPrefab.AddComponent<SpriteRenderer>();
			manager.upgradeGearPrefab.AddComponent<FighterGearUpgradeSprite>();
			// This runs last, so the caller's objects see the camera, World, Game and manager.
			objects();
		});
	}

	public static T Make<T>(string name, Vector3 position, float radius) where T : Component
	{
		GameObject g = new GameObject(name);
		g.transform.position = position;
		// The sprite is named after the object and measures 0.5 by 0.5.
		g.AddComponent<SpriteRenderer>().sprite = new Sprite(name, 0.5f, 0.5f);
		g.AddComponent<CircleCollider2D>().radius = radius;
		return g.AddComponent<T>();
	}

	public static void Run(float seconds)
	{
		// There is one Engine.Step per 1/60 second, so Run(3) takes about 180 steps.
		for (float t = 0; t < seconds; t += 1 / 60f)
		{
			Engine.Step();
		}
	}
}
