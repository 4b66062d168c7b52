/*
 * Tests how a tutorial step set up on Popup_Tutorial changes the scene. The changes cover layout
 * and text, hidden objects, grants, paused waiting, highlighting of focusable and dragged objects,
 * timed advance, level conditions, shop scrolling and Back. xUnit makes a new class instance per
 * test, so each test gets a freshly loaded game from the field initializer. Steps are Tutorial
 * assets made in code and chained through next. Scene objects are spawned with a RectTransform so
 * their UI positions can be checked.
 */
using System;
using System.Linq;
using KitchenParadise.Adapters;
using KitchenParadise.Game.Core;
using KitchenParadise.Game.DishExperience.Base;
using KitchenParadise.Game.Gameplay;
using KitchenParadise.Presentation.InGame;
using TelreTro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Type = Tutorial.FocusableObject.Type;

public class TutorialTests
{
    readonly Game game = TestScene.Load();

    Popup_Tutorial Popup
    {
        // Reads the first popup in the game's list, which the tests treat as the tutorial popup.
        get { return (Popup_Tutorial)game.popups[0]; }
    }

    static Popup_Tutorial Open(Tutorial step)
    {
        return Base.gameManager.OpenPopup<Popup_Tutorial>().Setup(step);
    }

    static Tutorial Step(string id, Tutorial next = null)
    {
        var step = ScriptableObject.CreateInstance<Tutorial>();
        step.id = id;
        step.next = next;
        return step;
    }

    static T Spawn<T>(Action<T> set = null, Transform parent = null) where T : Component
    {
        // A RectTransform is added so that anchored UI positions apply to the spawned object.
        var gameObject = new GameObject(typeof(T).Name, typeof(RectTransform));
        gameObject.transform.SetParent(parent);
        // GetComponent is tried first because T can be RectTransform itself, which the constructor
        // already added.
        var component = gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
        set?.Invoke(component);
        return component;
    }

    static T Asset<T>() where T : ScriptableObject, new()
    {
        return ScriptableObject.CreateInstance<T>();
    }

