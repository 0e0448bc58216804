// The bosses, each holding the parts its script uses.
using UnityEngine;

public static class Bosses
{
	// The boss body: a fighter with a mover, an animator and the boss script.
	static T Body<T>(string name, int power, int hitPoints, float speed, float size) where T : Component
	{
		BossFighter main = Content.Enemy<MoverPatternStraight, BossFighter>(name, power, speed);
		main.GetComponent<SpriteRenderer>().sprite = Host.Art(name, size, size);
		main.GetComponent<CircleCollider2D>().radius = size / 2;
		main.hitPoints = hitPoints;
		main.isBoss = true;
		main.invulnerabilityPeriod = 1;
		main.gameObject.AddComponent<Animator>();
		return main.gameObject.AddComponent<T>();
	}

	// A part of a boss that fights on its own (a leg, an arm, a head).
	static GameObject Part(string name, Transform boss, float x, float y, int power)
	{
		GameObject part = Host.Picture(name, boss, x, y, 0.4f, 0.4f).gameObject;
		part.AddComponent<CircleCollider2D>().radius = 0.2f;
		BossFighter fighter = part.AddComponent<BossFighter>();
		fighter.power = power;
		fighter.faction = Content.EnemyFaction;
		fighter.isBoss = true;
		return part;
	}

	public static GameObject Crab()
	{
		CrabBoss crab = Body<CrabBoss>("Crab King", 1, 2, 0.8f, 1.2f);
		crab.legs = new GameObject[] {
			Part("Left Claw", crab.transform, -0.7f, 0.3f, 0), Part("Right Claw", crab.transform, 0.7f, 0.3f, 0),
			Part("Left Leg", crab.transform, -0.6f, -0.4f, 0), Part("Right Leg", crab.transform, 0.6f, -0.4f, 0),
		};
		Fighter spore = Content.Enemy<MoverPatternStraight>("Spore", 1, 2);
		spore.gameObject.AddComponent<LimitedLifeObject>().lifespan = 3;
		crab.sporePrefab = spore.gameObject;
		return crab.gameObject;
	}
}
