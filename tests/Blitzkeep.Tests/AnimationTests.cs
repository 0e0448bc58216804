/*
 * Checks that a clamped AnimatedSprite stops on its final sprite.
 */
using UnityEngine;
using Xunit;

public class AnimationTests
{
	[Fact]
	public void AClampedAnimationStaysOnItsLastFrame()
	{
		AnimatedSprite animation = null;
		MiniScene.Build(() =>
		{
			animation = new GameObject("flag").AddComponent<AnimatedSprite>();
			animation.gameObject.AddComponent<SpriteRenderer>();
			animation.sprites = new[] { new Sprite("raised", 1, 1), new Sprite("lowered", 1, 1) };
			animation.delay = 0.1f;
			animation.wrapMode = "clamp";
		});

		// Two sprites at 0.1 s each end by 0.2 s, so after 0.25 s all 30 further steps must show
		// lowered.
		MiniScene.Run(0.25f);
		for (int frame = 0; frame < 30; frame++)
		{
			Engine.Step();
			Assert.Equal("lowered", animation.GetComponent<SpriteRenderer>().sprite.name);
		}
	}
}
