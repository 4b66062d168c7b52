/*
 * Runs one step of a data-driven tutorial as a popup. Setup reads a Tutorial step and turns on
 * whatever it asks for: the dark overlay, the text panel, the focus rectangle, the animated hand,
 * highlights on scene objects, and gameplay tweaks. Highlighted objects are found by matching
 * config references on presenters, by tag, or by coroutines that poll each frame, and each one is
 * recorded so OnNext can strip its highlight and scaler. The step ends through OnNext, which is
 * reached from a scheduled delay, a finished shop scroll, a failed lookup, or other callers of
 * that public method. OnNext reports the elapsed time, marks a finished sequence, closes this
 * popup and sets up the following step on the popup that OpenPopup returns. Update drives the hand
 * slide and the step timer each frame, while the event listener changes order timing for each
 * customer who arrives.
 */
using DG.Tweening;
using KitchenParadise.Foundation.Unity;
using KitchenParadise.Game.Gameplay;
using KitchenParadise.Presentation.LevelStartPresentation;
using KitchenParadise.Adapters;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Acts both as a game state and as an event listener; the listener registration made in Setup is
/// dropped in OnDestroy.
/// </summary>
public class Popup_Tutorial : TelreTro.GameState, EventListener
{
    public Button background;
    public RectTransform panel;
    public TelreTro.LocalText description;
    public RectTransform focuse;
    public Transparenter transparent;
    public RectTransform handIcon;
    public RectTransform nextLabelInText;
    public Image chefHead;

    public RectTransform text;


    /// <summary>
    /// Gates Click: the up and down hand sprites only alternate while this is true; Setup and
    /// HighlightObject set it.
    /// </summary>
    public bool handClick = false;
    public GameObject handUp;
    public GameObject handDown;

    [Space(10f)]
    public AnimationClip focusAnimation;

    /// <summary>
    /// End points of the drag demonstration in world space, both written by CheckDragItems; Update
    /// lerps the hand between them.
    /// </summary>
    public Vector3 handStartPosition = Vector3.zero;
    public Vector3 handEndPosition = Vector3.zero;

    public Tutorial data;
    /// <summary>
    /// Progress of the hand along its drag path from 0 to 1; Update wraps it back to 0.
    /// </summary>
    private float handTimer;

    /// <summary>
    /// Seconds spent on the current step; reset by Setup and reported, rounded up, by OnNext.
    /// </summary>
    private float tutorialTimer;

    /// <summary>
    /// Every object given an ElementHighlighter by HighlightObject, kept so OnNext can remove the
    /// highlights and scalers when the step ends.
    /// </summary>
    private List<GameObject> highlightedObjects = new List<GameObject>();