    [Fact]
    public void SetupShowsWhatTheStepEnables()
    {
        // The recipe popup is added to the game's list so that OpenPopup can open it. Later the
        // step hides it.
        game.popups = game.popups.Append(Spawn<Popup_NewRecipeNotification>()).ToArray();
        var recipePopup = game.OpenPopup<Popup_NewRecipeNotification>();
        // Tagged "Hide" so that the step's hidden-object tags switch it off. The "Missing" tag
        // matches nothing and only logs a message.
        var hidden = new GameObject("Hidden") { tag = "Hide" };
        var convertorConfig = Asset<ConvertorConfig>();
        var convertor = Spawn<ConvertorPresenter>(c => c.convertorRef = convertorConfig);
        // The grant adds 3 to the pan's count of 1, for the asserted 4.
        game.player.inventory["pan"] = 1;
        game.player.inventory["knife"] = 2;
        var step = Step("t");
        step.background.activate = step.background.tapToGo = true;
        step.textArea.activate = step.textArea.nextLabel = step.textArea.flip = true;
        step.textArea.anchor = Tutorial.Anchor.Top;
        step.textArea.rectangle = new Rect(10, 20, 300, 200);
        step.textArea.Text = "Tap the stove";
        step.textArea.chefHead = new Sprite();
        step.focuseRectangle.activate = step.focuseRectangle.handClicking = true;
        step.focuseRectangle.anchor = Tutorial.Anchor.Bottom;
        step.focuseRectangle.rectangle = new Rect(0, 0, 100, 50);
        step.hiddenObjects.tags = new[] { "Missing", "Hide" };
        step.convertorTweak.isActive = true;
        step.convertorTweak.convertorConfig = convertorConfig;
        step.convertorTweak.convertSpeedModifier = 0.5f;
        step.grants.items = new[] { new Grantable { itemId = "pan", amount = 3 }, new Grantable { itemId = "knife", amount = 2 } };
        step.isWaitingTimeStopped = step.disableStageBegin = true;

        var popup = Open(step);

        Assert.True(popup.background.gameObject.activeSelf && popup.background.interactable);
        Assert.Equal(new Vector2(10, 730), popup.panel.anchoredPosition);
        Assert.Equal(new Vector2(300, 200), popup.panel.sizeDelta);
        Assert.Equal("Tap the stove", popup.description.text);
        Assert.True(popup.nextLabelInText.gameObject.activeSelf);
        Assert.Same(step.textArea.chefHead, popup.chefHead.sprite);
        // A flipped text area is turned 180 degrees around y.
        Assert.Equal(180, popup.text.eulerAngles.y);
        Assert.False(popup.focuse.GetChild(0).gameObject.activeSelf);
        Assert.Equal(new Vector2(0, -710), popup.focuse.anchoredPosition);
        // The clear area is the 100 by 50 focus rectangle centred on the focus position (0, -710):
        // x = 0 - 100/2 = -50 and y = -710 - 50/2 = -735.
        Assert.Equal(new Rect(-50, -735, 100, 50), popup.transparent.transparentArea);
        Assert.Equal(new Vector2(0, -710), popup.handIcon.anchoredPosition);
        Assert.Contains("Can't find object with tag Missing", TestScene.log.ToString());
        Assert.False(hidden.activeSelf);
        Assert.Equal(0.5f, convertor.convertorTimeModifier);
        Assert.Equal(4, game.player.inventory["pan"]);
        Assert.Equal(2, game.player.inventory["knife"]);
        var inGame = (State_InGame)game.CurrentState;
        Assert.True(inGame.isCustomerWaitingPaused);
        Assert.False(recipePopup.gameObject.activeSelf);
        Assert.False(inGame.stageBegin.gameObject.activeSelf);
        bool handUp = popup.handUp.activeSelf;
        // One 0.3-second tick is enough for the hand animation to switch handUp.
        PlayerLoop.Tick(0.3f);
        Assert.NotEqual(handUp, popup.handUp.activeSelf);
    }

    [Fact]
    public void AnEmptyDelayAdvancesAndTheLastStepCloses()
    {
        var last = Step("t2");
        last.emptyDelay.activate = true;
        last.emptyDelay.duration = 1f;
        var first = Step("t1", last);
        // Both steps share the same 1-second delay settings.
        first.emptyDelay = last.emptyDelay;
        first.tutorialFinish = true;
        game.TutorialSequenceNumber = 4;

        Open(first);
        // Three ticks of 0.3 seconds give 0.9 seconds, still short of the delay, so the first step
        // stays.
        TestScene.Run(0.9f, 0.3f);
        Assert.Same(first, Popup.data);
        // One more tick passes 1 second, so the popup moves on to the last step. Because the first
        // step finishes the tutorial, sequence 4 is marked as used in PlayerPrefs and the number
        // becomes 5.
        TestScene.Run(0.3f, 0.3f);

        Assert.Same(last, Popup.data);
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialSequenceUsed4"));
        Assert.Equal(5, game.TutorialSequenceNumber);
        Assert.Contains("Analytics tutorial t1: 2", TestScene.log.ToString());
        // The last step's delay ends, and with no next step the popup closes.
        TestScene.Run(1.2f, 0.3f);
        Assert.False(Popup.gameObject.activeSelf);
        Assert.Null(game.CurrentPopup);
    }

    [Fact]
    public void TheLevelThreeWinStepIsSkippedUnlessTheLevelUpPopupShows()
    {
        var third = Step("t3");
        var first = Step("t1", Step("t2", third));
        first.condition.Add(new Tutorial.Condition { Type = Tutorial.ConditionType.LevelWin, levelIndex = 3, star = 1 });

        // Without the level-up popup, the level-3 win condition skips t2 and goes straight to t3.
        Open(first).OnNext();
        Assert.Same(third, Popup.data);

        game.popups = game.popups.Append(Spawn<Popup_Levelup>()).ToArray();
        game.OpenPopup<Popup_Levelup>();
        // With the level-up popup open, the same step moves on to t2 as normal.
        Open(first).OnNext();
        Assert.Same(first.next, Popup.data);
    }

