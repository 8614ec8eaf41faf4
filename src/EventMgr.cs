/*
 * A global event bus keyed by name. Each name holds one multicast delegate, and firing an event
 * calls its handlers in the order they were added, passing the one param.
 */
using System.Collections.Generic;

public class EventMgr
{
    private static Dictionary<string, EventCallBack> mHandlers = new Dictionary<string, EventCallBack>();

    public static void AddEventHandler(string eventName, EventCallBack handler)
    {
        EventCallBack handlers;
        mHandlers.TryGetValue(eventName, out handlers);
        // Adding to a null delegate yields the handler itself, so a first registration needs no
        // special case. Adding the same handler twice makes it run twice.
        mHandlers[eventName] = handlers + handler;
    }

    public static void RemoveEventHandler(string eventName, EventCallBack handler)
    {
        EventCallBack handlers;
        if (mHandlers.TryGetValue(eventName, out handlers)) {
            // Removing the last handler leaves a null entry, which FireEvent checks for.
            mHandlers[eventName] = handlers - handler;
        }
    }

    public static void FireEvent(string eventName, object param)
    {
        EventCallBack handlers;
        if (mHandlers.TryGetValue(eventName, out handlers) && handlers != null) {
            handlers(param);
        }
    }
}