    /// <summary>
    /// Applies one tutorial step and returns this for chaining. Each section runs only when its
    /// flag in the step data is set, in the order shown, and several sections can end the step on
    /// their own by calling OnNext.
    /// </summary>
    public Popup_Tutorial Setup(Tutorial tutorial)
    {
        // Paired with the UnRegister in OnDestroy; while registered, OnEvent adjusts the order of
        // each customer who arrives.
        ServiceLocator.Find<EventManager>().Register(this);

        data = tutorial;
        tutorialTimer = 0;

        // Setup objects
        background.gameObject.SetActive(data.background.activate);
        panel.gameObject.SetActive(data.textArea.activate);
        focuse.gameObject.SetActive(data.focuseRectangle.activate);
        // The overlay starts hidden and is shown only by later calls to Fullscreen or
        // EnableTransparent, here or in CheckDragItems.
        transparent.gameObject.SetActive(false);

        CancelInvoke("Click");    // Stop last invoke repeat of last tutorial
        handIcon.gameObject.SetActive(data.handyPointer.activate);
        if (data.dragItems.activate)
        {
            StartCoroutine(CheckDragItems());
        }

        // Both helpers act only when the current game state is State_InGame, so on other screens
        // neither branch changes anything.
        if (data.isWaitingTimeStopped)
        {
            PauseCustomerWaiting();
        }
        else
        {
            ResumeCustomerWaiting();
        }

        if (data.disableStageBegin)
        {
            // Closes the new-recipe notification if one is open, then forces the stage-begin
            // sequence to finish; this path casts the current state to State_InGame.
            var newRecipeNotification = Base.gameManager.GetPopupInstance<KitchenParadise.Presentation.InGame.Popup_NewRecipeNotification>();
            if (newRecipeNotification != null)
            {
                newRecipeNotification.Close();
            }

            Base.gameManager.CurrentState.As<State_InGame>().stageBegin.Finish();
        }

        if (data.background.activate)
        {
            // tapToGo decides whether the background button accepts taps.
            background.interactable = data.background.tapToGo;
        }

        if (data.textArea.activate)
        {
            // The position is resolved against this popup's height by GetAnchoredPosition; the
            // size is taken directly from the step.
            panel.anchoredPosition = GetAnchoredPosition(data.textArea.anchor, data.textArea.rectangle.position);
            panel.sizeDelta = data.textArea.rectangle.size;
            description.SetText(data.textArea.Text);
            if (data.textArea.nextLabel) nextLabelInText.gameObject.SetActive(true);

            if (data.textArea.chefHead != null) chefHead.sprite = data.textArea.chefHead;

            // Rotate is relative, so each call adds 180 degrees about Y to the current rotation.
            if (data.textArea.flip)
            {
                panel.Rotate(0f, 180f, 0f);
                text.Rotate(0f, 180f, 0f);
            }
        }

        if (data.focuseRectangle.activate)
        {
            focuse.GetChild(0).gameObject.SetActive(data.focuseRectangle.tapToGo);  // disable tap to continue image
            focuse.anchoredPosition = GetAnchoredPosition(data.focuseRectangle.anchor, data.focuseRectangle.rectangle.position);
            focuse.sizeDelta = data.focuseRectangle.rectangle.size;
            // The overlay gets the focus rectangle's resolved anchored position and the step's
            // width and height.
            transparent.EnableTransparent(
                focuse.anchoredPosition,
                data.focuseRectangle.rectangle.width,
                data.focuseRectangle.rectangle.height);

            if (data.focuseRectangle.handClicking)
            {
                handIcon.gameObject.SetActive(true);
                handClick = true;
                // The hand is centred on the focus rectangle and Click swaps its sprites every 0.3
                // seconds.
                handIcon.anchoredPosition = focuse.anchoredPosition;
                InvokeRepeating("Click", 0f, 0.3f);
            }

        }

        if (data.goToShopItem.activate)
        {
            // Assumes the current state is State_Shop. The step advances only when the scroll
            // animation completes, and it never advances this way if no shop item matches.
            var shopPresenter = Base.gameManager.CurrentState.As<State_Shop>().shopItemPage;
            GoToItemInShop(shopPresenter, data.goToShopItem.convertorType, () => OnNext());
        }

        if (data.emptyDelay.activate)
        {
            ServiceLocator.Find<UnityClock>().Schedule(data.emptyDelay.duration, OnNext);  // wait
            if (data.emptyDelay.isDarkBackgroundActive)
            {
                // The whole screen is darkened while the delay runs.
                transparent.Fullscreen();
            }
        }

        if (data.focusableObject.activate)
        {
            if (data.focusableObject.isDarkBackgroundActive)
            {
                transparent.Fullscreen();
            }
            // A failed lookup inside FindFocusableObject is logged and skips to the next step
            // rather than throwing out of Setup.
            FindFocusableObject(data.focusableObject);
        }


        // Each tag hides one active object that carries it; a missing tag is logged and the
        // remaining tags are still processed.
        if (data.hiddenObjects.tags != null)
        {
            foreach (var objectTag in data.hiddenObjects.tags)
            {
                var targetObject = GameObject.FindGameObjectWithTag(objectTag);

                if (targetObject == null)
                {
                    Debug.LogErrorFormat("Can't find object with tag {0} to hide.", objectTag);
                    continue;
                }

                targetObject.SetActive(false);
            }
        }

        if (data.convertorTweak.isActive)
        {
            // Uses the first convertor whose config matches and changes its speed by the step's
            // modifier.
            var convertorPresenter = ReallyFindConvertorGameObject(data.convertorTweak.convertorConfig);
            convertorPresenter.SetConvertorTimeModifier(data.convertorTweak.convertSpeedModifier);
        }

        if (data.grants.items != null)
        {
            foreach (var grantable in data.grants.items)
            {
                // Grants only when the player owns fewer than the required amount, so replaying a
                // step once the amount is reached grants nothing.
                if (grantable.OwnedAmount() < grantable.amount)
                {
                    grantable.Grant(string.Empty);
                }
            }
        }


        return this;
    }

