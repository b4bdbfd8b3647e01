using UnityEngine;

/// <summary>
/// Pickup sphere around a player; its radius grows with the orbit radius and power-ups.
/// </summary>
public class WeaponDetector : MonoBehaviour
{
    public PlayerBase belonger;
    private float startRadius;
    private float additiveRadius;
    private void Start()
    {
        belonger =transform.parent.GetComponent<PlayerBase>();
        startRadius = GetComponent<SphereCollider>().radius;
    }

    private void Update()
    {
        transform.localPosition = Vector3.zero;
    }

    private void OnTriggerStay(Collider other)
    {
        // Only floor weapons that have fully come to rest can be picked up; checked on every step
        // of the overlap, so one that stops inside the sphere is picked up then.
        if(other.gameObject.layer == (int)CollisionLayer.layer.FloorWeapon && other.GetComponent<Rigidbody>().velocity == Vector3.zero)
        {
            belonger.GetWeapon(other.GetComponent<WeaponBase>());
            RangeIncrease();
        }
        
    }
    /// <summary>
    /// 提升检测范围
    /// </summary>
    public void RangeIncrease()
    {
        // Radius is recomputed from its parts each call, so repeated calls do not add up.
        GetComponent<SphereCollider>().radius = belonger.handle.radius + startRadius + additiveRadius;
    }

    public void GetAdditiveRadius()
    {
        additiveRadius = 0.12f;
    }

    public void CancleAdditiveRadius()
    {
        additiveRadius = 0;
    }
}
