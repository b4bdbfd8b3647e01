/*
 * Static helpers for building Resources paths from indices, instantiating prefabs and sprites
 * loaded from Resources, drawing distinct random integers, and wrapping delayed callbacks as
 * coroutines to pass to StartCoroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public static class Tool
{
    public static string NumberToIndex(int num)
    {
        // Pads to at least three digits: 7 gives "007", while 1234 stays "1234".
        return string.Format("{0:D3}", num);
    }

    public static GameObject InstantiatePrefab(string path)
    {
        UnityEngine.Object item = Resources.Load(path);
        GameObject go = UnityEngine.Object.Instantiate(item) as GameObject;
        return go;
    }

    public static List<GameObject> InstantiatePrefabs(string path, int num)
    {
        List<GameObject> list = new List<GameObject>();
        for (int i = 0; i < num; i++)
        {
            // Unpadded suffix: path "Enemy" with num 3 loads Enemy0, Enemy1 and Enemy2.
            list.Add(InstantiatePrefab(path + i.ToString()));
        }
        return list;
    }
    public static List<GameObject> InstantiateWeaponPrefabs(string path, int num)
    {
        List<GameObject> list = new List<GameObject>();
        for (int i = 0; i < num; i++)
        {
            // Uses the padded suffix instead, giving Weapon000, Weapon001 and so on.
            list.Add(InstantiatePrefab(path + NumberToIndex(i)));
        }
        return list;
    }
    /// <summary>
    /// 指定范围内生成不重复随机数数组
    /// </summary>
    /// <param name="min">随机数下限</param>
    /// <param name="max">随机数上限</param>
    /// <param name="count">生成随机数个数</param>
    /// <returns>生成的随机数组</returns>
    public static int[] GetRandomNumbersArray(int min, int max, int count)
    {
        // The int overload of Random.Range excludes max, so only max - min distinct values exist;
        // asking for more returns null instead of looping forever. For example, min 0 and max 5
        // allow a count of up to 5.
        if (count > max-min || max < min)
        {
            return null;
        }
        int[] resultArray = new int[count];
        HashSet<int> arrayHashSet = new HashSet<int>();
        // Repeated draws are absorbed by the set, so the loop runs until count distinct values are
        // held.
        while (arrayHashSet.Count < count)
        {
            arrayHashSet.Add(UnityEngine.Random.Range(min, max));
        }
        arrayHashSet.CopyTo(resultArray);
        return resultArray;
    }

    /// <summary>
    /// Arguments are bound when the coroutine object is created; the action runs once, after the
    /// delay, once the coroutine has been started with StartCoroutine.
    /// </summary>
    public static IEnumerator DelayToInvoke(Action<int> action,int num, float delaySeconds)
    {
        yield return new WaitForSeconds(delaySeconds);
        action.Invoke(num);
    }
    public static IEnumerator DelayToInvoke(Action<Item.ItemType, GameObject, bool> action, Item.ItemType type,GameObject go,bool isPS, float delaySeconds)
    {
        yield return new WaitForSeconds(delaySeconds);
        action.Invoke(type, go, isPS);
    }
    public static IEnumerator DelayToInvoke(Action<Sprite> action, Sprite color, float delaySeconds)
    {
        yield return new WaitForSeconds(delaySeconds);
        action.Invoke(color);
    }

    public static IEnumerator DelayToInvoke(Action<EventData> action, EventData eventData, float delaySeconds)
    {
        yield return new WaitForSeconds(delaySeconds);
        action.Invoke(eventData);
    }

    public static Sprite GetSpriteByPath(string path)
    {
        Texture2D texture = Resources.Load(path) as Texture2D;
        // The sprite spans the whole texture, with its pivot at the centre.
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        return sprite;
    }

    public static List<Sprite> GetSpritesByPath(string path, int num)
    {
        List<Sprite> list = new List<Sprite>();
        for (int i = 0; i < num; i++)
        {
            // Numbered like InstantiatePrefabs: the path plus an unpadded index.
            Texture2D texture = Resources.Load(path + i.ToString()) as Texture2D;
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            list.Add(sprite);
        }
        return list;
    }

}
