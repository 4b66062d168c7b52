/*
 * A game state that holds the presenter for the shop's item page.
 */
using KitchenParadise.Adapters;

public class State_Shop : TelreTro.GameState
{
    public ShopItemsPresenter shopItemPage;
}
