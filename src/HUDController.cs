/*
 * Runs the in-match HUD: a timer label, a row of ranking texts, a pause button and short-lived
 * kill notices. All updates arrive as message events registered in Start and removed in OnDestroy.
 * Kill tips come from an object pool and are queued so each one is returned three seconds after it
 * appears. Kill titles pick a sprite from the kill count and hide two seconds after the latest
 * one.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HUDController : PanelBase
{
    //显示时间
    public Text time;

    //退出按钮
    public Button exit;

    //显示排名容量
    public Text[] rankCapacity;

    //击杀提示父物体
    public Transform killTipParent;

    //击杀提示队列
    private Queue<GameObject> killTips;

    public Image killTitle;

    private EventData eventData;

    // Use this for initialization
    protected override void Start ()
    {
        // Pushes itself onto the panel stack, then draws the ranking once for the current mode;
        // the rank handlers do not read their argument.
        base.Start();
        //入栈
        PushPanel(this);

        //初始化队列
        killTips = new Queue<GameObject>();

        //添加事件监听
        AddVocalButtonListener(exit, ShowPause, "Click");
        MessageManager.Instance().AddEventListener(GameEvent.Update_Time, UpdateTimeText);
        MessageManager.Instance().AddEventListener(GameEvent.Update_CapacityText, UpdateRank);
        MessageManager.Instance().AddEventListener(GameEvent.Show_Settlement, ShowSettlement);
        MessageManager.Instance().AddEventListener(GameEvent.Show_KillTip, ShowKillTip);
        MessageManager.Instance().AddEventListener(GameEvent.Update_TeamRank, UpdateTeamRank);
        MessageManager.Instance().AddEventListener(GameEvent.Show_KillTitle, ShowKillTitle);

        if (GlobalManager.Instance.gameMode == GameMode.Team)
        {
            UpdateTeamRank(eventData);
        }
        else
        {
            UpdateRank(eventData);
        }
    }

    private void OnDestroy()
    {
        MessageManager.Instance().RemoveEventListener(GameEvent.Update_Time, UpdateTimeText);
        MessageManager.Instance().RemoveEventListener(GameEvent.Update_CapacityText, UpdateRank);
        MessageManager.Instance().RemoveEventListener(GameEvent.Show_Settlement, ShowSettlement);
        MessageManager.Instance().RemoveEventListener(GameEvent.Show_KillTip, ShowKillTip);
        MessageManager.Instance().RemoveEventListener(GameEvent.Update_TeamRank, UpdateTeamRank);
        MessageManager.Instance().RemoveEventListener(GameEvent.Show_KillTitle, ShowKillTitle);
    }

    public override void OnPause()
    {
        base.OnPause();

        // Sets full opacity after base.OnPause, so the HUD stays visible while a panel such as
        // Pause is pushed over it.
        canvasGroup.alpha = 1;
    }
    // Update is called once per frame
    void Update ()
    {
		
	}

    private void ShowPause()
    {
        PushPanel("Pause");
    }

    //更新时间
    private void UpdateTimeText(EventData eventData)
    {
        // Infinity mode shows a fixed placeholder; other modes display the preformatted string
        // sent in Args1.
        if (GlobalManager.Instance.gameMode == GameMode.Infinity)
        {
            //无尽模式显示 “--:--”
            time.text = "--:--";
        }
        else
        {
            time.text = (string)eventData.Args1;
        }
    }

    //更新排名
    private void UpdateRank(EventData eventData)
    {
        // Team mode draws its ranking through UpdateTeamRank instead, so capacity updates are
        // ignored there. Texts beyond the number of players keep their old value.
        if (GlobalManager.Instance.gameMode == GameMode.Team)
        {
            return;
        }
        for (int i = 0; i < rankCapacity.Length; i++)
        {
            if (i < FruitManager.Instance.allPlayerBase.Count)
            {
                rankCapacity[i].text = FruitManager.Instance.allPlayerBase[i].capacity.ToString();
            }
        }
    }

    //更新队伍排名
    private void UpdateTeamRank(EventData eventData)
    {
        for (int i = 0; i < rankCapacity.Length; i++)
        {
            // Each ranking text shows the score of the team at the same index.
            rankCapacity[i].text = FruitManager.Instance.allTeams[i].score.ToString();
        }
    }

    //显示结算账单
    private void ShowSettlement(EventData eventData)
    {
        PushPanel("Settlement");
    }

    //显示击杀提示
    private void ShowKillTip(EventData eventData)
    {
        //从对象池中获取一个游戏预设体
        GameObject tip = GameObjectPool.Instance().GetGameObjectFromPool(ReferencePool.Instance().killTip, Vector3.zero);
        // Each tip is queued and schedules its own HideTip three seconds later. Because every tip
        // lives the same time, the oldest expires first, so HideTip always takes the queue head;
        // e.g. tips shown at 0 s and 1 s are hidden at 3 s and 4 s.
        tip.transform.parent = killTipParent;
        tip.transform.Find("murderer").GetComponent<Text>().text = eventData.Args1 as string;
        tip.transform.Find("victim").GetComponent<Text>().text = eventData.Args2 as string;
        killTips.Enqueue(tip);
        Invoke("HideTip", 3);
    }

    //隐藏队头击杀提示
    private void HideTip()
    {
        //归还队头
        GameObjectPool.Instance().ReturnGameObjectIntoPool(killTips.Peek());
        // The pooled object is detached and deactivated before it is dropped from the queue.
        killTips.Peek().transform.parent = null;
        killTips.Peek().SetActive(false);
        killTips.Dequeue();
    }

    private void ShowKillTitle(EventData eventData)
    {
        if (!killTitle.gameObject.activeInHierarchy)
        {
            killTitle.gameObject.SetActive(true);
        }
        // Counts above 5 use the unstoppable sprite; otherwise the count maps into killTitle
        // starting from 2, so a count of 3 picks element 1.
        if ((int)eventData.Args1 > 5)
        {
            killTitle.sprite = ResourcesManager.Instance().gameResources.unstoppable;
        }
        else
        {
            killTitle.sprite = ResourcesManager.Instance().gameResources.killTitle[(int)eventData.Args1 - 2];
        }
        ScaleFlash(killTitle.transform, Vector3.one * 2, 0.3f, 0.05f);
        // A newer title replaces the pending hide, so each title shows for its full two seconds.
        CancelInvoke("HideKillTitle");
        Invoke("HideKillTitle", 2);
    }

    private void HideKillTitle()
    {
        killTitle.gameObject.SetActive(false);
    }
}
