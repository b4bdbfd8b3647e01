/*
 * Spins a ring of menu weapon models that all take the mesh and material of the equipped weapon.
 * Start spreads the models evenly round a circle. Update turns the ring each frame and eases each
 * model toward its slot, facing outward. A weapon index picks which of the loaded prefab instances
 * is copied; it comes from DataManager at start and from an UPdate_EquippedWeapon event later.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuHandle : MonoBehaviour {
    public List<GameObject> allWeapons;

    private List<GameObject> weapons;
    private float anglePerWeapon;
    private float tmpAngle;
    private Vector3 vector;

    private float dfRadius = 0.04f;
    private int currentWeaponIndex;

    private float rotationSpeed = 3.5f;

     /// <summary>
     /// The angle between neighbours is in radians: 6 models give 60°, about 1.047 rad.
     /// </summary>
     void Start () {
        //获取每个面偏移的角度
        anglePerWeapon = 360f / allWeapons.Count * Mathf.Deg2Rad;


        weapons = Tool.InstantiateWeaponPrefabs("Prefabs/Weapon/Menu/Weapon", 21);

        //给所有武器赋初值
        for (int i = 0; i < allWeapons.Count; i++) {
            // Start uses (cos, 0, sin) on a 0.04 radius, while Update aims at (sin, 0, cos), so
            // the models drift from these spots to their targets.
            allWeapons[i].transform.localPosition = new Vector3(Mathf.Cos(anglePerWeapon * i) * dfRadius, 0, Mathf.Sin(anglePerWeapon * i) * dfRadius);
        }
        MessageManager.Instance().AddEventListener(GameEvent.UPdate_EquippedWeapon, ChangeWeapon);
        ChangeWeapon(DataManager.Instance().GetPlayerWeapon());

    }

    void OnDestroy () {
        MessageManager.Instance().RemoveEventListener(GameEvent.UPdate_EquippedWeapon, ChangeWeapon);
    }


     void Update () {
        transform.Rotate(Vector3.up * rotationSpeed);
        //3.遍历set中的武器，更新位置
        for (int i = 0; i < allWeapons.Count; i++) {
            tmpAngle = anglePerWeapon * i;
            vector.x = dfRadius * Mathf.Sin(tmpAngle);
            vector.y = 0;
            vector.z = dfRadius * Mathf.Cos(tmpAngle);
            // Each frame covers a tenth of the remaining distance, so the models ease in rather
            // than jump.
            allWeapons[i].transform.localPosition = Vector3.Lerp(allWeapons[i].transform.localPosition, vector, 0.1f);
            // Points each model away from the ring's centre.
            allWeapons[i].transform.forward = allWeapons[i].transform.position - transform.position;
        }
    }

    /// <summary>
    /// Copies the chosen weapon's mesh and material onto every model; Args1 must index the 21
    /// instances loaded in Start.
    /// </summary>
    private void ChangeWeapon(EventData eventData) {
        currentWeaponIndex = (int)eventData.Args1;
        GameObject weaponObj = weapons[currentWeaponIndex];
        foreach (GameObject obj in allWeapons) {
            obj.GetComponent<MeshFilter>().mesh = weaponObj.GetComponent<MeshFilter>().mesh;
            obj.GetComponent<MeshRenderer>().material = weaponObj.GetComponent<MeshRenderer>().material;
        }

    }

    private void ChangeWeapon(int index) {
        currentWeaponIndex = index;
        GameObject weaponObj = weapons[currentWeaponIndex];
        foreach (GameObject obj in allWeapons) {
            obj.GetComponent<MeshFilter>().mesh = weaponObj.GetComponent<MeshFilter>().mesh;
            obj.GetComponent<MeshRenderer>().material = weaponObj.GetComponent<MeshRenderer>().material;
        }
    }
}
