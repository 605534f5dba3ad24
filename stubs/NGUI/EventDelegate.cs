// Stand-in for NGUI's EventDelegate: a callback kept in a list, run by Execute, one-shot ones removed after they run.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    public bool oneShot = false;
    Callback mCallback;

    public EventDelegate(Callback call) { mCallback = call; }

    public bool Execute()
    {
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        // A null list gives null here without any log, unlike NGUI, which logs a warning before
        // returning null.
        if (list == null) return null;
        foreach (EventDelegate del in list)
            if (del != null && del.mCallback == callback) return del;
        EventDelegate ed = new EventDelegate(callback);
        ed.oneShot = oneShot;
        list.Add(ed);
        return ed;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                del.Execute();
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            ++i;
        }
    }
}
