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
		Assert.Equal(3 / 60f, mover.transform.position.x, 3);
		Assert.Equal(0, mover.transform.position.y, 3);

		MiniScene.Run(3);
		Assert.Equal(World.GetInstance().GetPlayableMaxPosition().x, mover.transform.position.x, 3);
		Assert.Empty(Engine.errors);
	}
}
