/*
 * Builds a player with a coin collector beside a trigger coin and checks that picking it up adds
 * to the saved count.
 */
using UnityEngine;
using Xunit;

public class CoinTests
{
	[Fact]
	public void ACoinThePlayerPicksUpAddsItsValueToTheCoinCollector()
	{
		CoinCollector purse = null;
		Coin coin = null;
		MiniScene.Build(() =>
		{
			SaveSystem.SetCoinCount(10);
			PlayerMover player = MiniScene.Make<PlayerMover>("player", Vector3.zero, 0.3f);
			player.gameObject.AddComponent<Rigidbody2D>();
			player.gameObject.AddComponent<PlayerFighter>();
			purse = player.gameObject.AddComponent<CoinCollector>();
			coin = MiniScene.Make<Coin>("coin", new Vector3(0.2f, 0, 0), 0.2f);
			coin.value = 5;
			coin.GetComponent<Collider2D>().isTrigger = true;
		});
		Game.GetInstance().player = purse.GetComponent<PlayerMover>();
		Game.GetInstance().player.movementEnabled = false;

		MiniScene.Run(0.1f);

		// The collector starts from the 10 coins saved in the build step, so the 5-coin pickup
		// makes 15; the coin itself is destroyed.
		Assert.Equal(15, purse.GetCoinCount());
		Assert.True(coin == null);
		Assert.Empty(Engine.errors);
	}
}
