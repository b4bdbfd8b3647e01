/*
 * Declares the main-menu pages and the states and kinds of notices.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public enum Page
{
    Main,
    Equipment,
    Mode,
    Store,
    Info,
    Rank,
    /// <summary>
    /// Max comes after six pages, so its value is 6.
    /// </summary>
    Max,
}

public enum NoticeState
{
    NoticeInit,
    NoticeEnd,
    Gift,
    HW,
}

public enum NoticeType
{
    Common,
    Discounts,
}
