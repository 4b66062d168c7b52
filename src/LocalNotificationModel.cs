/*
 * Schedules the game's local notifications. Initilize cancels every pending one, and
 * SchedulePushNotification queues an energy-full reminder and a daily-reward reminder when each
 * applies, logging one analytics event per reminder. A console command sends test notifications.
 * Every notification goes through SendNotification with the app icon, a star small icon and one
 * fixed colour.
 */
using KitchenParadise.Foundation.SystemUtilities;
using KitchenParadise.Game.DailyRewardManagement.Base;
using LocalNotification;
using SeganX;
using System;
using UnityEngine;

public class LocalNotificationModel {

	private static Color AppColor { get { return new Color(0f, 0.5f, 0f); } }

    public static void Initilize()
    {
        NotificationManager.CancelAll();       
    }

    public static void SchedulePushNotification(Game gameManager)
    {
        int energyFullDelay = 0;
        if (gameManager.player.energy < 10)
        {
            // The delay is the seconds needed to regenerate the missing energy plus a 60-second
            // margin. For example, energy 7 with regenerationTime 300 gives (10 - 7) * 300 + 60 =
            // 960.
            energyFullDelay = (10 - gameManager.player.energy) * gameManager.regenerationTime + 60;
            SendNotification(TimeSpan.FromSeconds(energyFullDelay), KitchenManagerUtility.GetPushNotificationTitle(), KitchenManagerUtility.GetPushNotificationMessageEnergyFull());
            AnalyticsManager.SendMainMenuEventAdjust(AnalyticsEventType.Notification, "Energy");
        }

        double timeLeftForDailyReward = ServiceLocator.Find<DailyRewardManager>().NextRewardDate().Subtract(ServiceLocator.Find<SystemClock>().CurrentDate()).TotalSeconds;
        // Zero or negative means the reward date has already passed, so no reward reminder is
        // scheduled.
        if(timeLeftForDailyReward > 0)
        {
            SendNotification(TimeSpan.FromSeconds(timeLeftForDailyReward), KitchenManagerUtility.GetPushNotificationTitle(), KitchenManagerUtility.GetDailyRewardPushNotificationMessage());
            AnalyticsManager.SendMainMenuEventAdjust(AnalyticsEventType.Notification, "DailyReward");
        }        
    }

    static void SendNotification(TimeSpan delay, string title, string message)
    {
        NotificationManager.SendWithAppIcon(delay, title, message, AppColor, NotificationIcon.Star);
    }

    [ConsoleAttribute("Test", "Push")]
    public static void SetLocalPushNotif(int msgIndex, int seconds)
    {
        // Index 0 sends the energy-full text and 1 the one-day text; any other index sends
        // nothing. The title here is the product name rather than the push title.
        switch(msgIndex){
            case 0:
                SendNotification(TimeSpan.FromSeconds(seconds), Application.productName, KitchenManagerUtility.GetPushNotificationMessageEnergyFull());
                break;
            case 1:
                SendNotification(TimeSpan.FromSeconds(seconds), Application.productName, KitchenManagerUtility.GetPushNotificationMessageOneDay());
                break;
            default:
                break;
        }
    }
}
