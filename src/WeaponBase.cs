/*
 * Carries a weapon from the floor to an owner and back. BePicked turns a loose weapon into a held
 * trigger parented to a handle. WeaponHit turns it back into a free physics body and reports the
 * loss to its owner. Trigger contacts decide three things: kills, when a held weapon touches a
 * rival's body that holds under 5 weapons; clashes, when two held weapons of different owners meet
 * and lose hp; and barrier knock-offs. hp and attack are reset from WeaponValue on pickup and then
 * shifted by the owner's defense and shield calls.
 */
using UnityEngine;

/// <summary>
/// A weapon lying on the floor or orbiting an owner; the Weapon and FloorWeapon layers mark held
/// and loose weapons.
/// </summary>
public class WeaponBase : MonoBehaviour
{
    #region 变量
    #region PublicVariable
    public PlayerBase belonger;
    public Transform weaponParent;
    public bool isOnFloor;                  //武器是否在地面上
    public bool hasBelonger;
    public int hp;                          //武器耐久度
    public int attack;                      //武器攻击力
    #endregion

    #region PrivateVariable
    /// <summary>
    /// Attack used in defense mode, twice the base attack.
    /// </summary>
    private int defAttack;                  //防守模式攻击力
    private int normalAttack;
    private EventData eventData;
    #endregion
    public WeaponValue weaponValue { get; set; }
    #endregion

