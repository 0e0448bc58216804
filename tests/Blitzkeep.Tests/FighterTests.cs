/*
 * Builds two-object scenes with MiniScene and checks combat outcomes and gear choice by their
 * numbers, failing on any logged engine error.
 */
using UnityEngine;
using Xunit;

public class FighterTests
{
	[Fact]
	public void TheWeakerFighterDiesThroughItsExplosionAndTheWinnerLevelsUp()
	{
		Fighter strong = null, weak = null;
		MiniScene.Build(() =>
		{
			strong = MiniScene.Make<Fighter>("knight", Vector3.zero, 0.3f);
			strong.gameObject.AddComponent<Rigidbody2D>();
			strong.power = 20;
			strong.canLevelUp = true;
			weak = MiniScene.Make<Fighter>("slime", new Vector3(0.4f, 0, 0), 0.3f);
			weak.power = 10;
			weak.faction = 1;
		});

		// A single step after building is enough for the contact: the weaker slime (power 10
		// against 20, other faction) must already be dying, with an explosion as wide as its
		// sprite.
		Engine.Step();
		Assert.True(weak.IsDying());
		Assert.Equal(weak.GetComponent<SpriteRenderer>().bounds.size.x, GameObject.Find("explosion(Clone)").GetComponent<SpriteRenderer>().bounds.size.x, 3);
		Assert.Empty(Engine.errors);
		MiniScene.Run(0.3f);

		Assert.True(weak == null);
		Assert.Equal(6, strong.GetTotalGatheredExperience());
		Assert.Equal(1, strong.GetLevel());
		Assert.Equal(23, strong.GetPower());
	}

	[Fact]
	public void AFighterKeepsTheStrongerGearOfASlotAndCountsItsPower()
	{
		Fighter fighter = null;
		FighterGear sword = null, dagger = null;
		MiniScene.Build(() =>
		{
			fighter = MiniScene.Make<Fighter>("knight", Vector3.zero, 0.3f);
			fighter.gameObject.AddComponent<Rigidbody2D>();
			fighter.canPickUpItems = true;
			fighter.power = 2;
			dagger = MiniScene.Make<FighterGear>("dagger", new Vector3(0.3f, 0, 0), 0.2f);
			dagger.power = 3;
			sword = MiniScene.Make<FighterGear>("sword", new Vector3(-0.3f, 0, 0), 0.2f);
			sword.power = 5;
		});

		MiniScene.Run(0.1f);

		// Both gear items fill the weapon slot; the sword (5) beats the dagger (3), so power is 2
		// + 5 = 7 and the dagger is left lying.
		Assert.Equal(sword, fighter.GetFighterGearForSlot("weapon"));
		Assert.Equal(7, fighter.GetPower());
		Assert.False(dagger.pickedUp);
		Assert.Empty(Engine.errors);
	}
}
