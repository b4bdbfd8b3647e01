/*
 * Names physics layer numbers, counting up from Weapon = 9 to Iceball = 17.
 */
using UnityEngine;

public class CollisionLayer 
{
	public enum layer
	{
		Weapon=9,
		FloorWeapon,
		Fruit,
		Detector,
		Wall,
		Item,
		Barrier,
		Floor,
		Iceball
	}

}