    [Fact]
    public void FocusableObjectsOfEachTypeAreHighlightedUntilTheNextStep()
    {
        var food = Asset<FoodConfig>();
        var convertor = Asset<ConvertorConfig>();
        var powerUp = Asset<PowerUpConfig>();
        var other = Asset<FoodConfig>();
        var button = Spawn<Button>();
        button.gameObject.tag = "Play";
        // Each case gives a focus type, the presenter that should be highlighted and the asset the
        // step targets. The button is found by its "Play" tag, so it has no target. The order slot
        // matches through its recipe's food, and the level pin through its levelRef.
        var cases = new (Type, Component, Object)[]
        {
            (Type.Button, button, null),
            (Type.Food, Spawn<FoodPresenter>(p => p.data = food), food),
            (Type.Convertor, Spawn<ConvertorPresenter>(p => p.convertorRef = convertor), convertor),
            (Type.OrderSlot, Spawn<OrderSlotPresenter>(p => p.order = new FoodOrder { recipe = new Recipe { food = other } }), other),
            (Type.PowerUp, Spawn<InGamePowerUpPresenter>(p => p.config = powerUp), powerUp),
            (Type.ShopItem, Spawn<ShopItemConvertorItemPresenter>(p => p.item = convertor), convertor),
            (Type.PremiumIngredientItem, Spawn<PremiumIngredientIcon>(p => p.data = food), food),
            (Type.LevelPin, Spawn<SelectLevelItem>(p => p.data.levelRef = other), other),
            (Type.CategorySlot, Spawn<InGameCategorySlot>(p => p.categoryRef = powerUp), powerUp)
        };
        foreach (var (type, presenter, target) in cases)
        {
            var step = Step(type.ToString());
            step.focusableObject.activate = true;
            step.focusableObject.type = type;
            step.focusableObject.tag = "Play";
            step.focusableObject.targetItem = target;

            var popup = Open(step);
            // One tick lets the popup find the target and give it a highlighter with sorting order
            // 100. OnNext removes it.
            PlayerLoop.Tick(0.1f);
            Assert.Equal(100, presenter.GetComponent<ElementHighlighter>().sortingOrder);
            popup.OnNext();
            Assert.Null(presenter.GetComponent<ElementHighlighter>());
        }
    }

    [Fact]
    public void TwoHighlightedObjectsScaleAndTheHandStillTaps()
    {
        var food = Asset<FoodConfig>();
        var first = Spawn<FoodPresenter>(p => p.data = food);
        Spawn<FoodPresenter>(p => p.data = food);
        var step = Step("t");
        step.focusableObject.activate = step.focusableObject.handClicking = step.focusableObject.isScaleActive = true;
        step.focusableObject.type = Type.Food;
        step.focusableObject.targetItem = food;

        var popup = Open(step);
        bool handUp = popup.handUp.activeSelf;
        PlayerLoop.Tick(0.3f);

        Assert.NotEqual(handUp, popup.handUp.activeSelf);
        // Both presenters show the same food, and the first one gets an ItemScaler that OnNext
        // removes.
        Assert.NotNull(first.GetComponent<ItemScaler>());
        popup.OnNext();
        Assert.Null(first.GetComponent<ItemScaler>());
    }

    [Fact]
    public void AFocusableObjectMissingFromTheSceneSkipsTheStep()
    {
        foreach (var type in new[] { Type.Button, Type.Food })
        {
            var step = Step(type.ToString());
            step.focusableObject.activate = true;
            step.focusableObject.type = type;
            step.focusableObject.tag = "Missing";
            step.focusableObject.targetItem = Asset<FoodConfig>();

            Open(step);
            PlayerLoop.Tick(0.1f);
            // When no matching object is in the scene, the step closes after one tick. Each type
            // logs its own message, as checked below.
            Assert.Null(game.CurrentPopup);
        }
        Assert.Contains("No object found with tag:Missing in tutorial Button", TestScene.log.ToString());
        Assert.Contains("Can't find object of type Food in tutorial Food", TestScene.log.ToString());
    }

