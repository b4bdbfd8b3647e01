using UnityEngine;

public class IceBall : MonoBehaviour 
{
	private Rigidbody rigidbody;
	private bool active;

	void Start () 
	{
		rigidbody =GetComponent<Rigidbody> ();
	}

	void Update () 
	{
		// Once the game is over the ball stops moving.
		if (FruitManager.Instance.isOver)
		{
			rigidbody.velocity = Vector3.zero;	
		}
	}


	void OnCollisionEnter(Collision collision)
	{
		if(!active)
		{
			// The first collision only arms the ball and pushes it away from what it hit;
			// only later contacts with a character freeze it.
			active = true;
			Vector3 forceDirection = (transform.position - collision.transform.position).normalized;
			rigidbody.AddForce(forceDirection * 200, ForceMode.Force);
		}
		else
		{
			if (collision.gameObject.layer == (int)CollisionLayer.layer.Fruit)
				collision.gameObject.GetComponent<PlayerBase> ().BuffOn (Item.ItemType.Freeze);
		}
	}


}