    private void OnDestroy()
    {
        // Removes the listener added in Setup, so events stop reaching this popup once it is
        // destroyed.
        ServiceLocator.Find<EventManager>().UnRegister(this);
    }

    /// <summary>
    /// Center uses the position unchanged. Top and Bottom shift y up or down by half of this
    /// popup's height minus 500, then add the position. Example: height 1920 and position (0, 50)
    /// give y = (1920 - 500) / 2 + 50 = 760 for Top and -710 + 50 = -660 for Bottom. Any other
    /// anchor value returns (0, 0).
    /// </summary>
    public Vector2 GetAnchoredPosition(Tutorial.Anchor anchor, Vector2 position)
    {
        Vector2 anchoredPosition = Vector2.zero;

        float x = 0;
        float y = 0;

        switch (anchor)
        {
            case Tutorial.Anchor.Center:
                anchoredPosition = position;
                break;
            case Tutorial.Anchor.Top:
                x = position.x;
                y = ((rectTransform.rect.height - 500) / 2) + position.y;

                anchoredPosition = new Vector2(x, y);
                break;
            case Tutorial.Anchor.Bottom:
                x = position.x;
                y = (-1) * ((rectTransform.rect.height - 500) / 2) + position.y;

                anchoredPosition = new Vector2(x, y);
                break;
        }


        return anchoredPosition;
    }

    /// <summary>
    /// Sets up the drag demonstration. It darkens the screen and highlights the destination: a
    /// convertor for a ConvertorConfig, an order slot for a FoodConfig. It then waits frame by
    /// frame until a food presenter for the source exists, and highlights and pulses it.
    /// </summary>
    public IEnumerator CheckDragItems()
    {
        transparent.Fullscreen();

        GameObject destinationGameObject = null;

        if(data.dragItems.destination is ConvertorConfig)
        {
            var convertorPresenter = ReallyFindConvertorGameObject(data.dragItems.destination);
            destinationGameObject = convertorPresenter.gameObject;
        }
        else if(data.dragItems.destination is FoodConfig)
        {
            var orderPresenter = ReallyFindOrderSlotGameObject(data.dragItems.destination);
            destinationGameObject = orderPresenter.gameObject;
        }

        HighlightObject(destinationGameObject);
        FoodPresenter foodItem = null;
        // Polls every frame; the assignment inside the lambda keeps the found presenter for use
        // after the wait.
        yield return new WaitWhile(() => (foodItem = ReallyFindFoodGameObject(data.dragItems.source)) == null);

        // Sorting order 101, one above the default 100 used for the destination.
        HighlightObject(foodItem.gameObject, 101);
        foodItem.gameObject.AddComponent<ItemScaler>().HighlightUsingDOTween();


        if (data.handyPointer.activate)
        {
            handUp.SetActive(true);
            handDown.SetActive(false);
            handTimer = 0;
            // The world positions are captured once, so the hand keeps sweeping between these
            // points even if the objects move later.
            handStartPosition = foodItem.transform.position;
            handEndPosition = destinationGameObject.transform.position;
            handIcon.position = handStartPosition;
        }
    }

    /// <summary>
    /// Highlights one object that carries the tag: the first one when the step names no target
    /// item, otherwise the one equal to that item. With no tagged objects, the failure is logged
    /// and the step is skipped through OnNext.
    /// </summary>
    IEnumerator FindAndHighlightObject(string id)
    {
        GameObject [] targetObjects = null;

        yield return new WaitWhile(() => (targetObjects = GameObject.FindGameObjectsWithTag(id)) == null);

        if (targetObjects == null || targetObjects.IsNullOrEmpty())
        {
            Debug.LogErrorFormat(this, "No object found with tag:{0} in tutorial {1} ", id, data.id);
            OnNext();

        }
        else
        {
            GameObject targetObject = null;
            if (data.focusableObject.targetItem == null)
            {
                targetObject = targetObjects[0];
            }
            else
            {
                targetObject = targetObjects.ToList().Find(x => x.Equals(data.focusableObject.targetItem));
            }

            HighlightObject(targetObject);
        }
    }

