/*
 * Builds by hand the objects Unity would load from the scene: a server configuration inside a
 * cohort, and a Game object with one in-game state and a tutorial popup. Everything is wired while
 * Game is inactive; then the object is activated and the in-game state is opened. Add makes each
 * child object with a RectTransform under its parent, and Tutorial uses it to lay out the popup's
 * hierarchy.
 */
using KitchenParadise.Foundation.Base.Configuration;
using KitchenParadise.Foundation.Unity.SplitTesting;
using KitchenParadise.Presentation.LevelStartPresentation;
using Network;
using TelreTro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity's part: the scene that Unity would load, built by hand.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The configuration, the game manager with its states and popups, and Game's Awake; then the
    /// in-game state is opened.
    /// </summary>
    public static Game Load(string baseUrl, string realtimeHost, int realtimePort)
    {
        var serverConfiguration = ScriptableObject.CreateInstance<ServerConfiguration>();
        serverConfiguration.timeOut = 5;
        serverConfiguration.baseUrl = baseUrl;
        serverConfiguration.realtimeHost = realtimeHost;
        serverConfiguration.realtimePort = realtimePort;
        var cohort = ScriptableObject.CreateInstance<CohortConfigurationMaster>();
        // The server configuration is the cohort's only configurer; Game.Awake hands the cohort
        // its ConfigurationManager.
        cohort.scriptableConfigurers = new ScriptableConfiguration[] { serverConfiguration };

        var gameObject = new GameObject("Game", typeof(RectTransform));
        // Kept inactive so that Game's Awake waits until activation. Run earlier, Awake would
        // reach cohort.RegisterConfigurations while cohort was still null.
        gameObject.SetActive(false);
        var game = gameObject.AddComponent<Game>();
        game.cohort = cohort;
        game.player.energy = 7;
        game.regenerationTime = 300;

        var inGame = Add<State_InGame>("State_InGame", game, false);
        inGame.stageBegin = Add<StageBegin>("StageBegin", inGame, true);
        game.states = new GameState[] { inGame };
        game.popups = new GameState[] { Tutorial(game) };

        // Activation runs Awake, which registers every service, before the in-game state is
        // opened.
        gameObject.SetActive(true);
        game.OpenState<State_InGame>();
        return game;
    }

    static Popup_Tutorial Tutorial(Component parent)
    {
        var popup = Add<Popup_Tutorial>("Popup_Tutorial", parent, false);
        popup.rectTransform.sizeDelta = new Vector2(1080, 1920);
        popup.background = Add<Button>("Background", popup, true);
        // Tapping the full-size background calls the popup's OnNext.
        popup.background.onClick.AddListener(popup.OnNext);
        popup.transparent = Add<Transparenter>("Transparenter", popup, false);
        popup.panel = Add<RectTransform>("Panel", popup, false);
        popup.chefHead = Add<Image>("ChefHead", popup.panel, true);
        popup.nextLabelInText = Add<RectTransform>("NextLabel", popup.panel, false);
        popup.text = Add<RectTransform>("Text", popup.panel, true);
        popup.description = Add<LocalText>("Description", popup.text, true);
        popup.focuse = Add<RectTransform>("Focus", popup, false);
        Add<RectTransform>("TapToContinue", popup.focuse, false);
        popup.handIcon = Add<RectTransform>("Hand", popup, false);
        // The hand starts on its up frame; the down frame is inactive.
        popup.handUp = Add<RectTransform>("HandUp", popup.handIcon, true).gameObject;
        popup.handDown = Add<RectTransform>("HandDown", popup.handIcon, false).gameObject;
        popup.focusAnimation = new AnimationClip();
        return popup;
    }

    static T Add<T>(string name, Component parent, bool active) where T : Component
    {
        var gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.transform.SetParent(parent.transform);
        gameObject.SetActive(active);
        // The object already has a RectTransform, which is returned when T is RectTransform; any
        // other T is added.
        return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
    }
}
