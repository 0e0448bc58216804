/*
 * Holds an integer power and exposes it as the level object's sort value; SetSortValue truncates
 * toward zero, so 2.9 becomes power 2.
 */
using UnityEngine;

public class PowerEntity : LevelObject {
	public int power = 1;
	
	public virtual void Awake()
	{
	}
	
	public virtual void Start()
	{
	}
	
	public virtual int GetPower() {
		return power;
	}
	
	public virtual void SetPower(int p) {
		power = p;
	}
	
	public override float GetSortValue ()
	{
		return power;
	}
	
	public override void SetSortValue(float v)
	{
		SetPower((int)v);
	}
}