    /// <summary>
    /// Dispatches on the focusable type to a finder. The finders other than the Button case throw
    /// when nothing matches, and the catch turns that into a log entry plus OnNext, so the step is
    /// skipped.
    /// </summary>
    private void FindFocusableObject(Tutorial.FocusableObject focusableObject)
    {
        try
        {
            switch (focusableObject.type)
            {
                case Tutorial.FocusableObject.Type.Button:
                    StartCoroutine(FindAndHighlightObject(focusableObject.tag));
                    break;
                case Tutorial.FocusableObject.Type.Food:
                    FindFoodGameObject(focusableObject.targetItem);
                    break;
                case Tutorial.FocusableObject.Type.Convertor:
                    FindConvertorGameObject(focusableObject.targetItem);
                    break;
                case Tutorial.FocusableObject.Type.OrderSlot:
                    FindOrderSlotGameObject(focusableObject.targetItem);
                    break;
                case Tutorial.FocusableObject.Type.PowerUp:
                    FindPowerUpGameObject(focusableObject.targetItem);
                    break;
                case Tutorial.FocusableObject.Type.ShopItem:
                    FindShopItem(focusableObject.targetItem);
                    break;
                case Tutorial.FocusableObject.Type.PremiumIngredientItem:
                    FindPremiumIngredientGameObject(focusableObject.targetItem);
                    break;
                case Tutorial.FocusableObject.Type.LevelPin:
                    FindLevelPinGameObject(focusableObject.targetItem);
                    break;
                case Tutorial.FocusableObject.Type.CategorySlot:
                    FindCategorySlotGameObject(focusableObject.targetItem);
                    break;
            }
        }
        catch (System.Exception)
        {
            Debug.LogErrorFormat("Can't find object of type {0} in tutorial {1}", focusableObject.type, data.id);
            OnNext();
        }
    }

    /// <summary>
    /// Highlights every food presenter whose data equals the item, then throws if none matched so
    /// that FindFocusableObject can skip the step. The finders below follow the same pattern, each
    /// comparing a different field.
    /// </summary>
    private void FindFoodGameObject(Object item)
    {
        var foods = FindObjectsOfType(typeof(FoodPresenter)).Where(f => item.Equals(f.As<FoodPresenter>().data)).ToList();

        foreach (FoodPresenter f in foods)
        {
            if (item.Equals(f.data))
            {
                HighlightObject(f.gameObject);
            }
        }

        if (foods.IsCollectionNullOrEmpty())
        {
            throw new System.Exception();
        }
    }

    /// <summary>
    /// A single lookup that neither highlights nor throws: it returns the first match or null, and
    /// CheckDragItems polls on that null.
    /// </summary>
    private FoodPresenter ReallyFindFoodGameObject(Object item)
    {
        var foods = FindObjectsOfType<FoodPresenter>().Where((FoodPresenter f) => item.Equals(f.data)).ToList();

        return foods.FirstOrDefault();
    }


    private void FindConvertorGameObject(Object item)
    {
        var convertors = FindObjectsOfType(typeof(ConvertorPresenter)).Where(f => item.Equals(f.As<ConvertorPresenter>().convertorRef)).ToList();

        foreach (ConvertorPresenter c in convertors)
        {
            if (item.Equals(c.convertorRef))
            {
                HighlightObject(c.gameObject);
            }
        }

        if (convertors.IsCollectionNullOrEmpty())
        {
            throw new System.Exception();
        }
    }

    /// <summary>
    /// Returns the first matching convertor or null; Setup and CheckDragItems use the result
    /// directly.
    /// </summary>
    private ConvertorPresenter ReallyFindConvertorGameObject(Object item)
    {
        var convertors = FindObjectsOfType<ConvertorPresenter>().Where((ConvertorPresenter f) => item.Equals(f.convertorRef)).ToList();

        return convertors.FirstOrDefault();
    }

