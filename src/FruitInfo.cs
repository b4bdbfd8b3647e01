/*
 * Maps each fruit type to a display color. The colors are authored as a serializable array on an
 * asset, and SetColorDictionary copies them into a lookup once after loading. A duplicate type in
 * the array, or a second call, throws on Dictionary.Add.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 刀形水果颜色
/// </summary>
[System.Serializable]
public class FruitInfo : ScriptableObject
{
    [System.Serializable]
    public enum FruitType
    {
        Apple,
        Kiwi,
        Lemon,
        Orange,
        Peniapple,
        Pomegranate,
        Quince,
        Watermelon,
        /// <summary>
        /// Max ends the list, so its integer value, 8, equals the number of fruit types.
        /// </summary>
        Max
    }

    [System.Serializable]
    public struct FruitColor
    {
        public FruitType type;
        public Color color;
    }

    public FruitColor[] AllFruitColor;

    public Dictionary<FruitType, Color> ColorDic = new Dictionary<FruitType, Color>();

    public void SetColorDictionary()
    {
        foreach (var current in AllFruitColor)
        {
            ColorDic.Add(current.type, current.color);
        }
    }
}
