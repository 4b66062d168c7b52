/*
 * A Unity asset that stores one step's settings as serialized data. Apart from the static method
 * that marks a sequence as used, it holds no logic, so every field takes effect only through code
 * that reads the asset. Each nested group is created by its field initializer, so a new asset
 * starts with no null groups. Steps form a singly linked chain through next.
 */
using System;
using System.Collections.Generic;
using KitchenParadise.Game.Core;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// One step of a tutorial sequence, shown by Popup_Tutorial. Each group of fields is one part of
/// the popup, used when its activate (or isActive) is set.
/// </summary>
[CreateAssetMenu(fileName = "Tutorial", menuName = "KitchenParadise/Tutorial")]
public class Tutorial : ScriptableObject
{
    public enum Anchor
    {
        Center,
        Top,
        Bottom
    }

    public enum ConditionType
    {
        /// <summary>
        /// LevelWin is the only named value, so every Condition's Type can name only a level-win
        /// check.
        /// </summary>
        LevelWin
    }

    /// <summary>
    /// Serializable lets Unity save each nested group inside the asset and show its fields in the
    /// inspector.
    /// </summary>
    [Serializable]
    public class Background
    {
        public bool activate;
        public bool tapToGo;
    }

    [Serializable]
    public class TextArea
    {
        public bool activate;
        public Anchor anchor;
        public Rect rectangle;
        public string Text;
        public bool nextLabel;
        public Sprite chefHead;
        public bool flip;
    }

    [Serializable]
    public class FocuseRectangle
    {
        public bool activate;
        public bool tapToGo;
        public Anchor anchor;
        public Rect rectangle;
        public bool handClicking;
    }

    [Serializable]
    public class HandyPointer
    {
        public bool activate;
        public float speed;
    }

    /// <summary>
    /// Shows dragging the source food onto the destination, a convertor or an order's food.
    /// </summary>
    [Serializable]
    public class DragItems
    {
        public bool activate;
        /// <summary>
        /// Typed as UnityEngine.Object, so any asset or scene object can be assigned here, and the
        /// reading code must cast it to what it expects.
        /// </summary>
        public Object source;
        public Object destination;
    }

    [Serializable]
    public class GoToShopItem
    {
        public bool activate;
        public ConvertorConfig.Type convertorType;
    }

    [Serializable]
    public class EmptyDelay
    {
        public bool activate;
        public float duration;
        public bool isDarkBackgroundActive;
    }

    [Serializable]
    public class FocusableObject
    {
        public enum Type
        {
            Button,
            Food,
            Convertor,
            OrderSlot,
            PowerUp,
            ShopItem,
            PremiumIngredientItem,
            LevelPin,
            CategorySlot
        }

        public bool activate;
        public bool isDarkBackgroundActive;
        public Type type;
        public string tag;
        /// <summary>
        /// Like the drag fields, this takes any Unity object, so the reading code must cast it
        /// according to the chosen type.
        /// </summary>
        public Object targetItem;
        public bool handClicking;
        public bool isScaleActive;
    }

    [Serializable]
    public class HiddenObjects
    {
        public string[] tags;
    }

    [Serializable]
    public class ConvertorTweak
    {
        public bool isActive;
        public ConvertorConfig convertorConfig;
        public float convertSpeedModifier = 1f;
    }

    [Serializable]
    public class Grants
    {
        public Grantable[] items;
    }

    [Serializable]
    public class Condition
    {
        public ConditionType Type;
        public int levelIndex;
        public int star;
    }

    public string id;
    public Background background = new Background();
    public TextArea textArea = new TextArea();
    public FocuseRectangle focuseRectangle = new FocuseRectangle();
    public HandyPointer handyPointer = new HandyPointer();
    public DragItems dragItems = new DragItems();
    public GoToShopItem goToShopItem = new GoToShopItem();
    public EmptyDelay emptyDelay = new EmptyDelay();
    public FocusableObject focusableObject = new FocusableObject();
    public HiddenObjects hiddenObjects = new HiddenObjects();
    public ConvertorTweak convertorTweak = new ConvertorTweak();
    public Grants grants = new Grants();
    /// <summary>
    /// A list, so one step can carry several conditions, and it starts empty rather than null.
    /// </summary>
    public List<Condition> condition = new List<Condition>();

    public bool isWaitingTimeStopped;
    public bool disableStageBegin;
    public float foodLifeTimeCoefficient = 1f;

    /// <summary>
    /// Set on the last step of a sequence.
    /// </summary>
    public bool tutorialFinish;
    /// <summary>
    /// Null when no step follows this one.
    /// </summary>
    public Tutorial next;

    public static void SetSequenceTutorialToUsed(int sequenceNumber)
    {
        // Stores 1 under a key built from the prefix and the number, so sequence 3 uses
        // "TutorialSequenceUsed3". Repeating the call rewrites the same value. Unity writes
        // PlayerPrefs to disk on PlayerPrefs.Save or on quitting, so a crash before either can
        // lose the mark.
        PlayerPrefs.SetInt("TutorialSequenceUsed" + sequenceNumber, 1);
    }
}
