/*
 * Routes game events to handlers registered per GAME_EVENT_ID. RegisterEventHandle builds one
 * EVENT_DEFINE per id, which combines its handlers into one multicast delegate. PushEvent wraps
 * that definition and the string parameters into an EVENT and queues it. Tick is called once per
 * frame and invokes the queued handlers, so handlers never run during PushEvent itself. Events
 * pushed for an id with no definition are dropped, so registration must come first.
 */
using System.Collections.Generic;
using System;

public class CEventSystem
{
    public delegate void EventHandler( GAME_EVENT_ID gameEventId, List<string> vParam );

    // 处理器方案
    // 这里是用中断处理器的方法
    private const uint WORK_STEP = 2;				// 消息处理时间间隔
    private uint m_dwLastTickCount;					// 上次事件处理时间 
    static readonly CEventSystem instance = new CEventSystem();
    public static CEventSystem Instance { get { return instance; } }

    // 事件管理类
    Dictionary<GAME_EVENT_ID, EVENT_DEFINE> allEventHandlers = new Dictionary<GAME_EVENT_ID, EVENT_DEFINE>();
    // 延迟加载的事件信息
    List<EVENT> delayEvtList = new List<EVENT>();
    // 立即发送的事件信息
    List<EVENT> quickEvtList = new List<EVENT>();

    // 对Event信息的处理器 每帧进行调用
    public void Tick()
    {
        // 每次事件处理中如果累计时间超过规定时间时,事件将跳出处理流程
        if (delayEvtList.Count != 0)
        {
            uint dwCur = GameProcedure.s_pTimeSystem.GetTickCount();
            uint dwPass = dwCur - m_dwLastTickCount;
            // 间隔
            if (dwPass >= WORK_STEP)
            {
                m_dwLastTickCount = dwCur;
                try
                {
                    // Only the head of the delayed queue is dispatched on a given call; it is then
                    // removed, whether its handler succeeds or throws.
                    EVENT evt = delayEvtList[0];
                    if (evt.eventDefine.FuncNotify == null)
                    {
                        LogManager.LogWarning("evt.eventDefine.FuncNotify " + "evt.eventDefine.idEvent " + evt.eventDefine.idEvent);
                    }
                    else
                        evt.eventDefine.FuncNotify(evt.eventDefine.idEvent, evt.Params);
                    delayEvtList.RemoveAt(0);
                }
                catch (Exception ex)
                {
                    LogManager.LogError(ex.ToString());
                    delayEvtList.RemoveAt(0);
                }
            }
        }
        if (quickEvtList.Count == 0)
        {
            return;
        }

        try
        {
            // Handlers run in push order. Removing from a List invalidates its enumerator, so a
            // fresh one is taken after each removal and iteration restarts at the new head. Events
            // that a handler pushes during this loop are therefore dispatched in the same Tick.
            List<EVENT>.Enumerator enumerator = quickEvtList.GetEnumerator();
            while (enumerator.MoveNext())
            {
                EVENT evt = enumerator.Current;
                if (evt.eventDefine.FuncNotify != null)
                {
                    evt.eventDefine.FuncNotify(evt.eventDefine.idEvent, evt.Params);
                }
                // 无论执行成功与否,都移除该项
                quickEvtList.Remove(evt);
                // EVENT keeps reference equality, so the Remove above deletes exactly the entry
                // just handled, which is the head.
                enumerator = quickEvtList.GetEnumerator();
            }
        }
        catch (Exception ex)
        {
            LogManager.LogError(ex.ToString());
            // One throwing handler discards every event still queued, not just the failing one.
            quickEvtList.Clear();
        }
    }

    //注册事件处理
    public void RegisterEventHandle(GAME_EVENT_ID eventId, CEventSystem.EventHandler funHandle)
    {
        if (allEventHandlers.ContainsKey(eventId))
        {
            allEventHandlers[eventId].RegistEvent(funHandle);
        }
        else
        {
            // New definitions always use the non-delayed constructor, so their events go to the
            // quick queue unless delayProcess is set elsewhere.
            allEventHandlers[eventId] = new EVENT_DEFINE(eventId);
            allEventHandlers[eventId].RegistEvent(funHandle);
        }
    }

    //取消注册事件处理
    public void UnRegistEventHandle(GAME_EVENT_ID eventId, CEventSystem.EventHandler funHandle )
    {
        if (allEventHandlers.ContainsKey(eventId))
        {
            allEventHandlers[eventId].UnRegistEvent(funHandle);
        }        
    }

