/*
 * Carries one event's type plus up to two untyped arguments for listeners to read back; with the
 * first constructor Args2 stays null.
 */
using System;
using UnityEngine;

//创建了一个事件数据类,这个类确定传递数据有事件类型message(决定用哪一方法)和传值message(可以存取任意类型数据)。
public class EventData
{
    private GameEvent type;//事件类型
    /// <summary>
    /// Stored as object, so a listener casts back to whatever type the sender put in, and value
    /// types arrive boxed.
    /// </summary>
    protected object args1;
    protected object args2;

    public EventData(GameEvent type, object mes1 = null)//构造函数();没写默认为空;
    {
        this.Type = type;
        this.Args1 = mes1;
    }
    public EventData(GameEvent type, object mes1 = null, object mes2 = null)//构造函数();没写默认为空;
    {
        this.Type = type;
        this.Args1 = mes1;
        this.Args2 = mes2;
    }
    public GameEvent Type { set { type = value; } get { return this.type; } }//属性,外连通道
    public object Args1 { set { args1 = value; } get { return this.args1; } }//属性
    public object Args2 { set { args2 = value; } get { return this.args2; } }//属性
}
