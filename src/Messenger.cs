/*
 * A string-named event bus with type checks, for listeners that take zero to three arguments. All
 * four classes point at the same MessengerInternal.eventTable, so each event name holds one
 * delegate chain of one signature. AddListener combines a handler into that chain, RemoveListener
 * takes it out, and Broadcast invokes the whole chain synchronously on the caller.
 * MessengerInternal is called before each change and before each broadcast.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//no parameters
public static class Messenger {
    /// <summary>
    /// Dictionary is a reference type, so this field and those of the generic classes share one
    /// table. An event added as Callback&lt;string&gt; and broadcast here fails the type check.
    /// </summary>
    static private Dictionary<string, System.Delegate> eventTable = MessengerInternal.eventTable;
   
    //No parameters
    static public void AddListener(string eventType, Callback handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        // Reading with the indexer needs an entry for eventType to exist by now, because
        // Dictionary throws on a missing key. Adding to a null entry leaves just the handler, and
        // an entry of another delegate type makes the cast throw.
        eventTable[eventType] = (Callback)eventTable[eventType] + handler;
    }

    static public void RemoveListener(string eventType, Callback handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        // Removing the last handler leaves null stored under the name.
        eventTable[eventType] = (Callback)eventTable[eventType] - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }

    static public void Broadcast(string eventType)
    {
        Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
    }

    static public void Broadcast(string eventType, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        System.Delegate d;
        // A name with no entry is skipped without error. An entry holding null or another delegate
        // type fails the as-cast and throws instead.
        if (eventTable.TryGetValue(eventType, out d))
        {
            Callback callback = d as Callback;
            if (callback != null)
            {
                // Handlers run in the order they were added, on the calling thread, before
                // Broadcast returns. An exception from one of them stops the rest.
                callback();
            }
            else
            {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }
}


//One parameters
public static class Messenger<T> {
    static private Dictionary<string, System.Delegate> eventTable = MessengerInternal.eventTable;
    //add listeners  
    static public void AddListener(string eventType, Callback<T> handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T>)eventTable[eventType] + handler;
    }

    static public void RemoveListener(string eventType, Callback<T> handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T>)eventTable[eventType] - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }

    static public void Broadcast(string eventType, T arg1)
    {
        // MessengerInternal.DEFAULT_MODE is used when the caller gives no mode.
        Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
    }

    static public void Broadcast(string eventType, T arg1, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        System.Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            // As in the parameterless class, a null entry or a differently typed entry leads to
            // the throw below.
            Callback<T> callback = d as Callback<T>;
            if (callback != null)
            {
                callback(arg1);
            }
            else
            {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }

}

//Two parameters
public static class Messenger<T, U> {
    static private Dictionary<string, System.Delegate> eventTable = MessengerInternal.eventTable;

    static public void AddListener(string eventType, Callback<T, U> handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T, U>)eventTable[eventType] + handler;
    }

    static public void RemoveListener(string eventType, Callback<T, U> handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T, U>)eventTable[eventType] - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }

    static public void Broadcast(string eventType, T arg1, U arg2)
    {
        Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);
    }

    static public void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        System.Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            Callback<T, U> callback = d as Callback<T, U>;
            if (callback != null)
            {
                callback(arg1, arg2);
            }
            else
            {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }

}

//Three parameters
public static class Messenger<T, U, V> {
    static private Dictionary<string, System.Delegate> eventTable = MessengerInternal.eventTable;

    static public void AddListener(string eventType, Callback<T, U, V> handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        // The same sharing and cast rules apply here: the name must not already be used with a
        // different argument list.
        eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] + handler;
    }

    static public void RemoveListener(string eventType, Callback<T, U, V> handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }

    static public void Broadcast(string eventType, T arg1, U arg2, V arg3)
    {
        Broadcast(eventType, arg1, arg2, arg3, MessengerInternal.DEFAULT_MODE);
    }

    static public void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        System.Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            Callback<T, U, V> callback = d as Callback<T, U, V>;
            if (callback != null)
            {
                callback(arg1, arg2, arg3);
            }
            else
            {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }

}
