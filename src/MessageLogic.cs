/*
 * Talks to the game server over TCP in frames of a two-byte length followed by main id, sub id and
 * fields, with multi-byte numbers in BitConverter's byte order. A background thread reads whole
 * frames into a locked queue. Dispatch drains that queue, and OnMessage picks a handler from
 * main*256+sub, reads fields through MsgPacket in wire order and hands them to GameRun, Desk,
 * Room, UI helpers or the events declared here. Send builds outgoing frames the same way. The
 * remaining static methods reset player states between rounds and decide whether the local player
 * can afford another round.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Signatures of the events OnMessage raises.
/// </summary>
public delegate void Event_Desk(int type, string desc);
public delegate void Event_Player_Change(Player p, int type);
public delegate void Event_LoginGame(int ret, Player p);
public delegate void Event_SetSound(int type, bool On_Off, float value);
public delegate void Event_ChangeDeskColor(byte type, int index);
public delegate void Event_Score(bool show);

/// <summary>
/// A received frame: main id, sub id and its fields, read in order.
/// </summary>
public class MsgPacket
{
    /// <summary>
    /// Main and Sub are the first two payload bytes; field reads start after them.
    /// </summary>
    public byte Main;
    public byte Sub;
    byte[] data;
    /// <summary>
    /// Read position; every Read method advances it past what it reads, so fields must be read in
    /// exactly the order they were written.
    /// </summary>
    int pos;

    public MsgPacket(byte[] frame)
    {
        Main = frame[0];
        Sub = frame[1];
        data = frame;
        pos = 2;
    }

    public byte ReadByte() { return data[pos++]; }
    public bool ReadBool() { return data[pos++] != 0; }
    public int ReadInt() { pos += 4; return BitConverter.ToInt32(data, pos - 4); }
    public long ReadLong() { pos += 8; return BitConverter.ToInt64(data, pos - 8); }
    public float ReadFloat() { pos += 4; return BitConverter.ToSingle(data, pos - 4); }

    /// <summary>
    /// A two-byte length, then that many UTF-8 bytes; pos ends just past the text.
    /// </summary>
    public string ReadString()
    {
        int len = BitConverter.ToUInt16(data, pos);
        pos += 2 + len;
        return Encoding.UTF8.GetString(data, pos - len, len);
    }

    /// <summary>
    /// A one-byte length, so at most 255 bytes, which are copied into a new list.
    /// </summary>
    public List<byte> ReadBytes()
    {
        int len = data[pos++];
        pos += len;
        return new List<byte>(new ArraySegment<byte>(data, pos - len, len));
    }

    // The action log: oper, seat, tile entries.
    public List<byte[]> ReadLog()
    {
        // A two-byte entry count, then three bytes per entry; the loop moves pos on by three each
        // time.
        int count = BitConverter.ToUInt16(data, pos);
        pos += 2;
        List<byte[]> ret = new List<byte[]>();
        for (int i = 0; i < count; i++, pos += 3)
            ret.Add(new byte[] { data[pos], data[pos + 1], data[pos + 2] });
        return ret;
    }
}

/// <summary>
/// The server connection: framing, the reader thread, the dispatch of received messages to the
/// table, the table's events and the senders.
/// </summary>
public static class MessageLogic
{
    public static event Event_Desk event_Desk;
    public static event Event_Player_Change event_DeskPlayerChangeInfo;
    public static event Event_LoginGame event_LoginGame;
    public static event Event_SetSound event_SetSound;
    public static event Event_ChangeDeskColor event_ChangeDeskColor;
    public static event Event_Score event_Score;

    public static byte m_LoginState = 0;
    // How the last round ended (4_14, 4_15), until OnSuanFenOver.
    public static byte G_SuanFenOverState = 0;

    /// <summary>
    /// One connection at a time: Connect overwrites client and stream, and Close drops the client.
    /// </summary>
    static TcpClient client;
    static NetworkStream stream;
    /// <summary>
    /// Shared by the reader thread and Dispatch; every access locks on the queue itself.
    /// </summary>
    static Queue<byte[]> received = new Queue<byte[]>();

    public static void Connect(string ip, int port)
    {
        client = new TcpClient();
        // Connect blocks until connected and lets a failure propagate to the caller.
        client.Connect(ip, port);
        stream = client.GetStream();
        Thread reader = new Thread(read);
        // A background thread does not keep the process alive at exit.
        reader.IsBackground = true;
        reader.Start(stream);
    }

    public static void Close()
    {
        if (client != null)
            client.Close();
        client = null;
    }

    // The reader thread only queues whole frames.
    static void read(object s)
    {
        NetworkStream ns = (NetworkStream)s;
        try
        {
            // Each frame starts with a two-byte length that counts only the bytes after it.
            byte[] head = new byte[2];
            while (true)
            {
                // ReadExactly blocks until the count arrives and throws at end of stream, which
                // lands in the catch and ends the thread.
                ns.ReadExactly(head, 0, 2);
                byte[] frame = new byte[BitConverter.ToUInt16(head, 0)];
                ns.ReadExactly(frame, 0, frame.Length);
                // Only complete frames reach the queue, so Dispatch never sees a partial one.
                lock (received)
                    received.Enqueue(frame);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("connection closed: " + e.Message);
        }
    }

    /// <summary>
    /// Fields are encoded by runtime type: a byte as itself, a bool as 1 or 0, a string as a
    /// two-byte length plus UTF-8 bytes; values of other types add nothing.
    /// </summary>
    public static void Send(byte main, byte sub, params object[] fields)
    {
        List<byte> buf = new List<byte>();
        buf.Add(main);
        buf.Add(sub);
        foreach (object f in fields)
        {
            if (f is byte)
                buf.Add((byte)f);
            else if (f is bool)
                buf.Add((bool)f ? (byte)1 : (byte)0);
            else if (f is string)
            {
                byte[] str = Encoding.UTF8.GetBytes((string)f);
                buf.AddRange(BitConverter.GetBytes((ushort)str.Length));
                buf.AddRange(str);
            }
        }
        // The length prefix counts main, sub and fields but not itself: SendMsg_3_1 has 5 payload
        // bytes, so 7 bytes go out.
        buf.InsertRange(0, BitConverter.GetBytes((ushort)buf.Count));
        // Before Connect there is no stream and the frame is dropped.
        if (stream != null)
            stream.Write(buf.ToArray(), 0, buf.Count);
    }

    // Runs on the main thread: every queued frame to its handler.
    public static void Dispatch()
    {
        // Each frame is dequeued under the lock but handled outside it, so the reader thread can
        // keep queuing while a handler runs.
        while (true)
        {
            byte[] frame;
            lock (received)
            {
                if (received.Count == 0)
                    return;
                frame = received.Dequeue();
            }
            OnMessage(new MsgPacket(frame));
        }
    }

    /// <summary>
    /// Converts a seat byte from the server with Desk.GetPlayerIndexBySiteId; handlers pass the
    /// result where a player index is expected.
    /// </summary>
    static byte index(byte seat)
    {
        return (byte)Desk.GetPlayerIndexBySiteId(seat);
    }

    /// <summary>
    /// The fixed order of player fields shared by the login (0x101) and seat (0x303) messages.
    /// </summary>
    static void readPlayer(MsgPacket m, Player p)
    {
        p.Uid = m.ReadInt();
        p.Nick = m.ReadString();
        p.HeadImgName = m.ReadString();
        p.SoundID = m.ReadInt();
        p.GameWinNum = m.ReadInt();
        p.GameLoseNum = m.ReadInt();
        p.m_Coin0 = m.ReadLong();
        p.m_Coin5 = m.ReadLong();
        p.m_Coin6 = m.ReadLong();
    }

    static void OnMessage(MsgPacket m)
    {
        GameRun run = GameRun.Self;
        // Main 4, sub 7 becomes 0x407; ids not listed here are ignored.
        switch (m.Main * 256 + m.Sub)
        {
            case 0x101:
                {
                    // The player fields follow the result byte and fill Desk.Players[0] whatever
                    // the result.
                    byte ret = m.ReadByte();
                    readPlayer(m, Desk.Players[0]);
                    if (ret == 1)
                        m_LoginState = (byte)CStateType.PLAYING;
                    // Each event is raised only when it has subscribers; the message is read
                    // either way.
                    if (event_LoginGame != null)
                        event_LoginGame(ret, Desk.Players[0]);
                }
                break;
            case 0x102:
                {
                    int type = m.ReadInt();
                    bool on = m.ReadBool();
                    float value = m.ReadFloat();
                    if (event_SetSound != null)
                        event_SetSound(type, on, value);
                }
                break;
            case 0x103:
                {
                    byte type = m.ReadByte();
                    int idx = m.ReadInt();
                    if (event_ChangeDeskColor != null)
                        event_ChangeDeskColor(type, idx);
                }
                break;
            case 0x302:
                Room.currRoomInfo.diJin = m.ReadLong();
                Room.currRoomInfo.coinType = m.ReadByte();
                Room.GetCurrRoomType().RoomName = m.ReadString();
                Desk.Kept = m.ReadBool();
                break;
            case 0x303:
                {
                    byte seat = m.ReadByte();
                    int type = m.ReadInt();
                    byte state = m.ReadByte();
                    Player p = new Player();
                    readPlayer(m, p);
                    // The local player's uid fills index 0, anyone else index 1.
                    byte idx = (byte)(p.Uid == Desk.Players[0].Uid ? 0 : 1);
                    p.PlayerIndex = idx;
                    p.Siteid = seat;
                    p.State = state;
                    // A new Player object replaces the one at that index instead of updating it.
                    Desk.Players[idx] = p;
                    if (event_DeskPlayerChangeInfo != null)
                        event_DeskPlayerChangeInfo(p, type);
                }
                break;
            case 0x304:
                {
                    int type = m.ReadInt();
                    string desc = m.ReadString();
                    if (event_Desk != null)
                        event_Desk(type, desc);
                }
                break;
            case 0x305:
                {
                    byte idx = index(m.ReadByte());
                    ChatBoxex.ShowChatBox(idx, m.ReadString());
                    string sound = m.ReadString();
                    if (sound != string.Empty)
                        SoundHelper.Self.PlayChatSound(sound, SoundType.chat, null);
                }
                break;
            case 0x401:
                // C# evaluates arguments left to right, so nested reads like these take the seat
                // byte first and then the next byte, matching wire order.
                run.G_PlayerReady(index(m.ReadByte()), m.ReadByte());
                break;
            case 0x402:
                {
                    byte dealer = index(m.ReadByte());
                    byte[] dice = m.ReadBytes().ToArray();
                    List<byte> hand = m.ReadBytes();
                    // Wire order here is dealer seat, dice list, hand list, caifu int, one more
                    // byte; G_SetCaifu is called before G_Begin.
                    int caifu = m.ReadInt();
                    run.G_SetCaifu(caifu, m.ReadByte());
                    run.G_Begin(dealer, dice, hand);
                }
                break;
            case 0x403:
                run.G_Fanlaizi(m.ReadByte(), m.ReadBytes(), m.ReadBytes());
                break;
            case 0x404:
                run.G_BuHua(index(m.ReadByte()), m.ReadByte(), m.ReadByte());
                break;
            case 0x405:
                run.G_BuhuaFapai(index(m.ReadByte()), m.ReadByte());
                break;
            case 0x406:
                run.G_Qipai(index(m.ReadByte()), (PaiOper)m.ReadByte(), m.ReadByte(), m.ReadInt());
                break;
            case 0x407:
                run.G_Oper(index(m.ReadByte()), (PaiOper)m.ReadByte(), m.ReadByte(), m.ReadByte());
                break;
            case 0x408:
                run.G_Tingpai(index(m.ReadByte()), m.ReadBytes(), m.ReadBytes(), m.ReadByte());
                break;
            case 0x409:
                {
                    List<byte>[] hands = { m.ReadBytes(), m.ReadBytes() };
                    List<byte>[] angang = { m.ReadBytes(), m.ReadBytes() };
                    run.G_SetLeftPai(hands, angang, m.ReadBytes());
                }
                break;
            case 0x40C:
                {
                    byte ret = m.ReadByte();
                    HuOpt.Self.HuTypeFX(ret, m.ReadLong(), m.ReadLong());
                    // A result of 1 sets flgIsZahu; any reply ends the pending win request that
                    // MJHelper.CheckHu opened.
                    MJHelper.flgIsZahu = ret == 1;
                    MJHelper.IsAskingHu = false;
                }
                break;
            case 0x40E:
                {
                    RETSuanfen sf = new RETSuanfen();
                    sf.WinnerIndex = index(m.ReadByte());
                    ulong type = (ulong)m.ReadLong();
                    sf.GetArr(sf.itemArr, type, (ulong)m.ReadLong());
                    sf.chumen = m.ReadInt();
                    sf.jiabei = m.ReadByte();
                    long score = m.ReadLong();
                    sf.defenlong[0] = score;
                    // The score text gets + when the winner is player index 0 and - otherwise: 120
                    // won by index 1 shows "-120", while defenlong[0] keeps the bare 120.
                    sf.defen = (sf.WinnerIndex == 0 ? "+" : "-") + score;
                    sf.fendinglv = m.ReadByte();
                    G_SuanFenOverState = m.ReadByte();
                    sf.userNames = Desk.Players[sf.WinnerIndex].Nick;
                    sf.Caifubeilv = GameString.cnString.Sf_djjb + ":" + run.CaifuPower + GameString.cnString.Sf_bei;
                    sf.jishu = GameString.cnString.Sf_dijin + ":" + Room.currRoomInfo.diJin;
                    List<byte> hand = m.ReadBytes();
                    run.G_Suanfen(sf, hand, m.ReadByte());
                }
                break;
            case 0x40F:
                G_SuanFenOverState = m.ReadByte();
                run.G_Huangzhuang();
                break;
            case 0x410:
                {
                    // Reconnect snapshot, read strictly in wire order; the last seven bytes go
                    // straight into G_ReConnect, evaluated left to right.
                    byte[] hands = m.ReadBytes().ToArray();
                    List<byte> mypai = m.ReadBytes();
                    byte leftNum = m.ReadByte();
                    byte dealer = index(m.ReadByte());
                    byte[] dice = m.ReadBytes().ToArray();
                    byte pizi = m.ReadByte();
                    List<byte> laizi = m.ReadBytes();
                    List<byte> gang = m.ReadBytes();
                    int caifu = m.ReadInt();
                    List<byte[]> log = m.ReadLog();
                    run.G_ReConnect(hands, mypai, leftNum, dealer, dice, pizi, laizi, gang, caifu, log,
                        m.ReadByte(), m.ReadByte(), m.ReadByte(), m.ReadByte(), m.ReadByte(), m.ReadByte(), m.ReadByte());
                }
                break;
            case 0x414:
                if (event_Score != null)
                    event_Score(m.ReadBool());
                break;
        }
    }

    public static void SendMsg_3_1(byte type, byte b1, byte b2)
    {
        Send(3, 1, type, b1, b2);
    }

    // The seated players start playing.
    public static void OnGameStart()
    {
        // Players still unCommit keep that state; every other one becomes playing.
        foreach (Player p in Desk.Players)
        {
            if (p.State != PlayerState.unCommit)
                p.State = PlayerState.playing;
        }
    }

    // After a round the players sit again, not ready.
    public static void OnGameSuanFen()
    {
        foreach (Player p in Desk.Players)
        {
            // Same rule as OnGameStart, but back to sit.
            if (p.State != PlayerState.unCommit)
                p.State = PlayerState.sit;
        }
    }

    // 0 while the local player can pay the room's stake for another round, else 1.
    public static byte OnGameOver()
    {
        // Compares the balance for the room's coinType with diJin: with diJin 100, a balance of 99
        // gives 1 and 100 gives 0.
        return (byte)(Desk.Players[0].GetCoin(Room.currRoomInfo.coinType) >= Room.currRoomInfo.diJin ? 0 : 1);
    }

    public static void OnSuanFenOver()
    {
        G_SuanFenOverState = 0;
    }
}
