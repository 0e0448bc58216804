/*
 * A consumable coin that hands itself to the consuming fighter's CoinCollector before the base
 * consumption runs. Only fighters that carry a CoinCollector are accepted.
 */
using UnityEngine;

public class Coin: Consumable{
	public int value;

	public override void ConsumedByFighter( Fighter f ){
		CoinCollector cc;
		
		cc = f.GetComponent( typeof(CoinCollector) ) as CoinCollector;
		// The CoinCollector is fetched without a null check, so this relies on IsAcceptibleFighter
		// having required one.
		cc.CollectCoin( this );
		base.ConsumedByFighter( f );
	}

	protected override bool IsAcceptibleFighter( Fighter f ){
		if( !base.IsAcceptibleFighter( f ) )
			return false;
		return f.GetComponent( typeof(CoinCollector) ) != null;
	}
}
