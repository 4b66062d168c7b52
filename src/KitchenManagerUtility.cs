/// <summary>
/// The texts of the push notifications.
/// </summary>
public static class KitchenManagerUtility
{
    /// <summary>
    /// Each getter returns one fixed text, the same on every call.
    /// </summary>
    public static string GetPushNotificationTitle()
    {
        return "آشپزخانه منتظر توست";
    }

    /// <summary>
    /// Nothing here reads the player's state or energy; the caller decides when each text applies.
    /// </summary>
    public static string GetPushNotificationMessageEnergyFull()
    {
        return "انرژی‌ات پر شد، بیا آشپزی کنیم!";
    }

    public static string GetDailyRewardPushNotificationMessage()
    {
        return "جایزه روزانه‌ات آماده است!";
    }

    public static string GetPushNotificationMessageOneDay()
    {
        return "یک روز است که به آشپزخانه سر نزده‌ای!";
    }
}
