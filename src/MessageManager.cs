using System;
using System.Collections.Generic;

//创建消息管理器
public class MessageManager
{
    private static MessageManager instance;     //私有静态对象，里面存放唯一实例
    //创建事件队列
    private Dictionary<GameEvent, List<EventListenerDelegate>> listeners = new Dictionary<GameEvent, List<EventListenerDelegate>>();//事件名(GameEvent)--方法(IEventListener)队列

    //创建静态方法返回消息管理器对象自身
    public static MessageManager Instance()
    {
        if (instance == null)       //instance存储了创建出来的唯一实例，当它是空的时候，开始创建消息管理器对象。
        {
            instance = new MessageManager();    //创建消息管理器对象
        }
        return instance;    //取instance值返回给方法
    }
    public void AddEventListener(GameEvent eventType, EventListenerDelegate listener)//方法:添加事件(参数(当前事件名，方法))
    {
        // A list is created for each event type the first time it is used; registering the same
        // delegate twice makes it run twice.
        if (!listeners.ContainsKey(eventType))//如果不包含此事件(以key值存储事件名，以value值存储方法)
        {
            List<EventListenerDelegate> u = new List<EventListenerDelegate>();//实例化一个事件集合
            listeners.Add(eventType, u);//存(参数(时间名，新建方法集))
        }
        listeners[eventType].Add(listener);//存相应时间名中的方法
    }//创建加入事件队列:有相应事件名则加入对应方法，否则加入事件名和对应方法

    public void RemoveEventListener(GameEvent eventType, EventListenerDelegate listener)//方法:删除事件(参数(事件名，方法))
    {
        // Throws KeyNotFoundException if no listener was ever added for eventType.
        listeners[eventType].Remove(listener);//删
    }

    public void Dispatcher(EventData evt)//方法:传递信息(参数监听到的信息(EventData类型))
    {
        List<EventListenerDelegate> tempListeners;//创建监听集合
        // Events with no registered listeners are ignored without error.
        if (listeners.TryGetValue(evt.Type, out tempListeners))//TryGetValue:获取相应的值(参数(Key值，out value输出值))
        {
            // A copy is walked, so a listener that adds or removes listeners for the same event
            // during dispatch shifts none of the others.
            tempListeners = new List<EventListenerDelegate>(tempListeners);
            for (int i = 0; i < tempListeners.Count; i++)//遍历方法集合
            {
                try//尝试执行以下语句:
                {
                    (tempListeners[i])(evt);//方法集合中的第i个方法是什么，就执行什么方法(参数(监听到的信息))
                }
                catch (Exception e)//Exception:处理程序执行期间可能会出现的各种常见错误
                {//捕获到的错误等于"错误"
                    Console.WriteLine("{0}", e.Message);
                    // The message is logged and the exception rethrown, so listeners after the
                    // failing one are not called.
                    throw;//抛出异常
                }//catch与try搭配使用，这是当try中出现“该处理事件的处理程序的参数与当前处理程序所要求的参数不符”时的处理方式。
            }
        }
    }
}
