/// <summary>
/// Base class for a lobby screen. It stores a name and an optional parent lobby and passes slot
/// clicks, focus changes and tab-index changes to subscribers through three events. Each subclass
/// must implement the enter, leave, pause, resume, UI refresh and per-frame update steps.
/// </summary>
public abstract class B1LobbyBase
{
    public delegate void SlotEvent(dfControl control);

	public B1LobbyBase Parent = null;
	public string LobbyName = null;

    public event SlotEvent OnCallbackClick;
    public event SlotEvent OnCallbackFocus;
    public event SlotEvent OnCallbackTabIndexChange;   

    /// <summary>
    /// The null check matters because raising an event with no subscribers attached would throw a
    /// NullReferenceException.
    /// </summary>
    public void InvokeSlotEventClick(dfControl control)
    {
        if (OnCallbackClick != null)
        {
            OnCallbackClick(control);
        }
    }

    public void InvokeSlotEventFocus(dfControl control)
    {
        if (OnCallbackFocus != null)
        {
            OnCallbackFocus(control);
        }
    }

    public void InvokeTabIndexChange(dfControl control)
    {
        if (OnCallbackTabIndexChange != null)
        {
            OnCallbackTabIndexChange(control);
        }
    }

    public B1LobbyBase(string name)
	{
		LobbyName = name;
	}

	public abstract void Enter();
	public abstract void Leave();
	public abstract void Pause(bool invisible = false);
	public abstract void Resume();
	public abstract void UpdateUI();
	public abstract void Update();

	public virtual void LateUpdate() { }
}