    [Fact]
    public void TheHandSlidesFromTheDraggedFoodToItsDestination()
    {
        var food = Asset<FoodConfig>();
        var convertorConfig = Asset<ConvertorConfig>();
        var convertor = Spawn<ConvertorPresenter>(c => c.convertorRef = convertorConfig);
        convertor.transform.position = new Vector3(100, 0, 0);
        var step = Step("t");
        step.dragItems.activate = step.handyPointer.activate = true;
        step.dragItems.source = food;
        step.dragItems.destination = convertorConfig;
        step.handyPointer.speed = 0.5f;

        var popup = Open(step);
        TestScene.Run(0.5f);
        // The dragged food appears only after the step has started, so the next tick has to find
        // it.
        var foodItem = Spawn<FoodPresenter>(f => f.data = food);
        PlayerLoop.Tick(0.1f);
        PlayerLoop.Tick(0.5f);

        Assert.Equal(100, convertor.GetComponent<ElementHighlighter>().sortingOrder);
        Assert.Equal(101, foodItem.GetComponent<ElementHighlighter>().sortingOrder);
        Assert.NotNull(foodItem.GetComponent<ItemScaler>());
        // The destination is highlighted at 100 and the source above it at 101. The hand is at
        // (25, 0, 0), a quarter of the way from the food at the origin to the convertor at x =
        // 100.
        Assert.Equal(new Vector3(25, 0, 0), popup.handIcon.position);
    }

    [Fact]
    public void BackCustomersAndTheShopScrollFollowTheStep()
    {
        var step = Step("t");
        step.foodLifeTimeCoefficient = 0.5f;
        var popup = Open(step);
        var order = new FoodOrder();
        // A customer who enters while the step is active has the step's coefficient applied to
        // their order's time rate.
        ServiceLocator.Find<EventManager>().Propagate(new CustomerEnteredEvent(new Customer(order)), this);
        Assert.Equal(0.5f, order.TimePassageRate());

        var scroll = Spawn<ScrollRect>();
        scroll.gameObject.AddComponent<ScrollViewAnimator>();
        // The content is 1000 units tall. A non-grill item sits at y = -300 and the grill at y =
        // 400, so scrolling to the grill ends at the top.
        scroll.content = Spawn<RectTransform>(c => c.sizeDelta = new Vector2(0, 1000), scroll.transform);
        var shop = scroll.content.gameObject.AddComponent<ShopItemsPresenter>();
        Spawn<ShopItemConvertorItemPresenter>(i => i.item = Asset<ConvertorConfig>(), scroll.content).transform.position = new Vector3(0, -300, 0);
        var grill = Spawn<ShopItemConvertorItemPresenter>(i => i.item = Asset<ConvertorConfig>(), scroll.content);
        grill.item.type = ConvertorConfig.Type.Grill;
        grill.transform.position = new Vector3(0, 400, 0);
        int first = 0, second = 0;
        popup.GoToItemInShop(shop, ConvertorConfig.Type.Grill, () => first++);
        TestScene.Run(1f);
        // A second call while already at the grill still runs its callback exactly once.
        popup.GoToItemInShop(shop, ConvertorConfig.Type.Grill, () => second++);
        TestScene.Run(1f);
        Assert.Equal(1f, scroll.verticalNormalizedPosition, 3);
        Assert.Equal(1, first);
        Assert.Equal(1, second);

        // Back leaves no current state, but the tutorial popup stays the current popup.
        popup.Back();
        Assert.Null(game.CurrentState);
        Assert.Same(popup, game.CurrentPopup);
    }
}
