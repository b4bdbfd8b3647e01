/*
 * The human-controlled player. It reads its weapon, upgrade, skin and bonus weapon count from
 * saved data, moves by translating along the input direction each physics step, and goes into
 * defense whenever it stops. Instance points to the player that awoke most recently; weapons
 * compare owner names against it to tell player kills and clashes apart. Move only stores a
 * direction, and StartMove and EndMove switch movement and defense and send camera events.
 */
using UnityEngine;

public class PlayerController : PlayerBase
{
    public static PlayerController Instance;        //单例
    private bool isMove;                            //玩家是否在移动
    private EventData eventData;
    protected override void Awake()
    {
        // Set before base.Awake, which loads the weapon values for this index.
        weaponIndex = DataManager.Instance().GetPlayerWeapon();
        base.Awake();
        // Assigned after the base setup; weapons compare their owner's name against this instance.
        Instance = this;
    }
    protected override void Start()
    {
        moveSpeed = weaponValue.moveSpeed;
        // Added before base.Start, which spawns initialCount weapons.
        initialCount += DataManager.Instance().GetAdditionalWeaponCount(); //根据职业获取加成后的武器数量
        base.Start();
    }

    private void FixedUpdate()
    {
        if (isMove && !FruitManager.Instance.isOver)
        {
            // Moves 0.016 × (moveSpeed + 1.5) in local space per physics step along the normalized
            // direction; a base speed of 2 gives 0.056 units per step.
            transform.Translate(moveDir.normalized * 0.016f * (moveSpeed + 1.5f));
        }
    }

    protected override void Update()
    {
        base.Update();
        // Pins the height and keeps the detector centred on every frame.
        transform.localPosition = new Vector3(transform.localPosition.x, 0.016f, transform.localPosition.z);
        weaponDetector.transform.localPosition = Vector3.zero;
    }

    public override void SetSkin()
    {
        skinIndex = DataManager.Instance().GetPlayerFruit();
        base.SetSkin();
    }

    protected override void SetWeaponUpgrade()
    {
        // The saved level of the chosen weapon becomes weaponUpgrade; values 1 and 2 scale the
        // weapon's stats in base Awake.
        weaponUpgrade = DataManager.Instance().GetWeaponLevel(DataManager.Instance().GetPlayerWeapon());
    }

    public void Move(Vector3 direction)
    {
        // y is replaced by the body's height, and FixedUpdate later normalizes it together with x
        // and z.
        direction.y = transform.position.y;
        moveDir = direction;
    }

    public void StartMove()
    {
        isMove = true;
        TurnOffDefense();
        eventData = new EventData(GameEvent.Camera_Up, null);
        MessageManager.Instance().Dispatcher(eventData);
    }

    public void EndMove()
    {
        isMove = false;
        // Stopping always starts defense, so a player standing still holds the defense bonus.
        TurnOnDefense();
        eventData = new EventData(GameEvent.Camera_Down, null);
        MessageManager.Instance().Dispatcher(eventData);
    }

    private void OnCollisionStay(Collision collision)
    {
        handle.ClampWeapon();
    }

    public override void Die()
    {
        eventData = new EventData(GameEvent.Player_Die, transform, DataManager.Instance().GetFruitColor(type));//记录死亡位置
        MessageManager.Instance().Dispatcher(eventData);
        eventData = new EventData(GameEvent.Remove_CapacityText, gameObject);//更新玩家位置和移除textmesh
        MessageManager.Instance().Dispatcher(eventData);
        gameObject.SetActive(false);
        base.Die();
    }

    public override void BuffOn(Item.ItemType type)
    {
        base.BuffOn(type);
        switch (type)
        {
            case Item.ItemType.Regeneration:
                SoundManager.Instance.PlaySound("Regeneration");
                break;
            case Item.ItemType.Damage:
                SoundManager.Instance.PlaySound("Damage");
                break;
            case Item.ItemType.Haste:
                SoundManager.Instance.PlaySound("Haste");
                break;
            case Item.ItemType.Attraction:
                SoundManager.Instance.PlaySound("Attraction");
                break;
            case Item.ItemType.Shield:
                SoundManager.Instance.PlaySound("Shield");
                break;
            default:
                break;
        }
    }
}
