/// <summary>
/// Base type of the events EventManager.Propagate passes; it carries no data.
/// </summary>
public class GameEvent
{
}
