using KitchenParadise.Foundation.Base.Configuration;
using KitchenParadise.Foundation.Base.Logging;
using KitchenParadise.Foundation.SystemUtilities;
using KitchenParadise.Foundation.Unity;
using KitchenParadise.Foundation.Unity.Server;
using KitchenParadise.Foundation.Unity.SplitTesting;
using KitchenParadise.Game.Core;
using KitchenParadise.Game.DailyRewardManagement.Base;
using KitchenParadise.Game.PvP;
using Network;

/// <summary>
/// The start of the game: Unity wakes it when the scene loads, and it creates every service.
/// </summary>
public class Game : TelreTro.GameManager
{
    public CohortConfigurationMaster cohort;
    public Player player = new Player();

    /// <summary>
    /// Seconds for one point of energy to come back.
    /// </summary>
    public int regenerationTime;
    public int TutorialSequenceNumber;

    private void Awake()
    {
        Base.gameManager = this;

        var configurationManager = new ConfigurationManager();
        ServiceLocator.Register(configurationManager);
        cohort.RegisterConfigurations(configurationManager);

        ServiceLocator.Register(gameObject.AddComponent<UnityClock>());
        ServiceLocator.Register(gameObject.AddComponent<UnityMainThreadDispatcher>());
        ServiceLocator.Register(new EventManager());
        ServiceLocator.Register(new SystemClock());
        ServiceLocator.Register(new DailyRewardManager());
        ServiceLocator.Register(new PvpProfileManager());
        ServiceLocator.Register(new InGameMessageLogger());
        ServiceLocator.Register(new UnityServerConnection());

        var serverManager = new ServerManager();
        configurationManager.Configure(serverManager);
        serverManager.Init();
        ServiceLocator.Register(serverManager);

        LocalNotificationModel.Initilize();
    }

    /// <summary>
    /// Notifications are scheduled anew each time the player leaves the game.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        LocalNotificationModel.Initilize();
        if (paused)
        {
            LocalNotificationModel.SchedulePushNotification(this);
        }
    }
}
