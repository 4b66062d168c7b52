/*
 * A game state that adds no members to TelreTro.GameState.
 */
namespace KitchenParadise.Presentation.InGame
{
    public class Popup_NewRecipeNotification : TelreTro.GameState
    {
    }
}