    private void FindPowerUpGameObject(Object item)
    {
        var powerUps = FindObjectsOfType(typeof(KitchenParadise.Presentation.InGame.InGamePowerUpPresenter)).Where(f => item.Equals(f.As<KitchenParadise.Presentation.InGame.InGamePowerUpPresenter>().Config())).ToList();

        foreach (KitchenParadise.Presentation.InGame.InGamePowerUpPresenter c in powerUps)
        {
            if (item.Equals(c.Config()))
            {
                HighlightObject(c.gameObject);
            }
        }

        if (powerUps.IsCollectionNullOrEmpty())
        {
            throw new System.Exception();
        }
    }

    /// <summary>
    /// An order slot matches when the food made by its order's recipe equals the item.
    /// </summary>
    private void FindOrderSlotGameObject(Object item)
    {
        var orders = FindObjectsOfType(typeof(OrderSlotPresenter)).Where(f => item.Equals(f.As<OrderSlotPresenter>().order.recipe.food)).ToList();

        foreach (OrderSlotPresenter c in orders)
        {
            if (item.Equals(c.order.recipe.food))
            {
                HighlightObject(c.gameObject);
            }
        }

        if (orders.IsCollectionNullOrEmpty())
        {
            throw new System.Exception();
        }
    }

    /// <summary>
    /// Returns the first order slot whose recipe food matches, or null.
    /// </summary>
    private OrderSlotPresenter ReallyFindOrderSlotGameObject(Object item)
    {
        var orders = FindObjectsOfType<OrderSlotPresenter>().Where((OrderSlotPresenter f) => item.Equals(f.order.recipe.food)).ToList();

        return orders.FirstOrDefault();
    }

    private void FindShopItem(Object item)
    {
        var shopItems = FindObjectsOfType(typeof(ShopItemConvertorItemPresenter)).Where(f => item.Equals(f.As<ShopItemConvertorItemPresenter>().item)).ToList();

        foreach (ShopItemConvertorItemPresenter c in shopItems)
        {
            if (item.Equals(c.item))
            {
                HighlightObject(c.gameObject);
            }
        }

        if (shopItems.IsCollectionNullOrEmpty())
        {
            throw new System.Exception();
        }
    }

    private void FindPremiumIngredientGameObject(Object item)
    {
        var ingredient = FindObjectsOfType(typeof(PremiumIngredientIcon)).Where(f => item.Equals(f.As<PremiumIngredientIcon>().data)).ToList();

        foreach (PremiumIngredientIcon c in ingredient)
        {
            if (item.Equals(c.data))
            {
                HighlightObject(c.gameObject);
            }
        }

        if (ingredient.IsCollectionNullOrEmpty())
        {
            throw new System.Exception();
        }
    }
    /// <summary>
    /// Compares the item with each level pin's level reference.
    /// </summary>
    private void FindLevelPinGameObject(Object item)
    {
        var pin = FindObjectsOfType(typeof(SelectLevelItem)).Where(f => item.Equals(f.As<SelectLevelItem>().data.levelRef)).ToList();

        foreach (SelectLevelItem c in pin)
        {
            if (item.Equals(c.data.levelRef))
            {
                HighlightObject(c.gameObject);
            }
        }

        if (pin.IsCollectionNullOrEmpty())
        {
            throw new System.Exception();
        }
    }

    private void FindCategorySlotGameObject(Object item)
    {
        var category = FindObjectsOfType(typeof(InGameCategorySlot)).Where(f => item.Equals(f.As<InGameCategorySlot>().categoryRef)).ToList();

        foreach (InGameCategorySlot c in category)
        {
            if (item.Equals(c.categoryRef))
            {
                HighlightObject(c.gameObject);
            }
        }

        if (category.IsCollectionNullOrEmpty())
        {
            throw new System.Exception();
        }
    }

