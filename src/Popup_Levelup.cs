/// <summary>
/// A game state that adds no members to TelreTro.GameState.
/// </summary>
public class Popup_Levelup : TelreTro.GameState
{
}
