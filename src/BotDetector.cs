/*
 * Gives a bot early warning of enemy weapons and limits how long it defends. It sizes its sphere
 * trigger just beyond the bot's weapon detector and records each weapon of another character that
 * stays inside, reporting each such weapon's owner to the bot. When the last recorded weapon
 * leaves, it tells the bot the enemy is gone and resets the defense timer. While the bot defends
 * for more than three seconds, it tells the bot to move.
 */
using UnityEngine;
using System.Collections.Generic;

public class BotDetector : MonoBehaviour 
{
	public SphereCollider collider{ get; set; }
	public BotController fruit;
	public List<Transform> detectedObj;
	private float defenseTime;

	void Start () 
	{
		collider = GetComponent<SphereCollider> ();
		detectedObj = new List<Transform> ();
		// The extra 0.1 means an enemy weapon enters this trigger before it reaches the weapon
		// detector.
		collider.radius = fruit.weaponDetector.GetComponent<SphereCollider> ().radius + 0.1f;
	}

	void OnTriggerStay(Collider other)
	{
		if (other.gameObject.layer == (int)CollisionLayer.layer.Weapon) 
		{
			if (other.GetComponent<WeaponBase> ().belonger.name != fruit.name) 
			{
				fruit.EnemyDetected (other.GetComponent<WeaponBase> ().belonger);
				if (!detectedObj.Contains (other.transform)) 
				{
					detectedObj.Add (other.transform);
				}
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.gameObject.layer == (int)CollisionLayer.layer.Weapon) {
			if (detectedObj.Contains (other.transform)) 
			{
				detectedObj.Remove (other.transform);
				if (detectedObj.Count == 0) 
				{
					fruit.EnemyExit ();
					defenseTime = 0;
				}
			}

		}
	}

	void Update()
	{//固定节点位置
		transform.localPosition = Vector3.zero;

		if (fruit.isDefense) {
			defenseTime += Time.deltaTime;
			// The timer only runs while defending and is also cleared when no weapons remain, so
			// each defense lasts about 3 seconds at most.
			if (defenseTime > 3)
			{
				fruit.DefenseToMove ();
				defenseTime = 0;
			}
		}
	}
}
