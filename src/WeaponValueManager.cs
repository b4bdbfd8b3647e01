/*
 * WeaponValue holds one weapon's numeric stats, and WeaponValueManager is a ScriptableObject asset
 * that lists them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class WeaponValue {

	public int attack;							//武器伤害
	public int endurance;					//武器耐久
	public float rotationSpeed;		//旋转速度
	public float moveSpeed;				//移动速度
	public int buyPrice;					//购买价格
	public int levelupPrice_1;			//升级价格_1
	public int levelupPrice_2;			//升级价格_2
	public int capacity;					//武器容量
	public int attack_1;						//武器伤害_1
	public int attack_2;					//武器伤害_2
	public int endurance_1;				//武器耐久_1
	public int endurance_2;			//武器耐久_2

	//复制一份，供单个角色修改
	public WeaponValue Copy() {
		// Every field is an int or a float, so the shallow clone is fully independent of the
		// shared entry.
		return (WeaponValue)MemberwiseClone();
	}

}

public class WeaponValueManager : ScriptableObject {

	public List<WeaponValue> dataArray;

}
