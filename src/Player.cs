/// <summary>
/// A player at the table, filled from the server's messages.
/// </summary>
public class Player
{
    public byte PlayerIndex;
    public byte Siteid;
    public byte State = PlayerState.unCommit;
    public int SoundID = 1;
    public int Uid;
    public string Nick = string.Empty;
    public string HeadImgName = string.Empty;
    public long m_Coin0;
    public long m_Coin5;
    public long m_Coin6;
    public int GameWinNum;
    public int GameLoseNum;

    public string shortNick
    {
        get { return Nick.Length > 6 ? Nick.Substring(0, 6) : Nick; }
    }

    public long GetCoin(byte coinType)
    {
        switch (coinType)
        {
            case 5:
                return m_Coin5;
            case 6:
                return m_Coin6;
            default:
                return m_Coin0;
        }
    }
}

/// <summary>
/// Player states as the server sends them.
/// </summary>
public static class PlayerState
{
    public const byte unCommit = 0;
    public const byte sit = 1;
    public const byte ready = 2;
    public const byte playing = 3;
    public const byte robot = 4;
}

public enum CStateType
{
    NONE,
    PLAYING,
}

/// <summary>
/// Spoken calls; the number names the sound file.
/// </summary>
public enum PlayerOperMode
{
    chi = 101,
    peng,
    gang,
    ting,
    jiaBei,
    chongBao,
    hu,
}
