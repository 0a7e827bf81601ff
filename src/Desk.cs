/// <summary>
/// The table: two players, index 0 the local one.
/// </summary>
public static class Desk
{
    public static Player[] Players = { new Player(), new Player() };
    // A kept (private) desk stays after a round; matched tables are left.
    public static bool Kept;

    public static int GetPlayerIndexBySiteId(int site)
    {
        return site == Players[0].Siteid ? 0 : 1;
    }

    public static bool IsInDesk()
    {
        return Kept && Players[0].State != PlayerState.unCommit;
    }
}

public class RoomInfo
{
    public long diJin = 1;
    public byte coinType;
}

public class RoomType
{
    public string RoomName = string.Empty;
}

/// <summary>
/// The room the table is in, from message 3_2.
/// </summary>
public static class Room
{
    public static RoomInfo currRoomInfo = new RoomInfo();
    static RoomType currRoomType = new RoomType();

    public static RoomType GetCurrRoomType()
    {
        return currRoomType;
    }
}
