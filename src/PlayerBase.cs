/*
 * Shared base for the human player and the bots. It holds the list of orbiting weapons, the
 * capacity total, the defense state and the timed item buffs. Awake loads a per-player copy of the
 * weapon values for weaponIndex, so subclasses must set weaponIndex and weaponUpgrade before it
 * runs. Start spawns initialCount weapons and derives haste and freeze speeds from the weapon's
 * move speed. GetWeapon and LoseWeapon keep the handle, the detector radius, the collision ignores
 * and capacity in step; past 30 weapons, new ones are hidden in a queue and brought back one per
 * lost weapon. BuffOn starts a 5-second timer per item type that calls BuffOff to undo the effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerBase : MonoBehaviour
{ 
    public FruitInfo.FruitType type;            //电脑玩家的模型类型
    [HideInInspector]
    public List<WeaponBase> allWeapons = new List<WeaponBase>();        //装备上的武器
    /// <summary>
    /// Sum of weaponValue.capacity over every weapon held, hidden ones included.
    /// </summary>
    public int capacity;                        //武器总数值
    public float moveSpeed = 0.03f;             //移动速度
    public string playerName;                   //名字
    private float freezeSpeed;                  //冻结速度
    public int initialCount;                    //初始武器数量
    public Handle handle;                       //手柄
    public bool isDefense;                      //是否在防守
    public WeaponDetector weaponDetector;       //武器吸附范围
    public int weaponIndex;                     //当前武器索引
    protected Rigidbody rigidbody;
    public GameObject trail;                    //拖尾
    public Team team;                           //团队队伍
    protected int weaponUpgrade;                //武器升级，0没有升级，1/2升级
    private EventData eventData;
    private Dictionary<Item.ItemType, GameObject> allEffects;
    /// <summary>
    /// One running buff timer per item type, so that a repeat pickup can cancel the pending one.
    /// </summary>
    private Dictionary<Item.ItemType, Coroutine> buffTimers = new Dictionary<Item.ItemType, Coroutine>();
    public Color playerColor { get; set; }      //玩家的名称颜色          
    public Vector3 moveDir { get; set; }        //移动方向
    public int skinIndex { get; set; }          //皮肤索引
    public float hasteSpeed { get; set; }       //使用道具后的速度
    public float normalSpeed { get; set; }      //原来的速度
    /// <summary>
    /// Weapons beyond the 30th, kept in arrival order and shown again as other weapons are lost.
    /// </summary>
    public Queue<WeaponBase> hidenWeapon { get; set; }
    public WeaponValue weaponValue { get; set; }
    public Sprite colorSp { get; set; }
    #region Built-in Methods
    protected virtual void Awake()  //为了让botController的awake方法获取到适当的WeaponIndex而不执行这个方法，使用virtual改为虚方法
    {
        // Runs first because the multipliers below read weaponUpgrade.
        SetWeaponUpgrade();

        ReferencePool.Instance().SetWeapon(weaponIndex);
        // A copy, so the upgrade below changes this player's values and not the shared table.
        weaponValue = DataManager.Instance().GetWeaponValue(weaponIndex).Copy();
        if(weaponUpgrade == 1)
        {
            // Upgrade 1 scales by 1.5 and upgrade 2 by 2.25 (1.5 applied twice), truncating the
            // result: attack 10 becomes 15 or 22.
            weaponValue.attack = (int)(weaponValue.attack * 1.5f);
            weaponValue.endurance = (int)(weaponValue.endurance * 1.5f);
        }else if(weaponUpgrade == 2)
        {
            weaponValue.attack = (int)(weaponValue.attack * 2.25f);
            weaponValue.endurance = (int)(weaponValue.endurance * 2.25f);
        }
        rigidbody = GetComponent<Rigidbody>();
        hidenWeapon = new Queue<WeaponBase>();
    }

    protected virtual void Start()
    {
        InitialWeapon();
        allEffects = new Dictionary<Item.ItemType, GameObject>();
        // Haste and freeze speeds are fixed from this base speed here. A base of 2 gives a haste
        // speed of 3.6 and a freeze speed of 0.8.
        moveSpeed = weaponValue.moveSpeed;
        hasteSpeed = moveSpeed * 1.8f;
        freezeSpeed = moveSpeed * 0.4f;
        normalSpeed = moveSpeed;
        // UpdateBaseSpeed does nothing in this class; subclasses can override it to react to
        // config updates.
        MessageManager.Instance().AddEventListener(GameEvent.Update_Config, UpdateBaseSpeed);
    }

    private void OnDestroy()
    {
        MessageManager.Instance().RemoveEventListener(GameEvent.Update_Config, UpdateBaseSpeed);
    }

    protected virtual void Update()
    {

    }

    protected virtual void OnCollisionEnter(Collision collision)
    {

    }
    #endregion
    
    protected virtual void SetWeaponUpgrade()
    {
    }

    public virtual void Die()
    {
        // Only Team mode asks for a revive; in other modes the player stays dead.
        if(GlobalManager.Instance.gameMode == GameMode.Team)
        {
            eventData = new EventData(GameEvent.Player_Revive, gameObject);
            MessageManager.Instance().Dispatcher(eventData);
        }
    }

    /// <summary>
    /// 根据索引获取皮肤
    /// </summary>
    /// <param name="index">皮肤索引</param>
    public void SetTeamSkin(int index)
    {
        // The skin index is cast straight to the fruit type, so skins and fruit types share one
        // numbering.
        type = (FruitInfo.FruitType)index;
        GameObject skin = ReferencePool.Instance().GetSkin(index);
        GetComponent<MeshFilter>().mesh = skin.GetComponent<MeshFilter>().mesh;
        GetComponent<MeshRenderer>().material = skin.GetComponent<MeshRenderer>().material;
    }

    /// <summary>
    /// 根据索引获取皮肤
    /// </summary>
    public virtual void SetSkin()
    {
        type = (FruitInfo.FruitType)skinIndex;
        GameObject skin = ReferencePool.Instance().GetSkin(skinIndex);
        GetComponent<MeshFilter>().mesh = skin.GetComponent<MeshFilter>().mesh;
        GetComponent<MeshRenderer>().material = skin.GetComponent<MeshRenderer>().material;
    }

    public void SetName()
    {
    }

    /// <summary>
    /// 初始化武器
    /// </summary>
    public void InitialWeapon()
    {
        // Each pass builds a new weapon under the handle and sends it through the full pickup
        // path.
        for (int i = 0; i < initialCount; i++)
        {
            GetWeapon(FruitManager.Instance.WeaponFactory(weaponIndex, handle.transform));
        }
    }

    /// <summary>
    /// 受到击退
    /// </summary>
    /// <param name="pos">作用力开始作用的中点</param>
    /// <param name="radius">最大范围</param>
    public void Repel(Vector3 pos, float radius)
    {
        // The force strength comes from saved data and falls off to nothing at radius from pos.
        rigidbody.AddExplosionForce(DataManager.Instance().GetForce(), pos, radius);
    }

    /// <summary>
    /// 拾取武器
    /// </summary>
    /// <param name="weapon"></param>
    public void GetWeapon(WeaponBase weapon)
    {
        // Added first so that the collision loop below includes the new weapon.
        allWeapons.Add(weapon);                     //玩家中拥有的武器个数+1
        // Template whose mesh, material and collider shape the weapon takes on.
        GameObject go = ReferencePool.Instance().GetWeapon(weaponIndex);//获取对应的索引
        handle.SetWeaponAngle();                    //使手柄的位置移动到下一个武器的位置
        handle.RadiusIncrease();                    //使武器的吸附范围更新
        weaponDetector.RangeIncrease();             //使武器中心点更新
        weapon.BePicked(this, weaponValue, go, handle);      //接住武器,武器转变为飞机的附属
        // Keeps an owner's weapons from colliding with one another; the loop also pairs the new
        // weapon with itself.
        foreach (WeaponBase wb in allWeapons)
        {
            Physics.IgnoreCollision(wb.GetComponent<Collider>(), weapon.GetComponent<Collider>());
        }
        UpdateCapacity(true);
        // From the 31st weapon on, each new weapon is hidden, but it stays in allWeapons and still
        // adds to capacity.
        if(allWeapons.Count > 30)
        {
            HideWeapon(weapon);
        }
    }

    /// <summary>
    /// 飞机失去武器造成的相应变量数值变化
    /// </summary>
    /// <param name="weapon">失去的武器</param>
    public void LoseWeapon(WeaponBase weapon)
    {
        // Restores collisions between the lost weapon and the weapons still held.
        allWeapons.Remove(weapon);                  //拥有的武器个数-1
        foreach (WeaponBase wb in allWeapons)
        {
            Physics.IgnoreCollision(wb.GetComponent<Collider>(), weapon.GetComponent<Collider>(), false);
        }
        handle.SetWeaponAngle();                    //使手柄的位置移动到下一个武器的位置
        handle.RadiusDecrease();                    //使武器的吸附范围更新
        UpdateCapacity(false);
        // Each loss shows at most one hidden weapon, the oldest first.
        ActivateHidenWeapon();
    }

    /// <summary>
    /// 开启防守模式
    /// </summary>
    protected void TurnOnDefense()
    {
        isDefense = true;
        foreach (WeaponBase wb in allWeapons)
        {
            wb.TurnOnDefense();
        }
    }

    /// <summary>
    /// 移动时取消防守
    /// </summary>
    protected void TurnOffDefense()
    {
        // Only a defense that is on is left, so the weapons lose only a bonus they were given.
        if (!isDefense)
        {
            return;
        }
        isDefense = false;
        foreach (WeaponBase wb in allWeapons)
        {
            wb.TurnOffDefense();
        }
    }
    
    /// <summary>
    /// 根据类型更改道具的效果
    /// </summary>
    /// <param name="type">道具类型</param>
    public virtual void BuffOn(Item.ItemType type)
    {
        // Each effect is created once per type and then reused, so the positions set below
        // persist.
        GameObject effect = GetEffectGO(type);//根据索引获取特效
        // A repeat pickup restarts the buff: the pending timer of that type is dropped.
        if (buffTimers.ContainsKey(type))
        {
            StopCoroutine(buffTimers[type]);
        }
        switch (type)
        {
            case Item.ItemType.Damage://伤害收益加倍
                effect.GetComponent<ParticleSystem>().Play();
                foreach (WeaponBase wb in allWeapons)
                {
                    // Adds the base attack again. Base 10 becomes 20; in defense, 20 becomes 30.
                    wb.attack += wb.weaponValue.attack;
                }
                // Every buff lasts 5 seconds from its last pickup, on the same shared effect
                // object.
                buffTimers[type] = StartCoroutine(Tool.DelayToInvoke(BuffOff, type, effect,true, 5f));
                break;
            case Item.ItemType.Regeneration://持续恢复武器耐久度
                foreach (WeaponBase wb in allWeapons)
                {
                    // Restores full endurance once, at pickup, so BuffOff has nothing to undo for
                    // this type.
                    wb.hp = wb.weaponValue.endurance;
                }
                effect.transform.localPosition = new Vector3(0.053f, 0, 0);
                effect.GetComponent<ParticleSystem>().Play();
                buffTimers[type] = StartCoroutine(Tool.DelayToInvoke(BuffOff, type, effect, true, 5f));
                break;
            case Item.ItemType.Attraction://增加吸附范围
                effect.transform.localPosition = new Vector3(0, 0.008f, 0);
                effect.GetComponent<ParticleSystem>().Play();
                // Adds 0.12 to the detector radius, and RangeIncrease applies the new radius.
                weaponDetector.GetAdditiveRadius();
                weaponDetector.RangeIncrease();
                buffTimers[type] = StartCoroutine(Tool.DelayToInvoke(BuffOff, type, effect, true, 5f));
                break;
            case Item.ItemType.Shield://武器获得举耐久度
                effect.GetComponent<ParticleSystem>().Play();
                foreach(WeaponBase wb in allWeapons)
                {
                    // Held weapons get 999 hp until BuffOff resets them to full endurance.
                    wb.GetShield();
                }
                effect.transform.localPosition = new Vector3(0, 0.05f, 0);
                buffTimers[type] = StartCoroutine(Tool.DelayToInvoke(BuffOff, type, effect, true, 5f));
                break;
            case Item.ItemType.Haste://增加移动速度
                // Haste and Freeze both set moveSpeed outright, and whichever of them ends
                // restores normalSpeed.
                moveSpeed = hasteSpeed;
                effect.transform.localPosition = new Vector3(0f, 0.002f, 0);
                effect.SetActive(true);
                // Haste shows a plain object rather than particles, hence false, so BuffOff
                // deactivates the object.
                buffTimers[type] = StartCoroutine(Tool.DelayToInvoke(BuffOff, type, effect, false, 5f));
                break;
            case Item.ItemType.Freeze://减速
                moveSpeed = freezeSpeed;
                effect.GetComponent<ParticleSystem>().Play();
                buffTimers[type] = StartCoroutine(Tool.DelayToInvoke(BuffOff, type, effect, true, 5f));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 根据类型恢复道具效果
    /// </summary>
    /// <param name="type">道具类型</param>
    /// <param name="go">特效对象</param>
    /// <param name="isPS">是否是particle</param>
    public void BuffOff(Item.ItemType type, GameObject go, bool isPS)
    {
        if (isPS)
        {
            go.GetComponent<ParticleSystem>().Stop();
        }
        else
        {
            go.SetActive(false);
        }

        switch (type)
        {
            case Item.ItemType.Damage:
                foreach (WeaponBase wb in allWeapons)
                {
                    // Sets attack back to the plain weapon value, whatever it held before the
                    // buff.
                    wb.attack = wb.weaponValue.attack;
                }
                break;
            case Item.ItemType.Regeneration:
                break;
            case Item.ItemType.Attraction:
                // Removes the extra 0.12 and recomputes the radius.
                weaponDetector.CancleAdditiveRadius();
                weaponDetector.RangeIncrease();
                break;
            case Item.ItemType.Shield:
                foreach (WeaponBase wb in allWeapons)
                {
                    wb.CancleShield();
                }
                break;
            case Item.ItemType.Haste:
                moveSpeed = normalSpeed;
                break;
            case Item.ItemType.Freeze:
                moveSpeed = normalSpeed;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 获取道具绑定特效
    /// </summary>
    /// <param name="type">道具类型</param>
    /// <returns></returns>
    public GameObject GetEffectGO(Item.ItemType type)
    {
        GameObject go = null;
        if (allEffects.ContainsKey(type))
        {
            go = allEffects[type];
        }
        else
        {
            // Parented to the player at its origin so that it follows the player.
            go = Instantiate(ReferencePool.Instance().GetItemEffect(type));
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            allEffects.Add(type, go);
        }
        return go;
    }

    /// <summary>
    /// 获得武器或失去武器时更改容量值
    /// </summary>
    /// <param name="flag">true为获得，false为失去</param>
    private void UpdateCapacity(bool flag)
    {
        if (flag)
        {
            // Each weapon is worth this player's weaponValue.capacity: 10 weapons at 3 each give
            // 30.
            capacity += weaponValue.capacity;
        }
        else
        {
            capacity -= weaponValue.capacity;
        }
        // The new total is sent out so the capacity label can update.
        eventData = new EventData(GameEvent.Update_CapacityText,gameObject, capacity);
        MessageManager.Instance().Dispatcher(eventData);
    }

    protected virtual void UpdateBaseSpeed(EventData eventData)
    {

    }

    /// <summary>
    /// 击杀后的奖励
    /// </summary>
    public void GetKillReward()
    {
        // A kill adds five new weapons through the normal pickup path.
        for(int i = 0; i < 5; i++)
        {
            GetWeapon(FruitManager.Instance.WeaponFactory(weaponIndex, handle.transform));
        }
    }

    private void HideWeapon(WeaponBase weapon)
    {
        hidenWeapon.Enqueue(weapon);
        weapon.gameObject.SetActive(false);
        Debug.Log("hide" + hidenWeapon.Count);
    }

    private void ActivateHidenWeapon()
    {
        if(hidenWeapon.Count > 0)
        {
            hidenWeapon.Dequeue().gameObject.SetActive(true);
        }
        Debug.Log("show" + hidenWeapon.Count);
    }
}