    IEnumerator FindAndHighlightObjectWithTag(string id, Object item)
    {
        GameObject[] targetObjects = null;

        yield return new WaitWhile(() => (targetObjects = GameObject.FindGameObjectsWithTag(id)) == null);

        if (targetObjects == null || targetObjects.IsNullOrEmpty())
        {
            Debug.Log("No object found with tag: " + id);
        }

        var targetObject = (data.focusableObject.targetItem == null) ? targetObjects[0] : targetObjects.ToList().Find(x => x.Equals(data.focusableObject.targetItem));

        HighlightObject(targetObject);
    }

    /// <summary>
    /// Adds a highlighter to the object and records it for cleanup. When the step's focusable
    /// object asks for it, this also places the blinking hand on the object and adds a pulsing
    /// scaler.
    /// </summary>
    private void HighlightObject(GameObject itemGO, int sortingOrder = 100)
    {
        itemGO.AddComponent<ElementHighlighter>().Setup(null, false, false, sortingOrder);
        if (data.focusableObject.activate && data.focusableObject.handClicking)
        {
            handIcon.gameObject.SetActive(true);
            handClick = true;
            handIcon.position = itemGO.transform.position;
            // One repeat at a time: several would flip the hand in the same tick and cancel each
            // other out.
            CancelInvoke("Click");
            InvokeRepeating("Click", 0f, 0.3f);
        }

        highlightedObjects.Add(itemGO);

        if (data.focusableObject.activate && data.focusableObject.isScaleActive)
        {
            itemGO.AddComponent<ItemScaler>().HighlightUsingDOTween();
        }
    }

    private void PauseCustomerWaiting()
    {
        if (Base.gameManager.CurrentState is State_InGame)
        {
            Base.gameManager.CurrentState.As<State_InGame>().PauseCustomerWaiting();
        }
    }

    private void ResumeCustomerWaiting()
    {
        if (Base.gameManager.CurrentState is State_InGame)
        {
            Base.gameManager.CurrentState.As<State_InGame>().ResumeCustomerWaiting();
        }
    }


    /// <summary>
    /// Swaps the two hand sprites: whichever was shown is hidden and the other is shown. With the
    /// 0.3-second repeat, the hand alternates between its up and down sprites every 0.3 seconds.
    /// </summary>
    void Click()
    {
        if (handClick)
        {
            bool state = handUp.activeSelf;
            handUp.SetActive(!state);
            handDown.SetActive(state);
        }
    }

    /// <summary>
    /// Each frame, the drag hand advances by deltaTime times speed and jumps back to the start
    /// after passing 1. Example: speed 0.5 at 60 frames per second adds about 0.0083 per frame, so
    /// one sweep takes about 2 seconds.
    /// </summary>
    private void Update()
    {
        if (data.handyPointer.activate)
        {
            handTimer += Time.deltaTime * data.handyPointer.speed;
            if (handTimer > 1.0f)
            {
                handTimer = 0;
            }

            handIcon.position = Vector3.Lerp(handStartPosition, handEndPosition, handTimer);
        }

        tutorialTimer += Time.deltaTime;
    }

    /// <summary>
    /// Ends the current step: reports its time, removes highlights and scalers, records when a
    /// sequence is finished, closes this popup and opens the following step if there is one.
    /// </summary>
    public void OnNext()
    {
        // Sent before the next step's Setup replaces data and resets the timer. The duration is
        // rounded up to whole seconds. Example: 2.1 seconds is sent as "3".
        AnalyticsManager.SendTutorialEventAdjust(data.id, Mathf.CeilToInt(tutorialTimer).ToString());

        if (highlightedObjects.Count > 0)
        {
            foreach (var highlightedObject in highlightedObjects)
            {
                // Every recorded object got an ElementHighlighter from HighlightObject. Scalers
                // are present only when scaling was requested or CheckDragItems added one.
                highlightedObject.GetComponent<ElementHighlighter>().Destroy();

                var itemScaler = highlightedObject.GetComponent<ItemScaler>();
                if (itemScaler != null)
                {
                    itemScaler.StopHighlight();
                    Destroy(itemScaler);
                }
            }

            highlightedObjects.Clear();
        }

        // A finishing step marks the current sequence number as used and then increments it, so
        // the next sequence uses the new number.
        if (data.tutorialFinish)
        {
            Tutorial.SetSequenceTutorialToUsed(Base.gameManager.TutorialSequenceNumber);
            Base.gameManager.TutorialSequenceNumber++;
        }

        if (data.next != null)
        {
            // The inherited Back is called rather than the override below, which would forward
            // Back to the current game state instead.
            base.Back();

            // Check next tutorial is level up
            if (data.condition.Count != 0 &&
                data.condition[0].Type == Tutorial.ConditionType.LevelWin &&
                data.condition[0].levelIndex == 3 &&
                data.condition[0].star == 1 &&
                !(Base.gameManager.CurrentPopup is Popup_Levelup))
            {
                // Opens the step after next, skipping data.next. This happens only when the first
                // condition is a LevelWin at level index 3 with 1 star and Popup_Levelup is not
                // the current popup.
                Base.gameManager.OpenPopup<Popup_Tutorial>().Setup(data.next.next);
            }
            else
            {
                Base.gameManager.OpenPopup<Popup_Tutorial>().Setup(data.next);
            }
        }
        else
        {
            base.Back();
        }
    }

