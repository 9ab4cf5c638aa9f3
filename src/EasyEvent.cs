/*
 * Holds a UnityEvent so callers can fire its listeners through InvokeEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class EasyEvent : MonoBehaviour
{
    public UnityEvent CustomEvent = new UnityEvent();

    public void InvokeEvent()
    {
        CustomEvent.Invoke();
    }
}
