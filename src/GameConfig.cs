/// <summary>
/// Client settings.
/// </summary>
public static class GameConfig
{
    public static string SoundResPath = "sound";
    public static string ServerIP = "127.0.0.1";
    public static int ServerPort = 9000;
    public static string UserName = "player";
}

/// <summary>
/// VIP levels from coin6.
/// </summary>
public static class GameSDK
{
    static readonly long[] vipCoin6 = { 10, 30, 60, 100, 200, 300, 500, 800, 1000, 2000, 3000, 5000, 8000, 10000, 20000, 50000, 100000, 200000, 500000, 1000000 };

    // The fine level: how many thresholds coin6 reaches.
    public static int GetVIPLevel(long coin6)
    {
        int lv = 0;
        while (lv < vipCoin6.Length && coin6 >= vipCoin6[lv])
            lv++;
        return lv;
    }

    public static int GetVipLevelByCoin6(long coin6)
    {
        return GetVIPLevel(coin6) / 5;
    }
}
