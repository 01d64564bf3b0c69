/*
 * Keeps one multicast delegate per message name in a static table. AddListener appends a handler
 * with Delegate.Combine, and RemoveListener takes it out and drops the name once nothing is left.
 * Broadcast looks the delegate up and calls it only if it has the requested signature. Because the
 * table is static, listeners stay registered until they are removed.
 */
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

/// <summary>
/// Messages by name between the scripts. A listener runs once for each time it was added; a message
/// nobody listens to does nothing.
/// </summary>
public static class Messenger
{
    private static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Callback handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T>(string eventType, Callback<T> handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T, U>(string eventType, Callback<T, U> handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T, U, V>(string eventType, Callback<T, U, V> handler)
    {
        Add(eventType, handler);
    }

    public static void RemoveListener(string eventType, Callback handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T>(string eventType, Callback<T> handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T, U, V>(string eventType, Callback<T, U, V> handler)
    {
        Remove(eventType, handler);
    }

    public static void Broadcast(string eventType)
    {
        // The as cast gives null when the stored listeners have another signature, so a Broadcast
        // with the wrong argument types runs nothing and raises no error.
        Callback callback = Get(eventType) as Callback;
        if (callback != null)
        {
            // Listeners run in the order they were added; adding or removing listeners during the
            // call doesn't change this call, since the delegate taken above is immutable.
            callback();
        }
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        Callback<T> callback = Get(eventType) as Callback<T>;
        if (callback != null)
        {
            callback(arg1);
        }
    }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
    {
        Callback<T, U> callback = Get(eventType) as Callback<T, U>;
        if (callback != null)
        {
            callback(arg1, arg2);
        }
    }

    public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3)
    {
        Callback<T, U, V> callback = Get(eventType) as Callback<T, U, V>;
        if (callback != null)
        {
            callback(arg1, arg2, arg3);
        }
    }

    private static void Add(string eventType, Delegate handler)
    {
        // Combining with a null current value just gives the handler; combining with a listener of
        // another Callback type throws ArgumentException, so each name keeps one signature.
        eventTable[eventType] = Delegate.Combine(Get(eventType), handler);
    }

    private static void Remove(string eventType, Delegate handler)
    {
        // Delegate.Remove takes out only the last matching registration, so a handler added twice
        // needs two removals; a handler never added leaves the list unchanged.
        Delegate rest = Delegate.Remove(Get(eventType), handler);
        if (rest == null)
        {
            eventTable.Remove(eventType);
        }
        else
        {
            eventTable[eventType] = rest;
        }
    }

    private static Delegate Get(string eventType)
    {
        Delegate d;
        eventTable.TryGetValue(eventType, out d);
        return d;
    }
}
