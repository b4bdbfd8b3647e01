/*
 * Hands a floor weapon to the owning character once the weapon is close enough, measuring distance
 * on the ground plane only.
 */
using UnityEngine;

public class DetectorBase : MonoBehaviour 
{
	public PlayerBase belonger;

	void Start () 
	{
		// The owner is read from the parent, so this detector must sit directly under a
		// PlayerBase.
		belonger = transform.parent.GetComponent<PlayerBase> ();
	}
	
	void Update () 
	{
	}

	protected virtual void OnTriggerStay(Collider other)
	{
		if (other.gameObject.layer == (int)CollisionLayer.layer.FloorWeapon)
		{
			// A pickup needs a flat distance no greater than the handle radius plus 0.03.
			if ((VectorIgnoreY (transform.position) - VectorIgnoreY (other.transform.position)).magnitude
				<= belonger.handle.radius +0.03f)
			{
				belonger.GetWeapon (other.GetComponent<WeaponBase> ());
			} 
		}
	}

	private Vector2 VectorIgnoreY(Vector3 vec)
	{
		return new Vector2 (vec.x, vec.z);
	}
}
