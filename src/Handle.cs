/*
 * Lays a character's weapons out in a ring around this node. At normal time scale, while not
 * defending, it spins the node and eases each active weapon toward its slot at radius, facing
 * along the ring. Otherwise it eases them to half the radius, zeroes their velocity and points
 * them outward. Slot angles come from anglePerWeapon, so SetWeaponAngle has to run whenever the
 * weapon count changes.
 */
using UnityEngine;

/// <summary>
/// 挂到节点的脚本
/// </summary>
public class Handle : MonoBehaviour 
{
	public PlayerBase pb;
	//默认值，节点半径
	public float radius=0.05f;
	/// <summary>
	/// Each RadiusIncrease or RadiusDecrease moves the radius by this amount, and dfRadius is kept
	/// at half the new value.
	/// </summary>
	private float radiusDelta=0.001f;
	private float dfRadius;
	//自身转动速度
	private float rotationSpeed;
	//每把武器间的角度
	private float anglePerWeapon;
	private float tmpAngle;
	private Vector3 vector;

	void Start () 
	{
		dfRadius = radius * 0.5f;
		rotationSpeed = pb.weaponValue.rotationSpeed;
	}

	void Update () 
	{
		//自身绕点转
		if (!pb.isDefense&&Time.timeScale==1)
		{		
			// Transform.Rotate takes degrees and this is not scaled by deltaTime, so the spin
			// speed depends on the frame rate.
			transform.Rotate(Vector3.up*rotationSpeed);
			for (int i = 0; i < pb.allWeapons.Count; i++) 
			{
				if (pb.allWeapons [i].gameObject.activeInHierarchy) 
				{
					tmpAngle = anglePerWeapon * i;
					vector.x = radius*Mathf.Sin(tmpAngle);
					vector.y = 0;
					vector.z = radius*Mathf.Cos(tmpAngle);
					// A Lerp factor of 0.1 closes a tenth of the remaining gap each frame, so
					// weapons glide into their new slots.
					pb.allWeapons [i].transform.localPosition = Vector3.Lerp (pb.allWeapons [i].transform.localPosition,vector,0.1f);
					//武器朝向
					pb.allWeapons [i].transform.forward=GetWeaponForward(pb.allWeapons [i].transform.position,pb.allWeapons [i].transform.forward);
				}
			}
		}
		else
		{
			for (int i = 0; i < pb.allWeapons.Count; i++) 
			{
				if (pb.allWeapons [i].gameObject.activeInHierarchy) 
				{
					tmpAngle = anglePerWeapon * i;
					vector.x = dfRadius*Mathf.Sin(tmpAngle);
					vector.y = 0;
					vector.z = dfRadius*Mathf.Cos(tmpAngle);
					pb.allWeapons [i].transform.localPosition = Vector3.Lerp (pb.allWeapons [i].transform.localPosition,vector,0.1f);
					pb.allWeapons [i].GetComponent<Rigidbody> ().velocity = Vector3.zero;
					//武器朝向
					pb.allWeapons [i].transform.forward=pb.allWeapons[i].transform.position-transform.position;
				} 

			}
		}

	}

	void FixedUpdate()
	{
		
	}

	public void RadiusIncrease()
	{
		radius += radiusDelta;
		dfRadius = radius * 0.5f;
	}

	public void RadiusDecrease()
	{
		radius -= radiusDelta;
		dfRadius = radius * 0.5f;
	}

	/// <summary>
	/// 设置每把武器的角度
	/// </summary>
	public void SetWeaponAngle()
	{
		if (pb.hidenWeapon.Count > 0) 
		{
			// While any weapon is hidden PlayerBase shows exactly 30 (it hides each one past 30 and
			// shows one again for each loss), so the ring has 30 slots; the counts here are read
			// halfway through such a change.
			anglePerWeapon = 360f / 30 * Mathf.Deg2Rad;
		} 
		else 
		{
			// For example, 12 weapons give 360 / 12 = 30°, stored in radians as about 0.5236.
			anglePerWeapon = 360f / pb.allWeapons.Count * Mathf.Deg2Rad;
		}
	}

	private Vector3 GetWeaponForward(Vector3 pos,Vector3 forward)
	{
		Vector3 relative = pos - transform.position;
		// Crossing the outward offset with world up gives a horizontal direction perpendicular to
		// that offset, which is tangent to the ring.
		return Vector3.Cross (relative, Vector3.up);
	}

	/// <summary>
	/// 防止武器y变化
	/// </summary>
	public void ClampWeapon()
	{
		for (int i = 0; i < pb.allWeapons.Count; i++) 
		{
			pb.allWeapons[i].transform.localPosition = new Vector3(
				pb.allWeapons[i].transform.localPosition.x, 
				0, 
				pb.allWeapons[i].transform.localPosition.z);
		}
	}
}
