/*
 * Keeps inactive copies of prefabs in lists keyed by instance name and hands them out again before
 * instantiating new ones. The shared instance is dropped when the Clear_Pool event is dispatched,
 * so the next Instance() call starts with an empty pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPool
{

    Dictionary<string, List<GameObject>> pool;

    public GameObjectPool()
    {
        pool = new Dictionary<string, List<GameObject>>();
    }
    
    private static GameObjectPool instance;
    public static GameObjectPool Instance()
    {
        if (instance == null)
        {
            instance = new GameObjectPool();
            MessageManager.Instance().AddEventListener(GameEvent.Clear_Pool,ClearGameObjectPool);
        }
        return instance;
    }

    
    private static EventListenerDelegate dt;
    static void ClearGameObjectPool(EventData eventData)
    {
        instance = null;
    }
    public GameObject GetGameObjectFromPool(GameObject go, Vector3 position, Transform parent = null)
    {
       
        // Unity names an instantiated copy after its prefab with "(Clone)" appended, so this key
        // matches go.name of the objects later passed to ReturnGameObjectIntoPool.
        string key = go.name + "(Clone)";
        GameObject _go;

        if (pool.ContainsKey(key) && pool[key].Count > 0)
        {
            // Reuse is first in, first out: the object returned earliest goes out first.
            _go = pool[key][0];
            pool[key].RemoveAt(0);
        }
        else if (pool.ContainsKey(key) && pool[key].Count <= 0)
        {
            _go = GameObject.Instantiate(go, position, Quaternion.identity);
        }
        else
        {
            _go = GameObject.Instantiate(go, position, Quaternion.identity);
            pool.Add(key, new List<GameObject>());
        }
        _go.SetActive(true);
        if (parent != null)
        {
            _go.transform.parent = parent;
        }
        // Applied as local position after reparenting, so with a parent the position is relative
        // to it.
        _go.transform.localPosition = position;
        return _go;
    }

    public void ReturnGameObjectIntoPool(GameObject go)
    {
        // Only names already created as keys by GetGameObjectFromPool have a list here.
        string key = go.name;
        pool[key].Add(go);
        go.SetActive(false);
    }
	
}
