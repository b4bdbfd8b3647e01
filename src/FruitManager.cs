/*
 * Runs one match. Awake builds the roster: the player plus 5 bots, or in team mode 11 bots split
 * into four teams of three. It then names and colors everyone and sets the alive count. Start
 * subscribes to game events, places barriers, starts the wall shrink outside team mode and
 * schedules item drops. Each frame advances the clock, sends the remaining time and opens the
 * settlement when time runs out. Death, revive and added-bot handlers keep allPlayers,
 * allPlayerBase and playerColor in step with aliveCount. All random placement comes from one
 * System.Random bounded by the four boundary transforms.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class FruitManager : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake so that other scripts, such as IceBall, can read the match state through it.
	/// </summary>
	public static FruitManager Instance;
	public enum Boundary { Left,Right,Up,Down}
	public List<GameObject> allPlayers;
	public List<PlayerBase> allPlayerBase;
	/// <summary>
	/// Filled only by TeamInitial, so it stays unset outside team mode.
	/// </summary>
	public List<Team> allTeams{ get; set; }

	private GameObject deathEffect;
	private Queue<GameObject> currentEffect;
	private Queue<GameObject> currentSpark;
	/// <summary>
	/// Keyed by character GameObject and read back in PlayDeath, so each living character needs
	/// exactly one entry.
	/// </summary>
	public Dictionary<GameObject, Sprite> playerColor; //出生标记
	public Transform wall_L;//墙壁
	public Transform wall_R;
	public Transform wall_U;
	public Transform wall_D;
	public Transform boundary_L;//地图边界
	public Transform boundary_R;
	public Transform boundary_U;
	public Transform boundary_D;
	public MeshRenderer ground;//地面

	/// <summary>
	/// Distance each wall moves on every FixedUpdate step while shrinking.
	/// </summary>
	private float shrinkSpeed=0.004f;
	private bool isShrink;
	private float shrinkTime;
	private System.Random ran;
	public float timer{ get; set; }
	private float gameTime;
	private float lastTime;
	public bool isChampion{ get; set; }
	public int playerKillCount{ get; set; }
	/// <summary>
	/// Team index is roster index divided by 3, so indexes 0–2 form team 0, 3–5 form team 1, and so
	/// on.
	/// </summary>
	private int teamCapacity=3;
	/// <summary>
	/// aliveCount falls on each death and rises on each revive or added bot; totalCount only grows
	/// and supplies name suffixes for added bots.
	/// </summary>
	private int aliveCount;
	private int totalCount;
	private EventData eventData;
	public bool isOver{ get; set; }

	void Awake()
	{
		Instance = this;
		//随机数种子
		long tick=DateTime.Now.Ticks;
		// Folds the low and high 32 bits of the tick count into one int seed with a bitwise OR.
		ran=new System.Random((int)(tick&0xffffffffL) | (int)(tick>>32));
		SoundManager.Instance.PlaySound ("PlayBGM", true);
		allPlayerBase = new List<PlayerBase> ();
		playerColor = new Dictionary<GameObject, Sprite> ();
		allPlayers = new List<GameObject> ();
		// The player is added first, so it is always index 0. In team mode that puts it in team 0
		// with two bots.
		allPlayerBase.Add (PlayerController.Instance);
		allPlayers.Add (PlayerController.Instance.gameObject);
		//初始化各角色
		if (GlobalManager.Instance.gameMode == GameMode.Team) 
		{
			TeamInitial ();
		} 
		else 
		{
			CreatePlayer (5);
			SetPlayerColor ();
			// Names are assigned by index, so the returned list must hold at least one name per
			// character.
			List<string> nameList = DataManager.Instance ().GetRandomName (allPlayers.Count);
			for (int i = 0; i < allPlayerBase.Count; i++) 
			{
				allPlayerBase [i].playerName = nameList [i];
				allPlayerBase [i].SetSkin();
			}
		}
		PlayerController.Instance.playerName = DataManager.Instance ().GetPlayerName ();
		//初始化。
		ground.material = ReferencePool.Instance ().GetRandomMaterial();
		// This is 6 in the normal mode and 12 in team mode.
		aliveCount = allPlayers.Count;
		totalCount = aliveCount;
	}

	void Start()
	{
		// Match length in seconds, compared against timer in Update.
		gameTime = 120;
		lastTime = 0;
		// This instance serves as the template that the pool copies for each death effect.
		deathEffect = UIManager.Instance.InstantiatePrefab ("Prefabs/juicy",null);
		MessageManager.Instance ().AddEventListener (GameEvent.Bot_Die, PlayDeath);
		MessageManager.Instance ().AddEventListener (GameEvent.Player_Die, PlayDeath);
		MessageManager.Instance ().AddEventListener (GameEvent.Spark, Spark);
		MessageManager.Instance ().AddEventListener (GameEvent.Update_CapacityText, Sort);
		MessageManager.Instance ().AddEventListener (GameEvent.Update_TeamRank, TeamScore);
		MessageManager.Instance ().AddEventListener (GameEvent.Player_Revive, PlayerRevive);

		currentEffect = new Queue<GameObject> ();
		currentSpark = new Queue<GameObject> ();
		// Fifteen barriers are placed. Outside team mode the walls shrink for 75 seconds, and
		// items drop first at 15 s and then every 12 s.
		CreateBarrier (15);
		if (GlobalManager.Instance.gameMode != GameMode.Team) 
		{
			StartShrink (75);
		}
		InvokeRepeating ("CreateItem",15,12);
	}

	/// <summary>
	/// Removes the same six handlers added in Start, so the MessageManager keeps no reference to a
	/// destroyed manager.
	/// </summary>
	void OnDestroy()
	{
		MessageManager.Instance ().RemoveEventListener (GameEvent.Bot_Die, PlayDeath);
		MessageManager.Instance ().RemoveEventListener (GameEvent.Spark, Spark);
		MessageManager.Instance ().RemoveEventListener (GameEvent.Update_CapacityText, Sort);
		MessageManager.Instance ().RemoveEventListener (GameEvent.Player_Die, PlayDeath);
		MessageManager.Instance ().RemoveEventListener (GameEvent.Update_TeamRank, TeamScore);
		MessageManager.Instance ().RemoveEventListener (GameEvent.Player_Revive, PlayerRevive);
	}

	void Update()
	{
		// Uses scaled time, so GamePause (timeScale 0) also stops the match clock.
		timer += Time.deltaTime;
		UpdateTime (timer);
		//游戏时间到，发结算事件
		// Scheduled once: isOver is only set when the settlement opens, 0.2 s later.
		if (timer > gameTime && !isOver && !IsInvoking ("ShowSettlement")) {
			Invoke ("ShowSettlement", 0.2f);
		}
	}

	void FixedUpdate()
	{
		//自杀式缩圈
		if (isShrink && !isOver) {
			// Inside FixedUpdate, deltaTime is the fixed step, so the shrink runs for about the
			// requested seconds, moving each wall 0.004 units per step.
			shrinkTime -= Time.deltaTime;
			Shrink ();
			if (shrinkTime <= 0)
			{
				isShrink = false;
			}
		}
	}

	/// <summary>
	/// 生成n个机器人
	/// </summary>
	private void CreatePlayer(int count)
	{
		for (int i = 0; i < count; i++) 
		{
			// Each bot's name gets its loop index appended, which keeps bot names distinct from
			// each other.
			GameObject go=GameObject.Instantiate (ReferencePool.Instance ().GetBot());
			go.transform.position =RandomPostion();
			go.name += i.ToString ();
			//随机生成后y坐标为0，故先生成再修改y变量
			go.transform.position=new Vector3(go.transform.position.x, 0.08333334f, go.transform.position.z);
			allPlayers.Add (go);
			allPlayerBase.Add (go.GetComponent<PlayerBase> ());
		}
	}


	/// <summary>
	/// 团队分配。
	/// </summary>
	private void TeamInitial()
	{
		//分配队伍和成员
		allTeams = new List<Team> ();
		// Four teams of capacity 3 match the 12 characters created below.
		for (int i = 0; i < 4; i++) 
		{
			Team team = new Team ();
			team.number = i;
			team.score = 0;
			team.teamSprite = ReferencePool.Instance ().circles [i];
			allTeams.Add (team);
		}
		allTeams [0].skinIndex = PlayerController.Instance.skinIndex;
		// Three distinct skins from 0..7, drawn once, one per bot team; team 0 keeps the player's
		// skin.
		int[] skins=Tool.GetRandomNumbersArray(0,8,3);
		for (int i = 1; i < allTeams.Count; i++) 
		{						
			allTeams[i].skinIndex=skins[i-1];
		}
		// Eleven bots plus the player make 12 characters, filling four teams of three.
		CreatePlayer (11);
		//设置颜色
		SetPlayerColor();	
		List<string> nameList = DataManager.Instance ().GetRandomName (allPlayers.Count);
		for (int i = 0; i < allPlayerBase.Count; i++) 
		{
			allPlayerBase [i].playerName = nameList [i];	
			// For example, index 7 gives 7 / 3 = 2, so that character joins team 2 and takes its
			// skin.
			allPlayerBase [i].team = allTeams [i / teamCapacity];		
			allPlayerBase [i].SetTeamSkin(allPlayerBase[i].team.skinIndex);
		}
	}

	public void GamePause()
	{
		// Also stops weapon rings, because Handle only spins them at a time scale of exactly 1.
		Time.timeScale = 0;
	}

	public void GameResume()
	{
		Time.timeScale = 1;
	}


	/// <summary>
	/// 播放死亡特效
	/// </summary>
	private void PlayDeath(EventData eventData)
	{
		// Args1 is the dying character's Transform and Args2 the Color for the particles. The
		// sprite is read before RemovePlayer drops its entry, so Infinity mode can pass it to the
		// replacement bot.
		aliveCount--;
		Sprite color=playerColor[((Transform)eventData.Args1).gameObject];
		RemovePlayer (((Transform)eventData.Args1).gameObject);
		GameObject go = GameObjectPool.Instance ().GetGameObjectFromPool (deathEffect, Vector3.zero, null);
		go.transform.position = ((Transform)eventData.Args1).position;
		ParticleSystem particle=go.GetComponent<ParticleSystem> ();
		particle.startColor = (Color)eventData.Args2;
		particle.Play ();
		// Effects are returned in the order they were started. Every effect uses the same prefab
		// duration, so the queue head is always the one whose timer fired.
		currentEffect.Enqueue (go);
		Invoke ("RecycleEffect",particle.main.duration);
		//冠军获得者
		if (aliveCount <= 1 && PlayerController.Instance.gameObject.activeInHierarchy) 
		{
			isChampion = true;
		}
		//非团队模式触发结算
		if (GlobalManager.Instance.gameMode != GameMode.Team) 
		{
			// Outside team mode the settlement opens after the effect plays plus 0.2 s, either
			// when the player dies or when at most one character is left.
			if (eventData.Type == GameEvent.Player_Die||aliveCount<=1)
			{
				Invoke ("ShowSettlement", particle.main.duration + 0.2f);
			} 
		}
		if (GlobalManager.Instance.gameMode == GameMode.Infinity)
		{
			// In Infinity mode each death schedules a replacement bot that inherits the dead
			// character's color, using a delay argument of 3.
			StartCoroutine (Tool.DelayToInvoke (AddPlayer, color, 3));
		}
	}

	/// <summary>
	/// 发结算事件
	/// </summary>
	private void ShowSettlement()
	{
		// The settlement event carries no arguments; listeners react to the event type alone.
		eventData = new EventData (GameEvent.Show_Settlement, null);
		MessageManager.Instance ().Dispatcher(eventData);
	}
		
	private void RecycleEffect()
	{
		// Pairs with the Invoke in PlayDeath; each call stops and returns the oldest queued
		// effect.
		currentEffect.Peek ().GetComponent<ParticleSystem> ().Stop ();
		GameObjectPool.Instance ().ReturnGameObjectIntoPool (currentEffect.Peek ());
		currentEffect.Dequeue ();
	}

	/// <summary>
	/// 碰撞火花。
	/// </summary>
	private void Spark(EventData eventData)
	{
		GameObject go=GameObjectPool.Instance ().GetGameObjectFromPool (ReferencePool.Instance ().spark, Vector3.zero, null);
		go.transform.position = (Vector3)eventData.Args1;
		go.transform.forward = Vector3.up;
		go.GetComponent<ParticleSystem> ().Play ();
		currentSpark.Enqueue (go);
		// Sparks are returned to the pool one second later, oldest first.
		Invoke ("RecycleSpark",1);
	}

	private void RecycleSpark()
	{
		GameObjectPool.Instance ().ReturnGameObjectIntoPool (currentSpark.Peek ());
		currentSpark.Dequeue ();
	}

	/// <summary>
	/// 开始缩圈
	/// </summary>
	/// <param name="time">Time.</param>
	public void StartShrink(float time)
	{
		isShrink = true;
		shrinkTime = time;
	}

	/// <summary>
	/// 缩圈
	/// </summary>
	private void Shrink()
	{
		// Each call moves each wall 0.004 units along its own axis: D and L forward, U and R back.
		wall_D.Translate(Vector3.forward*shrinkSpeed);
		wall_U.Translate(Vector3.back*shrinkSpeed);
		wall_L.Translate(Vector3.forward*shrinkSpeed);
		wall_R.Translate(Vector3.back*shrinkSpeed);
	}

	/// <summary>
	/// 武器对象生成
	/// </summary>
	public WeaponBase WeaponFactory(int index, Transform parent)
	{
		// Every weapon gets a Knife component whatever the index, and is scaled to a quarter and
		// centered on the parent.
		GameObject go=GameObject.Instantiate (ReferencePool.Instance ().GetWeapon (index),parent);
		WeaponBase component = go.AddComponent<Knife> ();
		go.transform.localScale = Vector3.one * 0.25f;
		go.transform.localPosition = Vector3.zero;
		return component;
	}

	public string NumberToIndex(int num)
	{
		// Zero-pads to three digits, so 7 becomes "007".
		return String.Format ("{0:D3}", num);
	}

	/// <summary>
	/// 给地图生成障碍物
	/// </summary>
	private void CreateBarrier(int num)
	{
		int index,angle;
		for (int i = 0; i < num; i++) 
		{
			// The upper bounds of Next are exclusive, so one of barrier kinds 0–2 is chosen and
			// turned by 0–299 degrees.
			index = ran.Next (0, 3);
			angle = ran.Next (0, 300);
			GameObject go=GameObject.Instantiate<GameObject>(ReferencePool.Instance().barrier[index]);
			go.transform.Rotate (0,angle,0);
			go.transform.position = RandomPostion ();
		}
	}

	private void CreateItem()
	{
		int index = 0;
		// While the player's rank is 6 or better, only item prefabs 0–2 can drop. Otherwise any of
		// 0–4 can.
		if (DataManager.Instance().GetPlayerRank() <= 6)
		{
			index = ran.Next (0, 3);
		}
		else
		{
			index = ran.Next (0, 5);
		}
		GameObject go = GameObject.Instantiate<GameObject> (ReferencePool.Instance ().items[index]);
		go.transform.position = RandomPostion ();
	}

	/// <summary>
	/// 生成随机坐标
	/// </summary>
	public Vector3 RandomPostion()
	{
		// Next(min, max) needs min ≤ max, so Right must lie at or left of Left in x, and Up at or
		// below Down in z. Bounds are truncated to int and the upper one is excluded; for example
		// Right −10 and Left 10 give x from −10 to 9.
		int x = ran.Next ((int)GetBoundary (Boundary.Right), (int)GetBoundary (Boundary.Left));
		int z=ran.Next ((int)GetBoundary (Boundary.Up), (int)GetBoundary (Boundary.Down));
		return new Vector3 (x, 0, z);
	}

	/// <summary>
	/// 返回游戏边界
	/// </summary>
	public float GetBoundary(Boundary boundary)
	{
		// A value outside the four cases returns 0.
		float position = 0;
		switch (boundary) 
		{
		case Boundary.Left:
			position =boundary_L.position.x;
			break;
		case Boundary.Right:
			position =boundary_R.position.x;
			break;
		case Boundary.Up:
			position =boundary_U.position.z;
			break;
		case Boundary.Down:
			position =boundary_D.position.z;
			break;
		}
		return position;
	}

	/// <summary>
	/// 更新游戏时间
	/// </summary>
	private void UpdateTime(float t)
	{
		if (t - lastTime > 1 && !isOver) 
		{		
			// Sends remaining time about once per second until the match is over, e.g. 120 - 45.3 s
			// shows "01:14".
			eventData = new EventData (GameEvent.Update_Time, TimeFormat (gameTime-t));
			MessageManager.Instance ().Dispatcher (eventData);
			lastTime = t;
		}
	}
		
	private string TimeFormat(float time)
	{
		// Hours are computed but left out of the output, so 3725 s shows "02:05".
		int hour = (int)time / 3600;
		int minute = ((int)time - hour * 3600) / 60;
		int second = (int)time - hour * 3600 - minute * 60;
		return   String.Format("{0:D2}:{1:D2}",minute,second);
	}

	/// <summary>
	/// 设置角色颜色
	/// </summary>
	private void SetPlayerColor()
	{
		// Team colors use the same index / 3 rule as TeamInitial, so every member of a team shares
		// its team's circle.
		if (GlobalManager.Instance.gameMode == GameMode.Team) 
		{
			for (int i = 0; i < allPlayers.Count; i++) 
			{
				playerColor.Add (allPlayers [i], ReferencePool.Instance ().circles [i/teamCapacity]);
				allPlayerBase [i].colorSp= ReferencePool.Instance ().circles [i/teamCapacity];
			}
		} 
		else 
		{
			// The player always takes circles[0]. Bots at roster indexes 1–5 take
			// circles[2]–circles[6], because each bot uses i + 1; circles therefore needs at least
			// 7 entries.
			playerColor.Add (PlayerController.Instance.gameObject, ReferencePool.Instance ().circles [0]);
			PlayerController.Instance.colorSp= ReferencePool.Instance ().circles [0];
			for (int i = 0; i < allPlayers.Count; i++) 
			{
				if (allPlayers [i].name != PlayerController.Instance.name) 
				{
					playerColor.Add (allPlayers [i], ReferencePool.Instance ().circles [i + 1]);
					allPlayerBase [i].colorSp= ReferencePool.Instance ().circles [i + 1];
				}
			}
		}
	}

	/// <summary>
	/// 根据总分排序
	/// </summary>
	private void Sort(EventData eventData)
	{
		// Args1 is a GameObject and Args2 an int capacity. Each entry whose playerName equals that
		// object's name gets the new capacity.
		for (int i = 0; i < allPlayerBase.Count; i++) 
		{
			//找到事件参数中提到的对象，赋值得分
			if (allPlayerBase [i].playerName == ((GameObject)eventData.Args1).name) 
			{
				allPlayerBase [i].capacity = (int)eventData.Args2;
			}
		}
		//列表降序排序
		allPlayerBase.Sort ((PlayerBase pi2, PlayerBase pi1) =>  pi1.capacity.CompareTo(pi2.capacity));
	}

	/// <summary>
	/// 返回玩家排名。
	/// </summary>
	public int GetRank()
	{
		// The rank is 1 only if the player alone survives; otherwise it is one more than the
		// number alive, so 4 alive gives rank 5.
		int rank=0;
		if (aliveCount == 1 && PlayerController.Instance.gameObject.activeInHierarchy) 
		{
			rank = 1;
		}
		else 
		{
			rank = aliveCount+1;
		}
		return rank;
	}

	/// <summary>
	/// 增加角色。
	/// </summary>
	private void AddPlayer(Sprite color)
	{
		// Name suffixes come from totalCount, so each added bot gets a suffix no earlier bot used;
		// after 6 starting characters, the first added bot gets 7.
		totalCount++;
		aliveCount++;
		GameObject go= GameObject.Instantiate (ReferencePool.Instance ().GetBot ());
		go.transform.localPosition = RandomPostion ();       
		allPlayers.Add (go);
		allPlayerBase.Add (go.GetComponent<PlayerBase>());
		go.name += totalCount.ToString ();
		go.GetComponent<PlayerBase> ().playerName = DataManager.Instance ().GetRandomName (1) [0];
		// Reuses the dead character's sprite, so the color set in play stays the same.
		playerColor.Add (go, color);
		go.GetComponent<PlayerBase> ().SetSkin ();
		eventData = new EventData (GameEvent.Add_Player, go);
		MessageManager.Instance ().Dispatcher (eventData);
		Debug.Log (go.GetComponent<PlayerBase> ().playerName + "加入了游戏");
	}

	private void RemovePlayer(GameObject go)
	{
		// Drops the character from all three collections; an object not present is skipped without
		// error.
		allPlayers.Remove (go);
		allPlayerBase.Remove (go.GetComponent<PlayerBase>());
		playerColor.Remove (go);
	}

	/// <summary>
	/// Args1 is the scoring Team, which gains 50 points before all teams are re-sorted by score,
	/// highest first.
	/// </summary>
	private void TeamScore(EventData eventData)
	{
		((Team)eventData.Args1).GetScore ();
		//降序排序
		allTeams.Sort ((Team t2, Team t1) => t1.score.CompareTo (t2.score));
	}

	private void PlayerRevive(EventData eventData)
	{
		// The original event is forwarded unchanged, with 5 as the delay argument, so Revive still
		// sees the same GameObject in Args1.
		StartCoroutine (Tool.DelayToInvoke (Revive, eventData, 5));
	}

	/// <summary>
	/// Puts the revived character back into all three collections and the alive count, then sends
	/// Add_Player and a capacity update so listeners can refresh.
	/// </summary>
	private void Revive(EventData eventData)
	{
		aliveCount++;
		((GameObject)eventData.Args1).SetActive (true);
		allPlayers.Add ((GameObject)eventData.Args1);
		allPlayerBase.Add (((GameObject)eventData.Args1).GetComponent<PlayerBase> ());
		// Dictionary.Add throws on a duplicate key, so this depends on the earlier death having
		// removed the object through RemovePlayer.
		playerColor.Add ((GameObject)eventData.Args1, ((GameObject)eventData.Args1).GetComponent<PlayerBase> ().colorSp);
		eventData = new EventData (GameEvent.Add_Player, eventData.Args1);
		MessageManager.Instance ().Dispatcher (eventData);
		// The weapons come after Add_Player has shown the label again, which their capacity
		// updates write to.
		((GameObject)eventData.Args1).GetComponent<PlayerBase>().InitialWeapon();
		eventData = new EventData (GameEvent.Update_CapacityText, eventData.Args1, ((GameObject)eventData.Args1).GetComponent<PlayerBase> ().capacity);
		MessageManager.Instance ().Dispatcher (eventData);
	}
}
