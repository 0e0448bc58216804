/*
 * Creates spell instances from spellPrefabs and fires them immediately, either when CastSpell is
 * called or, with automaticallyCastsSpells, whenever nextCastTime passes. Each cast parents the
 * spell to the current room's entity container or to the caster's parent, places it at the caster,
 * and hands it castingFighter, or else a Fighter on this object. Spells are chosen at random or in
 * rotating order. Every cast draws a new delay between minCastInterval and maxCastInterval.
 */
using UnityEngine;

public class SpellCaster : MonoBehaviour {
	public Spell[] spellPrefabs;
	public bool roomIsParent = true;
	public bool choosesSpellsRandomly;
	public bool automaticallyCastsSpells;

	public float minCastInterval = 0.75f;
	public float maxCastInterval = 1.25f;

	public Fighter castingFighter;

	protected int nextSpellIndex;
	protected float nextCastTime;

	public void Awake()
	{
		nextSpellIndex = 0;
		CalculateNextCastTime();
	}

	public void Update()
	{
		if (automaticallyCastsSpells == true) {
			if (Time.time >= nextCastTime) {
				CastSpell();
			}
		}
	}

	public void CastSpell()
	{
		if (choosesSpellsRandomly == true) {
			CastSpell(Random.Range(0, spellPrefabs.Length));
		}
		else {
			CastSpell(nextSpellIndex);
		}
	}
	
	public void CastSpell(int spellIndex)
	{
		GameObject go = Instantiate(spellPrefabs[spellIndex].gameObject) as GameObject;
		
		// See if player spell should be parented to the level
		if (roomIsParent && World.GetInstance().GetCurrentRoom() != null)
		{
			go.transform.parent = World.GetInstance().GetCurrentRoom().entityContainer;
		}
		else {
			// Without a room, the spell joins the casting fighter's parent if a fighter is set,
			// and otherwise this object's parent.
			go.transform.parent = castingFighter != null ? castingFighter.transform.parent : this.transform.parent;
		}
		
		// Always initialize position
		go.transform.position = this.transform.position;
		
		Spell s = go.GetComponent(typeof(Spell)) as Spell;
		
		Fighter f = castingFighter;
		if (f == null) {
			f = GetComponent(typeof(Fighter)) as Fighter;
		}
			
		s.ConsumedByFighter(f);
		
		if (choosesSpellsRandomly == false) {
			// Advances from the index just cast, so calling CastSpell(int) with an explicit index
			// also moves the rotation on from there.
			nextSpellIndex = (spellIndex + 1) % spellPrefabs.Length;
		}
		
		// e.Lichs already randomly distribute their casting times,
		// so give 'em a lil' more randomness
		CalculateNextCastTime();
	}


	public void SetCanAutomaticallyCastSpells(bool can)
	{
		automaticallyCastsSpells = can;
	}
	public bool CanAutomaticallyCastSpells()
	{
		return automaticallyCastsSpells;
	}
	
	protected void CalculateNextCastTime()
	{
		nextCastTime = Time.time + Random.Range(minCastInterval, maxCastInterval);
	}
}