    /// <summary>
    /// A Back request on this popup is forwarded to the current game state; OnNext uses the base
    /// behaviour instead.
    /// </summary>
    public override void Back()
    {
        Base.gameManager.CurrentState.Back();
    }


    /// <summary>
    /// Scrolls the shop list from the top down to the first convertor item of the given type, then
    /// calls action when the animation completes. Without a matching item, nothing happens and
    /// action is not called.
    /// </summary>
    public void GoToItemInShop(ShopItemsPresenter shopPresenter, ConvertorConfig.Type convertorType, System.Action action)
    {
        ShopItemConvertorItemPresenter convertorItemWidget = shopPresenter.GetComponentsInChildren<ShopItemConvertorItemPresenter>()
            .Where(s => s.item.type == convertorType).FirstOrDefault();
        if ( convertorItemWidget == null)
        {
            return;
        }

        ScrollRect scrollRect = shopPresenter.GetComponentInParent<ScrollRect>();
        ScrollViewAnimator scrollViewAnimator = shopPresenter.GetComponentInParent<ScrollViewAnimator>();


        // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right, so v[1].y -
        // v[0].y is the content's world height.
        Vector3[] v = new Vector3[4];
        scrollRect.content.GetWorldCorners(v);
        var scrollLength = v[1].y - v[0].y;
        // The item's height within the content is normalized from 1 at the top to 0 at the bottom.
        // Then 0.3 is added, up to the top at 1, so the scroll stops with the item below the top edge.
        var normalizedItemYPos = (convertorItemWidget.transform.position.y - v[0].y) / scrollLength;
        // Example: content spanning y 0 to 2000 with the item at y 1000 gives 0.5, raised to 0.8.
        // An item at y 1900 gives 0.95, which is raised and then capped at 1.
        normalizedItemYPos = Mathf.Min(normalizedItemYPos + 0.3f, 1f);

        // The scroll always starts from 1, the top of the list, whatever the current scroll
        // position is.
        scrollViewAnimator.startNormPos = 1;
        scrollViewAnimator.endNormPos = normalizedItemYPos;
        // The listeners of earlier steps are removed, so the same animator calls only this action.
        scrollViewAnimator.onCompleted.RemoveAllListeners();
        scrollViewAnimator.onCompleted.AddListener(() => { action(); });
        scrollViewAnimator.Play();
    }

    /// <summary>
    /// For each CustomerEnteredEvent, the new order's time passage rate is multiplied by the step's
    /// foodLifeTimeCoefficient; other events are ignored. Example: a rate of 1 with a coefficient
    /// of 0.5 becomes 0.5, and a coefficient of 1 leaves the rate unchanged.
    /// </summary>
    public void OnEvent(GameEvent evt, object sender)
    {
        if(evt.IsTypeOf<CustomerEnteredEvent>())
        {
            FoodOrder order = evt.As<CustomerEnteredEvent>().customer.Order();
            order.SetTimePassageRate(order.TimePassageRate() * data.foodLifeTimeCoefficient);
        }
    }
}
