/*
 * Tests what the app does when paused: it schedules local notifications for full energy and for
 * the daily reward, and resuming clears them. Other tests cover the console Push command, the
 * frame-based UnityWatch timer and the analytics dictionary helpers. Most tests load a fresh scene
 * and then read NotificationManager.pending or the console log.
 */
using System;
using System.Collections.Generic;
using Foundation.Hawk.Analytics;
using KitchenParadise.Foundation.Unity;
using KitchenParadise.Game.DailyRewardManagement.Base;
using KitchenParadise.Overlay.Analytics;
using LocalNotification;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void PausingSchedulesTheEnergyAndDailyRewardNotifications()
    {
        TestScene.Load();
        // A reward taken 12 hours ago makes the reward notification's delay fall just under 12
        // hours, as the range below checks.
        ServiceLocator.Find<DailyRewardManager>().lastRewardDate = DateTime.Now.AddHours(-12);

        PlayerLoop.SendApplicationPause(true);

        Assert.Equal(2, NotificationManager.pending.Count);
        // The energy notification comes first, with a 960-second delay for the scene's starting
        // energy.
        Assert.Equal(TimeSpan.FromSeconds(960), NotificationManager.pending[0].Delay);
        Assert.Equal(KitchenManagerUtility.GetPushNotificationMessageEnergyFull(), NotificationManager.pending[0].Message);
        Assert.InRange(NotificationManager.pending[1].Delay.TotalHours, 11.9, 12);
        Assert.Equal(KitchenManagerUtility.GetDailyRewardPushNotificationMessage(), NotificationManager.pending[1].Message);
        Assert.Equal(1, TestScene.Count("Notification: Energy"));
        Assert.Equal(1, TestScene.Count("Notification: DailyReward"));

        // Resuming removes every pending notification.
        PlayerLoop.SendApplicationPause(false);
        Assert.Empty(NotificationManager.pending);
    }

    [Fact]
    public void FullEnergyAndADueRewardScheduleNothing()
    {
        var game = TestScene.Load();
        // With energy at 10 and a reward already due, the pause schedules neither notification.
        game.player.energy = 10;
        ServiceLocator.Find<DailyRewardManager>().lastRewardDate = DateTime.Now.AddDays(-2);

        PlayerLoop.SendApplicationPause(true);

        Assert.Empty(NotificationManager.pending);
    }

    [Fact]
    public void TheConsolePushCommandSendsTheMessageOfItsIndex()
    {
        TestScene.Load();

        // The arguments are a message index and a delay in seconds. Indexes 0 and 1 schedule a
        // notification, while index 2 adds none, so two remain pending.
        SeganX.Console.Execute("Test", "Push", "0", "5");
        SeganX.Console.Execute("Test", "Push", "1", "7");
        SeganX.Console.Execute("Test", "Push", "2", "9");

        Assert.Equal(2, NotificationManager.pending.Count);
        Assert.Equal(TimeSpan.FromSeconds(5), NotificationManager.pending[0].Delay);
        // The title is the product name.
        Assert.Equal(Application.productName, NotificationManager.pending[0].Title);
        Assert.Equal(KitchenManagerUtility.GetPushNotificationMessageEnergyFull(), NotificationManager.pending[0].Message);
        Assert.Equal(KitchenManagerUtility.GetPushNotificationMessageOneDay(), NotificationManager.pending[1].Message);
    }

    [Fact]
    public void TheWatchCountsFrameTimeOnlyWhileRunning()
    {
        var watch = TestScene.Load().gameObject.AddComponent<UnityWatch>();

        watch.StartWatch();
        TestScene.Run(1f);
        watch.StopWatch();
        TestScene.Run(1f);
        // Stopping freezes the duration, so the second second of frames adds nothing.
        Assert.Equal(1f, watch.Duration(), 3);

        watch.ResumeWatch();
        TestScene.Run(0.5f);
        // Resuming adds to the stored 1 second instead of restarting, giving 1.5.
        Assert.Equal(1.5f, watch.Duration(), 3);

        watch.StartWatch();
        TestScene.Run(0.2f);
        // StartWatch restarts from zero, so only the last 0.2 seconds count.
        Assert.Equal(0.2f, watch.Duration(), 3);
    }

    [Fact]
    public void TheAnalyticsHelpersBuildTheParameters()
    {
        int gold = 60000;
        // The callback reads gold when the parameter is fetched, so it sees 100 rather than 60000.
        // The string asserted for it differs from the plain value.
        var parameters = new Dictionary<string, object>()
            .SetParam(new AnalyticsAdjust.ParameterCallback { paramName = "gold", callback = () => gold })
            .SetParam("level", (object)3);
        gold = 100;

        Assert.Equal("49900", parameters.GetDevtodevParam("gold"));
        Assert.Equal("3", parameters.GetDevtodevParam("level"));
        // A missing key gives an empty string.
        Assert.Equal(string.Empty, parameters.GetDevtodevParam("gems"));
        // A plain SetParam replaces the callback entry, so the value comes back unchanged as
        // "100".
        Assert.Equal("100", parameters.SetParam("gold", (object)gold).GetDevtodevParam("gold"));
        Assert.Equal(new List<string> { "a", "b" }, new List<string>().AddKey("a").AddKey("b"));
    }
}