    public void PushEvent(GAME_EVENT_ID eventEvent, List<string> vParam)
    {
        if (allEventHandlers.ContainsKey(eventEvent))
        {
            EVENT evt = new EVENT();
            // The EVENT holds the shared definition, not a copy of its delegate, so FuncNotify is
            // read at dispatch time: a handler added or removed between PushEvent and Tick is
            // included or left out.
            evt.eventDefine = allEventHandlers[eventEvent];
            // The list is stored as given, so changing it after pushing changes what handlers
            // receive.
            evt.Params = vParam;
            if (!allEventHandlers[eventEvent].delayProcess)
            {
                quickEvtList.Add(evt);
            }
            else
            {
                delayEvtList.Add(evt);
            }
        }
    }
    public void PushEvent(GAME_EVENT_ID eventEvent, string param)
    {
        List<string> vParam = new List<string>();
        vParam.Add(param);
        PushEvent(eventEvent, vParam);
    }
    public void PushEvent(GAME_EVENT_ID eventEvent, string param1, string param2)
    {
        List<string> vParam = new List<string>();
        vParam.Add(param1);
        vParam.Add(param2);
        PushEvent(eventEvent, vParam);
    }
    public void PushEvent(GAME_EVENT_ID eventEvent, int param)
    {
        List<string> vParam = new List<string>();
        vParam.Add(Convert.ToString(param));
        PushEvent(eventEvent, vParam);
    }
    public void PushEvent(GAME_EVENT_ID eventEvent, float param)
    {
        List<string> vParam = new List<string>();
        // Convert.ToString uses the current culture, so handlers must parse with the same culture;
        // it decides whether 1.5 is written with a dot or a comma.
        vParam.Add(Convert.ToString(param));
        PushEvent(eventEvent, vParam);
    }

    public void PushEvent(GAME_EVENT_ID eventEvent, float param1, float param2, float param3)
    {
        List<string> vParam = new List<string>();
        vParam.Add(Convert.ToString(param1));
        vParam.Add(Convert.ToString(param2));
        vParam.Add(Convert.ToString(param3));
        PushEvent(eventEvent, vParam);
    }
    public void PushEvent(GAME_EVENT_ID eventEvent)
    {
        List<string> vParam = new List<string>();
        PushEvent(eventEvent, vParam);
    }
}

public class EVENT
{
    public EVENT_DEFINE eventDefine ;
    List<string> lParams = new List<string>();               // 输入参数
    public EVENT()
    {
    }
    //输入参数
    public List<string> Params
    {
        get { return lParams; }
        set { lParams = value; }
    }
}

//事件定义
public class EVENT_DEFINE
{
    public GAME_EVENT_ID idEvent;         // 事件ID
    public bool delayProcess;           // 延迟加载
    /// <summary>
    /// handlerList mirrors the handlers combined into funcHandler and is used to detect duplicates.
    /// </summary>
    List<CEventSystem.EventHandler> handlerList;
    CEventSystem.EventHandler funcHandler;

    public EVENT_DEFINE(GAME_EVENT_ID id)
        : this(id, false)
    {
    }
    public EVENT_DEFINE(GAME_EVENT_ID id, bool delay)
    { 
        idEvent = id;
        delayProcess = delay;
    }

    //事件通知
    public CEventSystem.EventHandler FuncNotify { get { return funcHandler; } }

    //注册事件处理
    public void RegistEvent(CEventSystem.EventHandler evtHandler )
    {
        if (handlerList != null)
        {
            // Delegate equality compares target and method, so the same method of the same object
            // is ignored on a second registration, even through a new delegate instance.
            if (!handlerList.Contains(evtHandler))
            {
                handlerList.Add(evtHandler);
                funcHandler += evtHandler;
            }
        }
        else
        {
            handlerList = new List<CEventSystem.EventHandler>();
            handlerList.Add(evtHandler);
            funcHandler += evtHandler;
        }
    }

    //取消注册事件处理
    public void UnRegistEvent(CEventSystem.EventHandler evtHandler )
    {
        if (handlerList != null)
        {
            if (handlerList.Contains(evtHandler))
            {
                handlerList.Remove(evtHandler);
            }
            // Subtracting a delegate that was never combined leaves funcHandler unchanged;
            // removing the last handler makes it null, which Tick checks before invoking.
            funcHandler -= evtHandler;
        }
    }
}
