using System;
using UnityEngine;

/// <summary>
/// Receives the events that an animation clip fires on this object and hands each event's string
/// (a voice label, for example) to the callback set by the owner. With no callback set, events are
/// ignored.
/// </summary>
public class EventRegister : MonoBehaviour
{
    public Action<string> callback;

    /// <summary>
    /// Called by the Animator for an animation event whose function is "OnEvent".
    /// </summary>
    public void OnEvent(string eventName)
    {
        if (callback != null)
        {
            callback(eventName);
        }
    }
}