    private void Start()
    {
        // Records the spawn parent; a new weapon starts out loose.
        weaponParent = transform.parent;
        isOnFloor = true;
    }
    protected virtual void Update()
    {
        if (belonger == null && !isOnFloor && Time.timeScale == 1)
        {
            // A loose weapon in flight spins in proportion to its speed; a paused or slowed time
            // scale stops the spin.
            transform.Rotate(Vector3.up * GetComponent<Rigidbody>().velocity.magnitude * 5);
        }
    }
    protected virtual void OnTriggerEnter(Collider other)
    {
        // A rival's body holding under 5 weapons dies on contact with a held weapon.
        if(other.gameObject.layer == (int)CollisionLayer.layer.Fruit && hasBelonger && belonger.name != other.GetComponent<PlayerBase>().name && other.GetComponent<PlayerBase>().allWeapons.Count < 5)
        {
            other.GetComponent<PlayerBase>().Die();
            // GetKillReward gives the killer five weapons. Owners are compared by object name, so
            // two players with the same name count as one.
            belonger.GetComponent<PlayerBase>().GetKillReward();
            eventData = new EventData(GameEvent.Show_KillTip, belonger.GetComponent<PlayerBase>().playerName, other.GetComponent<PlayerBase>().playerName);
            MessageManager.Instance().Dispatcher(eventData);
            if (GlobalManager.Instance.gameMode == GameMode.Team)
            {
                eventData = new EventData(GameEvent.Update_TeamRank, belonger.team);
                MessageManager.Instance().Dispatcher(eventData);
            }
            if (belonger.name == PlayerController.Instance.name)//假如是玩家控制的武器杀的
            {
                FruitManager.Instance.playerKillCount++;
                // The kill title shows only from the player's second kill on.
                if(FruitManager.Instance.playerKillCount > 1)
                {
                    eventData = new EventData(GameEvent.Show_KillTitle, FruitManager.Instance.playerKillCount);
                    MessageManager.Instance().Dispatcher(eventData);
                }
                SoundManager.Instance.PlaySound("Death");
            }
            if(other.GetComponent<PlayerBase>().name == PlayerController.Instance.name)
            {
                SoundManager.Instance.PlaySound("Death");
            }
        }

        if (other.gameObject.layer == (int)CollisionLayer.layer.Weapon && other.GetComponent<WeaponBase>().hasBelonger && hasBelonger && other.GetComponent<WeaponBase>().belonger.name != belonger.name)
        {
            MessageManager.Instance().Dispatcher(new EventData(GameEvent.Spark, other.transform.position));//武器碰撞的电光效果

            // Each weapon in a clash runs this on its own side and pushes back its own owner. The
            // radius is 1.2 times the distance between the owners: owners 2 apart give 2.4.
            belonger.Repel(other.transform.position, (belonger.transform.position - other.GetComponent<WeaponBase>().belonger.transform.position).magnitude * 1.2f);//飞机受到速度向后的退力

            if (other.GetComponent<WeaponBase>().belonger.name == PlayerController.Instance.name || belonger.name == PlayerController.Instance.name)
            {
                eventData = new EventData(GameEvent.Camera_Shake, null);
                MessageManager.Instance().Dispatcher(eventData);
                SoundManager.Instance.PlaySound("Ping");
            }

            // Only this weapon is damaged here, and it is knocked loose once its hp falls below 1.
            if (BeAttack(other.GetComponent<WeaponBase>().weaponValue.attack, this))//武器被攻击后判断耐久度是否满足弹射，满足则弹射
            {
                WeaponHit(gameObject, other.transform.position);
            }
        }

        // A barrier knocks a weapon loose regardless of its hp.
        if(other.gameObject.layer == (int)CollisionLayer.layer.Barrier)
        {
            WeaponHit(gameObject, other.transform.position);
        }
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == (int)CollisionLayer.layer.Floor)
        {
            isOnFloor = true;
        }
    }

    /// <summary>
    /// 武器掉落的动作
    /// </summary>
    /// <param name="go">掉落武器</param>
    /// <param name="pos">弹射方向的作用力的中心点</param>
    private void WeaponHit(GameObject go, Vector3 pos)
    {
        // Turns the weapon back into a free, solid, falling body detached from the handle.
        go.GetComponent<Rigidbody>().isKinematic = false;
        go.GetComponent<Collider>().isTrigger = false;
        go.GetComponent<Rigidbody>().useGravity = true;
        go.transform.parent = null;
        go.layer = (int)CollisionLayer.layer.FloorWeapon;
        // LoseWeapon runs before belonger is cleared because it needs the owner.
        if (go.GetComponent<WeaponBase>().belonger != null)
        {
            go.GetComponent<WeaponBase>().belonger.LoseWeapon(go.GetComponent<WeaponBase>());
        }
        go.GetComponent<WeaponBase>().hasBelonger = false;
        go.GetComponent<WeaponBase>().belonger = null;
        // The force acts only at the next physics step, after the line below, so its centre is
        // taken at the weapon's height to keep it level.
        go.GetComponent<Rigidbody>().AddExplosionForce(800, new Vector3(pos.x, go.transform.position.y, pos.z), 2);
        // Clears any vertical speed the weapon still has.
        go.GetComponent<Rigidbody>().velocity = new Vector3(go.GetComponent<Rigidbody>().velocity.x, 0, go.GetComponent<Rigidbody>().velocity.z);
    }
    /// <summary>
    /// 是否可以碰击退效果
    /// </summary>
    /// <param name="wb"></param>
    /// <returns></returns>
    public bool CanBeDirection(WeaponBase wb)
    {
        // True only for a loose weapon lying on the floor.
        return isOnFloor && belonger == null;
    }
    /// <summary>
    /// 给武器设置attribute
    /// </summary>
    /// <param name="wv"></param>
    public void SetWeaponAttribute(WeaponValue wv)
    {
        weaponValue = wv;
        hp = wv.endurance;
        attack = wv.attack;
        // Defense doubles attack: base 10 gives 20.
        defAttack = attack * 2;
        normalAttack = attack;
    }
    /// <summary>
    /// 受到武器攻击后武器本身的状态改变
    /// </summary>
    /// <param name="damage">攻击力</param>
    /// <param name="weaponBase">受到攻击的武器</param>
    /// <returns></returns>
    public bool BeAttack(int damage, WeaponBase weaponBase)
    {
        float damageRandom = UnityEngine.Random.Range(0f, 1f);
        // Damage is scaled by a random factor from 0.5 to 1.5: damage 10 with a roll of 0.3
        // removes 8 hp.
        weaponBase.hp -= (int)(damage * (damageRandom + 0.5f));
        // Checks this weapon's hp, so the result holds only when weaponBase is this weapon.
        return hp < 1;
    }

    public void GetShield()
    {
        hp = 999;
    }

    public void CancleShield()
    {
        // Resets hp to full endurance, not to the hp held before the shield.
        hp = weaponValue.endurance;
    }

    /// <summary>
    /// 进入防守模式
    /// </summary>
    public void TurnOnDefense()
    {
        // Adds the integer half of endurance: endurance 15 adds 7, which is taken back when
        // defense ends.
        hp += weaponValue.endurance / 2;
        attack = defAttack;
    }

    /// <summary>
    /// 离开防守模式
    /// </summary>
    public void TurnOffDefense()
    {
        // Example: hp 3 with endurance 10 drops to -2 and is then raised to 1.
        hp -= weaponValue.endurance / 2;
        attack = normalAttack;
        if (hp <= 0)
        {
            hp = 1;//没有变会导致射失武器
        }
    }
    /// <summary>
    /// 被武器检测范围的中心吸附后执行的操作
    /// </summary>
    /// <param name="playerBase">吸附武器的飞机</param>
    /// <param name="weaponValue">武器的数值</param>
    /// <param name="go">武器的material</param>
    /// <param name="handle">武器应该呼吸的handle位置，以编队为基准</param>
    public void BePicked(PlayerBase playerBase, WeaponValue weaponValue, GameObject go, Handle handle)//武器吸附的位置
    {
        // The Weapon layer marks the weapon as held, which the clash checks rely on.
        gameObject.layer = (int)CollisionLayer.layer.Weapon;
        belonger = playerBase;
        SetWeaponAttribute(weaponValue);//设置武器属性
        // Takes its collider shape, mesh and material from the template for the owner's weapon.
        gameObject.GetComponent<BoxCollider>().center = go.GetComponent<BoxCollider>().center;
        gameObject.GetComponent<BoxCollider>().size = go.GetComponent<BoxCollider>().size;
        gameObject.GetComponent<MeshFilter>().mesh = go.GetComponent<MeshFilter>().mesh;
        gameObject.GetComponent<MeshRenderer>().material = go.GetComponent<MeshRenderer>().material;
        GetComponent<Rigidbody>().isKinematic = true;
        isOnFloor = false;
        transform.parent = handle.transform;
        GetComponent<Collider>().isTrigger = true;
        hasBelonger = true;
    }
}
