/*
 * Runs movers in a MiniScene, one fixed step at a time. A straight mover must advance speed / 60
 * per step and stop at the playable edge. A flung player is held by a StopPad until a wall knocks
 * the pad out.
 */
using UnityEngine;
using Xunit;

public class MoverTests
{
	[Fact]
	public void AMoverFollowsItsPatternAlongItsDirectionAndStaysInThePlayableArea()
	{
		Mover mover = null;
		MiniScene.Build(() =>
		{
			mover = MiniScene.Make<Mover>("bat", Vector3.zero, 0.2f);
			mover.gameObject.AddComponent<MoverPatternStraight>();
			mover.startingDirection = new Vector2(1, 0);
			mover.randomStartingFacing = false;
			mover.speed = 3;
		});

		Engine.Step();
		// One step at speed 3 moves 3 / 60 = 0.05 along +x.
		Assert.Equal(3 / 60f, mover.transform.position.x, 3);
		Assert.Equal(0, mover.transform.position.y, 3);

		MiniScene.Run(3);
		// Three seconds at speed 3 would cover 9, but x must end at the playable maximum.
		Assert.Equal(World.GetInstance().GetPlayableMaxPosition().x, mover.transform.position.x, 3);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void AStopPadHoldsTheFlungPlayerAndLetsHimGoWhenAWallKnocksItOut()
	{
		PlayerMover player = null;
		StopPad pad = null;
		MiniScene.Build(() =>
		{
			player = MiniScene.Make<PlayerMover>("player", new Vector3(-1, 0, 0), 0.2f);
			player.gameObject.layer = Globals.LAYER_PLAYER;
			player.gameObject.AddComponent<Rigidbody2D>();
			player.gameObject.AddComponent<MoverPatternStraight>();
			player.gameObject.AddComponent<PlayerFighter>();
			player.speed = 3;
			pad = MiniScene.Make<StopPad>("pad", Vector3.zero, 0.3f);
			pad.GetComponent<Collider2D>().isTrigger = true;
		});
		// The player is set on Game before the fling.
		Game.GetInstance().player = player;
		player.Fling(new Vector3(1, 0, 0));
		MiniScene.Run(0.5f);
		Assert.False(player.movementEnabled);
		// The pad at the origin holds the player near x = 0, to one decimal place.
		Assert.Equal(0, player.transform.position.x, 1);

		Engine.Build(() =>
		{
			GameObject wall = new GameObject("falling wall");
			wall.layer = Globals.LAYER_WALLS;
			// The wall's near edge is at 0.25, inside the pad's 0.3 radius.
			wall.transform.position = new Vector3(0.35f, 0, 0);
			wall.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 1);
			wall.AddComponent<Rigidbody2D>();
		});
		Engine.Step();

		// The pad is checked with Unity's == null, which is true once it has been destroyed.
		Assert.True(pad == null);
		Assert.True(player.movementEnabled);
		Assert.Empty(Engine.errors);
	}
}
