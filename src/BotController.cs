/*
 * Drives a computer-controlled player. It picks its weapon from saved data before the base setup
 * runs, wanders a NavMesh between random positions, and switches to defense when a stronger enemy
 * is reported. Awake must set weaponIndex before base.Awake, because the base loads weapon values
 * for that index at once; Start then gives the agent the weapon's move speed. Update steers toward
 * the current target and picks a new one every few seconds while the bot moves, is not defending
 * and the round is not over. EnemyDetected and EnemyExit track one enemy at a time and turn
 * defense on and off through the base class.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class BotController : PlayerBase
{
    public BotDetector botDetector;                //检测附近敌人的模块
    public bool isMove;                            //是否在移动
    private EventData eventData;
    private NavMeshAgent agent;
    private PlayerBase currentEnemy;
    private float timer;
    /// <summary>
    /// Seconds until the next random destination. It starts at 0, so the first moving Update
    /// already picks a fresh target.
    /// </summary>
    private float moveTime;
    private System.Random ran;
    private Vector3 moveDirection;
    public enum State
    {
        Collect,
        Attack,
        Defense
    }
    protected override void Awake()
    {
        // Runs before base.Awake because the base reads weaponIndex right away to load the weapon
        // values.
        SetWeaponIndex();
        base.Awake();
    }

    protected override void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        ran = new System.Random();
        base.Start();
        moveSpeed = weaponValue.moveSpeed;

        // The extra 1.5 is the same offset the player adds in its own movement, so a bot and the
        // player move at the same speed with the same weapon.
        agent.speed = moveSpeed + 1.5f;
        moveDirection = FruitManager.Instance.RandomPostion();
        agent.Warp(transform.position);
    }
    
    protected override void Update()
    {
        base.Update();
        if (!isDefense && isMove && !FruitManager.Instance.isOver)
        {
            // Reapplied every frame so that Haste and Freeze changes to moveSpeed reach the agent.
            agent.speed = moveSpeed + 1.5f;
            agent.SetDestination(moveDirection);
            timer += Time.deltaTime;
            if(timer > moveTime)
            {
                timer = 0;
                // System.Random.Next(2, 4) yields 2 or 3, so the bot picks a new target every 2 or
                // 3 seconds.
                moveTime = ran.Next(2, 4);
                moveDirection = FruitManager.Instance.RandomPostion();
            }
        }
        else
        {
            // Speed 0 holds the agent in place while it defends or after the round ends; its
            // destination is kept.
            agent.speed = 0;
        }
    }

    private void FixedUpdate()
    {
    }

    public void SetWeaponIndex()
    {
        if (GlobalManager.Instance.gameMode == GameMode.Rank)
        {
            // Saved weapons are grouped in fours. Saved weapon 6 gives 5/4+1 = 2, so the index is
            // 4+1 plus 0..3, which is 5 to 8. Levels above 5 reuse the top group, 17 to 20.
            int nowWeaponLevel = (DataManager.Instance().GetPlayerWeapon() - 1) / 4 + 1;
            if (nowWeaponLevel == 0)
            {
                weaponIndex = 0;
            }
            else if (nowWeaponLevel <= 5)
            {
                Debug.Log("weaponLevel" + nowWeaponLevel);
                weaponIndex = (nowWeaponLevel - 1) * 4 + 1 + UnityEngine.Random.Range(0, 4);
                Debug.Log("weapon" + weaponIndex);
            }
            else
            {
                weaponIndex = 17 + UnityEngine.Random.Range(0, 4);
            }
        }
        else
        {
            if(DataManager.Instance().GetPlayerWeapon() == 0)
            {
                weaponIndex = 0;
            }
            else
            {
        // This grouping has no -1. Saved weapon 4 gives 4/4+1 = 2, so the index is 5 to 8; saved
        // weapon 1 gives level 1, so the index is 1 to 4.
        int nowWeaponLevel = DataManager.Instance().GetPlayerWeapon() / 4 + 1;
        weaponIndex = (nowWeaponLevel - 1) * 4 + 1 + UnityEngine.Random.Range(0, 4);
            }
        }
    }

    protected override void SetWeaponUpgrade()
    {
        if(GlobalManager.Instance.gameMode == GameMode.Rank)
        {
            // Only ranks 6 and 7 upgrade bot weapons; every other rank leaves weaponUpgrade at its
            // default of 0.
            int nowRank = DataManager.Instance().GetPlayerRank();
            if (nowRank == 6)
            {
                weaponUpgrade = 1;
            }

            if (nowRank == 7)
            {
                weaponUpgrade = 2;
            }
        }
    }

    public override void SetSkin()
    {
        // Integer Random.Range excludes its maximum, so the skin is 0 to 7.
        skinIndex = UnityEngine.Random.Range(0, 8);
        base.SetSkin();
    }

    public void EnemyDetected(PlayerBase enemy)
    {
        // Only the first reported enemy is tracked, and later ones are ignored until EnemyExit
        // clears it. Defense starts only when that enemy's capacity is strictly greater.
        if (currentEnemy == null)
        {
            currentEnemy = enemy;
            if(currentEnemy.capacity > capacity)
            {
                TurnOnDefense();
            }
        }
    }

    public void EnemyExit()
    {
        // Clears whichever enemy is stored, no matter which one left. TurnOffDefense returns at
        // once if defense was never on.
        if (currentEnemy != null)
        {
            currentEnemy = null;
            TurnOffDefense();
        }
    }

    private Vector2 VectorIgnoreY(Vector3 vec)
    {
        return new Vector2(vec.x, vec.z);
    }

    public override void Die()
    {
        // Both death events are sent before the object is deactivated, so listeners can still read
        // its transform. base.Die then requests a revive in Team mode.
        eventData = new EventData(GameEvent.Bot_Die, transform, DataManager.Instance().GetFruitColor(type));//记录死亡位置
        MessageManager.Instance().Dispatcher(eventData);
        eventData = new EventData(GameEvent.Remove_CapacityText, gameObject);//更新玩家位置和移除textmesh
        MessageManager.Instance().Dispatcher(eventData);
        gameObject.SetActive(false);
        base.Die();
    }


    public void DefenseToMove()
    {
        TurnOffDefense();
        moveDirection = FruitManager.Instance.RandomPostion();
    }

    private void SetMoveDestination()
    {
        moveDirection = FruitManager.Instance.RandomPostion();
    }
}
