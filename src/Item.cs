/*
 * Gives its buff to the owner of any weapon that enters its trigger and then destroys itself, so
 * each pickup applies once.
 */
using UnityEngine;

public class Item : MonoBehaviour 
{
	public enum ItemType
	{
		Regeneration,
		Damage,
		Haste,
		Attraction,
		Shield,
		Freeze,
		Max
	}
	public ItemType itemType;
	void Start () 
	{
	}

	void Update () 
	{
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == (int)CollisionLayer.layer.Weapon) 
		{
			other.GetComponent<WeaponBase>().belonger.BuffOn(itemType);
			Destroy (gameObject);
		}
	}
}
