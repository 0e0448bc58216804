using UnityEngine;

// The gold a fighter carries; the shop's gold bonus adds to each coin picked up.
public class CoinCollector: MonoBehaviour{
	public float goldBonusMultiple = 0.1f;

	protected int coinCount;

	public void CollectCoin( Coin coin ){
		coinCount += coin.value + (int)( coin.value * SaveSystem.GetGoldBonusAmount() * goldBonusMultiple );
	}

	public int GetCoinCount(){
		return coinCount;
	}

	public void SetCoinCount( int count ){
		coinCount = count;
	}
}
