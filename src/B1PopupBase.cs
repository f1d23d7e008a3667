/*
 * Abstract base for lobby popups. Subclasses implement the lifecycle (Enter, Leave, Pause, Resume)
 * and the UpdateUI and Update hooks, while LateUpdate is an optional override. The three Invoke
 * methods forward a dfControl to the click, focus and tab-index events, and each one calls its
 * event only when at least one handler is subscribed.
 */
using UnityEngine;

public abstract class B1PopupBase
{
    public B1PopupBase Parent;
    public string PopupName;
    public delegate void SlotEvent(dfControl control);
    public event SlotEvent OnCallbackClick = null;
    public event SlotEvent OnCallbackFocus = null;
    public event SlotEvent OnCallbackTabIndexChange = null;

    public abstract void Enter();
    public abstract void Leave();
    public abstract void Pause(bool invisible = false);
    public abstract void Resume();

    public abstract void UpdateUI();
    public abstract void Update();

    /// <summary>
    /// The name is kept in PopupName, which subclasses use as the key when they ask the lobby for
    /// their panel or close themselves.
    /// </summary>
    public B1PopupBase(string name) { this.PopupName = name; }

    public void InvokeSlotEventClick(dfControl control)
    {
        // Without this check, raising an event with no subscribers would throw a
        // NullReferenceException.
        if (null != OnCallbackClick)
        {
            OnCallbackClick(control);
        }
    }

    public void InvokeSlotEventFocus(dfControl control)
    {
        if (null != OnCallbackFocus)
        {
            OnCallbackFocus(control);
        }
    }

    public void InvokeTabIndexChange(dfControl control)
    {
        if (null != OnCallbackTabIndexChange)
        {
            OnCallbackTabIndexChange(control);
        }
    }

    public virtual void LateUpdate()
    {
    }
}
