/*
 * An empty subclass of WeaponBase, so a knife behaves exactly like the base weapon.
 */
using UnityEngine;

public class Knife : WeaponBase
{
}
