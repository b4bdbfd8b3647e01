/*
 * Keeps a floating pointer on the canvas for each player and rolls the displayed capacity numbers.
 * Start builds one pointer per player and subscribes three event handlers, which OnDestroy
 * removes. The handlers add, hide or drop entries in allText, and Update moves only players that
 * still have an entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CapacityText : PanelBase {
    // 玩家-body
    Dictionary<GameObject, GameObject> allText;
    
    // UI
    public Text playerCapacity;
    // 屏幕目标点
    public Transform transObj;
    // 头节点
    public Transform head;
    // 头节点高度
    float headHeight;

    // 视口距屏幕距离
    float edge = 35f;
    // 画布宽度
    private float tempW = 1080f;
    // 画布高度
    private float tempH = 1920f;

    private Vector3 screenPos;
    private Vector3 offset;
    private Vector3 bottomPos;
    private float posX;
    private float posY;
    private float angle;

    // Use this for initialization
    void Start()
    {
        allText = new Dictionary<GameObject, GameObject>();
        
        // Pointers sit 100 canvas units below the player's screen point. bottomPos is where the
        // background moves while a pointer is clamped to an edge.
        offset = new Vector3(0, -100, 0);
        bottomPos = new Vector3(0, -22.5f, 0);
        // This is read once. It lowers the top clamp limit in Update so that edge pointers stay
        // clear of the head node.
        headHeight = head.GetComponent<RectTransform>().rect.height;

        for (int i = 0; i < FruitManager.Instance.allPlayers.Count; i++)
        {
            GameObject obj = Instantiate(ReferencePool.Instance().pointer);
            obj.transform.parent = transform;
            allText.Add(FruitManager.Instance.allPlayers[i], obj);
            obj.transform.Find("Name").GetComponent<Text>().text = FruitManager.Instance.allPlayers[i].GetComponent<PlayerBase>().playerName;            
            obj.transform.Find("Circle").GetComponent<Image>().sprite = FruitManager.Instance.playerColor[FruitManager.Instance.allPlayers[i]];
            // The local player's pointer is matched by name. It hides its colour circle and keeps
            // its background centred.
            if (FruitManager.Instance.allPlayers[i].name == PlayerController.Instance.name)
            {
                obj.transform.Find("Circle").gameObject.SetActive(false);
                // 玩家的血量始终显示在面板中间
                TextMoveToCenter(obj.transform.Find("background"));
            }
        }   
        
        MessageManager.Instance().AddEventListener(GameEvent.Remove_CapacityText, RemoveCapacityText);
        MessageManager.Instance().AddEventListener(GameEvent.Update_CapacityText, UpdateCapacityText);
        MessageManager.Instance().AddEventListener(GameEvent.Add_Player, AddCapacityText);        
    }

    private void OnDestroy()
    {
        MessageManager.Instance().RemoveEventListener(GameEvent.Remove_CapacityText, RemoveCapacityText);
        MessageManager.Instance().RemoveEventListener(GameEvent.Update_CapacityText, UpdateCapacityText);
        MessageManager.Instance().RemoveEventListener(GameEvent.Add_Player, AddCapacityText);    
    }

	// Update is called once per frame
	void Update ()
    {
        foreach (GameObject itemPlayer in FruitManager.Instance.allPlayers)
        {
            if(allText.ContainsKey(itemPlayer))
            {
                // Setting transObj's world position to the screen point and reading back
                // localPosition converts it into coordinates that the checks below treat as a 1080
                // by 1920 canvas centred on zero.
                screenPos = Camera.main.WorldToScreenPoint(itemPlayer.transform.position) + offset;
                transObj.position = screenPos;                     
                posX = transObj.localPosition.x;
                posY = transObj.localPosition.y;

                // Off-canvas players are clamped to 90% of each half extent, so x 700 becomes 486.
                // The top limit is (960 - headHeight) * 0.9. The circle is then shown and the
                // background shifted down.
                if (posX < -tempW * 0.5f || posX > tempW * 0.5f || posY < -tempH * 0.5f || posY > tempH * 0.5f)
                {                    
                    posX = Mathf.Clamp(posX, -tempW / 2 * .9f, tempW / 2 * .9f);
                    posY = Mathf.Clamp(posY, -tempH / 2 * .9f, (tempH / 2 - headHeight) * .9f);

                    allText[itemPlayer].transform.Find("Circle").gameObject.SetActive(true);
                    TextMoveToBottom(allText[itemPlayer].transform.Find("background"));
                }
                else if (GlobalManager.Instance.gameMode != GameMode.Team)
                {
                    allText[itemPlayer].transform.Find("Circle").gameObject.SetActive(false);
                    TextMoveToCenter(allText[itemPlayer].transform.Find("background"));
                }

                allText[itemPlayer].transform.localPosition = new Vector3(posX, posY);
            }            
        }
    }
    
    private void RemoveCapacityText(EventData eventData)
    {
        // Args1 must already be a key in allText. In team mode the hidden entry stays so that
        // AddCapacityText can reactivate it. Otherwise it is dropped and Update stops moving it.
        allText[(GameObject)eventData.Args1].gameObject.SetActive(false);

        if (GlobalManager.Instance.gameMode != GameMode.Team)
        {
            allText.Remove((GameObject)eventData.Args1);
        }
    }

    private void UpdateCapacityText(EventData eventData)
    {
        // The local player, matched by name, also drives playerCapacity. Both the shown texts and
        // Args2's string form must be accepted by float.Parse.
        if(((GameObject)eventData.Args1).name == PlayerController.Instance.gameObject.name)
        {
            TextRolling(playerCapacity, float.Parse(playerCapacity.text), float.Parse(eventData.Args2.ToString()), 0.3f);
        }

        if (allText.ContainsKey((GameObject)eventData.Args1))
        {            
            // This rolls the first Text under the pointer's background from its shown value to the
            // new one, with 0.3 passed as the last argument.
            Text t = allText[(GameObject)eventData.Args1].transform.Find("background").GetComponentInChildren<Text>();
            TextRolling(t, float.Parse(t.text), float.Parse(eventData.Args2.ToString()), 0.3f);
        }
    }

    private void AddCapacityText(EventData eventData)
    {
        // Outside team mode, a new pointer is keyed by Args1, so Args1 must not already be in
        // allText. Only the colour circle is set, not the name.
        if (GlobalManager.Instance.gameMode != GameMode.Team)
        {
            GameObject pointer = Instantiate(ReferencePool.Instance().pointer);
            pointer.transform.parent = transform;
            allText.Add((GameObject)eventData.Args1, pointer);
            pointer.transform.Find("Circle").GetComponent<Image>().sprite = FruitManager.Instance.playerColor[(GameObject)eventData.Args1];
        }
        else if (allText.ContainsKey((GameObject)eventData.Args1))
        {
            allText[(GameObject)eventData.Args1].SetActive(true);
        }        
    }

    private void TextMoveToCenter(Transform trans)
    {
        trans.localPosition = Vector3.zero;
    }

    private void TextMoveToBottom(Transform trans)
    {
        trans.localPosition = bottomPos;
    }
}
