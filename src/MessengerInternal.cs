/*
 * A name gets a table entry with a null delegate when its first listener is about to be added; the
 * caller then combines the listener into that entry. OnListenerRemoved drops the entry once its
 * delegate has become null, so the table keeps no empty names. Removing from a name that is not in
 * the table throws a ListenerException. Broadcasting to such a name throws a BroadcastException
 * only in REQUIRE_LISTENER mode.
 */
using System;
using System.Collections.Generic;

public enum MessengerMode {
    DONT_REQUIRE_LISTENER,
    REQUIRE_LISTENER
}

/// <summary>
/// The table that all the Messenger classes share, one delegate per event name, and the checks
/// they run around adding, removing and broadcasting.
/// </summary>
static public class MessengerInternal {
    static public readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();
    /// <summary>
    /// With this mode, a broadcast to a name nobody listens to passes OnBroadcasting without an
    /// error.
    /// </summary>
    static public readonly MessengerMode DEFAULT_MODE = MessengerMode.DONT_REQUIRE_LISTENER;

    static public void OnListenerAdding(string eventType, Delegate listenerBeingAdded)
    {
        // This only makes sure the key exists. An existing entry is left as it is, so a second
        // listener is added to the same delegate.
        if (!eventTable.ContainsKey(eventType))
        {
            eventTable.Add(eventType, null);
        }
    }

    static public void OnListenerRemoving(string eventType, Delegate listenerBeingRemoved)
    {
        if (!eventTable.ContainsKey(eventType))
        {
            throw new ListenerException("Removing a listener of \"" + eventType + "\", which has none.");
        }
    }

    static public void OnListenerRemoved(string eventType)
    {
        // Precondition: the name is in the table, as OnListenerRemoving checks; otherwise this
        // indexer throws a KeyNotFoundException.
        if (eventTable[eventType] == null)
        {
            eventTable.Remove(eventType);
        }
    }

    static public void OnBroadcasting(string eventType, MessengerMode mode)
    {
        if (mode == MessengerMode.REQUIRE_LISTENER && !eventTable.ContainsKey(eventType))
        {
            throw new BroadcastException("Broadcasting \"" + eventType + "\", which has no listener.");
        }
    }

    /// <summary>
    /// Gives back the exception without throwing it, so the caller throws it where it knows the
    /// signature did not match.
    /// </summary>
    static public BroadcastException CreateBroadcastSignatureException(string eventType)
    {
        return new BroadcastException("Broadcasting \"" + eventType + "\" with a signature its listeners do not take.");
    }
}

public class BroadcastException : Exception {
    public BroadcastException(string msg) : base(msg) { }
}

public class ListenerException : Exception {
    public ListenerException(string msg) : base(msg) { }
}
