/*
 * Places one coloured marker per player under this UI object. ShowPoints must run first: it resets
 * colorDic and instantiates a point prefab for each player in allPlayers order. Each marker is
 * tinted with that player's colour and keyed by the player's transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PointCounter : MonoBehaviour
{    
    private int playerCount;

    Dictionary<Transform, Transform> colorDic;


    Vector3 delta;
    Vector2 screenPoint;

    // Use this for initialization
    void Start()
    {               
    }
    
    // Update is called once per frame
    void Update()
    {
    }


    public void ShowPoints()
    {
        colorDic = new Dictionary<Transform, Transform>();
        playerCount = FruitManager.Instance.allPlayers.Count;

        InstantiatePoints();
    }

    // UI
    private void InstantiatePoints()
    {
        UnityEngine.Object obj = Resources.Load("Prefabs/UI/point");

        for (int i = 0; i < playerCount; i++)
        {
            GameObject go = Instantiate(obj, transform) as GameObject;
            go.GetComponent<Image>().color = FruitManager.Instance.allPlayers[i].GetComponent<PlayerBase>().playerColor;            
            colorDic.Add(FruitManager.Instance.allPlayers[i].transform, go.transform);
        }
    }

    private void pointPostion()
    {
        foreach (GameObject item in FruitManager.Instance.allPlayers)
        {
            // Every current player must have been in allPlayers when ShowPoints ran, or the
            // colorDic lookup throws. The offset from the local player on the XZ plane is only
            // logged.
            delta = PlayerController.Instance.transform.position - item.transform.position;
            screenPoint = new Vector2(delta.x, delta.z);
            Debug.Log(screenPoint);
            colorDic[item.transform].position = Camera.main.WorldToScreenPoint(item.transform.position);
        }
    }
}
