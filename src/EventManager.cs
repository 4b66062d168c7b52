using System.Collections.Generic;

public class EventManager : Service
{
    private readonly List<EventListener> listeners = new List<EventListener>();

    /// <summary>
    /// Registering a listener again has no effect.
    /// </summary>
    public void Register(EventListener listener)
    {
        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    public void UnRegister(EventListener listener)
    {
        listeners.Remove(listener);
    }

    /// <summary>
    /// Reaches the listeners registered when it starts, even if one of them registers or
    /// unregisters another.
    /// </summary>
    public void Propagate(GameEvent evt, object sender)
    {
        foreach (var listener in listeners.ToArray())
        {
            listener.OnEvent(evt, sender);
        }
    }
}
