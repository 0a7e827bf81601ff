// The frames and fields of the messages, each message's fields reaching its call, the win question, the round rules.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MessageTests
{
    // The local dealer's 14 and the bot's 13, then head draws; the pizi 39 (laizi 40) at the tail.
    static byte[] wall(params byte[] dealer)
    {
        List<byte> w = new List<byte>(dealer);
        w.AddRange(new byte[] { 1, 2, 3, 4, 5, 6, 7, 11, 14, 17, 22, 25, 28, 33, 34, 35, 39 });
        return w.ToArray();
    }

    static readonly byte[] plain = { 1, 2, 3, 4, 5, 6, 7, 10, 13, 16, 21, 24, 27, 32 };

    // Logged in, seated by the server, dealt: the local dealer's turn.
    static Table dealt(byte[] hand)
    {
        Table t = new Table("alice", wall(hand));
        t.Until(() => Host.Find("UI/UIMainOper/btnBegin").activeSelf);
        Host.Run("send UI/UIMainOper sm_Begin_Click");
        t.Until(() => Host.Find("UI/UIDaojishi").activeSelf);
        return t;
    }

    // Operator lines; a number runs that many simulated seconds.
    static void push(Table t, string lines)
    {
        foreach (string line in lines.Split('|'))
        {
            float s;
            if (float.TryParse(line, out s))
                t.Run(s);
            else
                t.Server.Command(line);
        }
        t.Run(0.5f);
    }

    [Fact]
    public void Frames_carry_every_field_type()
    {
        using (Table t = new Table())
        {
            t.Until(() => MessageLogic.m_LoginState == (byte)CStateType.PLAYING);
            string text = new string('麻', 100);
            int type = 0;
            string desc = null;
            float volume = 0;
            MessageLogic.event_Desk += (a, b) => { type = a; desc = b; };
            MessageLogic.event_SetSound += (a, b, c) => volume = c;
            // One burst: the reader splits the stream by the length prefixes (a 300-byte string).
            push(t, "send 3 4 i:-7 s:" + text + "|send 1 2 i:3 o:true f:-0.75|send 3 2 l:-5000000000 b:6 s:麻将房 o:true"
                + "|send 3 3 b:2 i:20 b:3 i:1 s:alice s:h i:1 i:3 i:2 l:0 l:0 l:0"
                // 4_16: hand counts, the hand, left, dealer seat, dice, pizi, laizi, gang, caifu, a log of 2 (seat 2 is local), then 7 bytes.
                + "|send 4 16 B:13,13 B:10,11,12,13,14,15,16,17,18,21,22,23,24 b:60 b:2 B:1,2,3,4 b:9 B:11 B:9 i:4"
                + " b:2 b:0 b:2 b:2 b:12 b:2 b:1 b:33 b:0 b:2 b:0 b:0 b:0 b:0 b:0");
            Assert.Equal(-7, type);
            Assert.Equal(text, desc);
            Assert.Equal(-0.75f, volume);
            Assert.Equal(-5000000000L, Room.currRoomInfo.diJin);
            Assert.Equal(6, Room.currRoomInfo.coinType);
            Assert.Equal("麻将房", Room.GetCurrRoomType().RoomName);
            Assert.True(Desk.Kept);
            Assert.Equal(new byte[] { 11 }, GameRun.Self.LaiziArr);
            Assert.Equal(4, GameRun.Self.CaifuPower);
            Assert.Equal(2, GameRun.Self.Jbcishu);
            Assert.Contains("tile 12", Host.Look("GameRun/DachuPai0"));
            Assert.Contains("tile 33", Host.Look("GameRun/DachuPai1"));
        }
    }

    public static IEnumerable<object[]> Messages()
    {
        Func<string, string, bool> shows = (path, text) => Host.Look(path).Contains(text);
        yield return new object[] { "send 1 2 i:2 o:false f:0.25",
            (Func<bool>)(() => SoundHelper.Self.targets[0].volume == 0.25f && !SoundHelper.Self.BackSoundEnable) };
        yield return new object[] { "send 1 3 b:1 i:3", (Func<bool>)(() => GameRun.Self.deskMian.color == new Color32(164, 96, 255, 255)) };
        // The local uid at seat 2: index 0, so a chat from seat 2 is the local bubble.
        yield return new object[] { "send 3 3 b:2 i:20 b:3 i:1 s:阿丽 s:h i:2 i:7 i:-3 l:1 l:2 l:3|send 3 5 b:2 s:你好 s:hello",
            (Func<bool>)(() => Desk.Players[0].Siteid == 2 && Desk.Players[0].GameLoseNum == -3 && shows("UI/UIUserInfo/user0", "阿丽")
                && shows("UI/ChatBoxex/chat0", "你好") && SoundHelper.Self.targets[(int)SoundType.chat].played.Count == 1) };
        yield return new object[] { "send 3 3 b:2 i:20 b:2 i:42 s:Bob s:h i:3 i:0 i:0 l:77 l:0 l:0",
            (Func<bool>)(() => Desk.Players[1].Uid == 42 && Desk.Players[1].PlayerIndex == 1 && shows("UI/UIUserInfo/user1", "Bob[-]   [f8AA00]77")) };
        yield return new object[] { "send 3 4 i:4 s:x",
            (Func<bool>)(() => shows("UI/UIFrmTips", GameString.cnString.Tp_likai) && Host.Find("UI/UIMainOper/btnBegin").activeSelf) };
        // The local win's settlement (type mask: pengpeng 6, other: zimo 2); once its panel has closed, 4_20 opens it again.
        yield return new object[] { "send 4 14 b:1 l:4398046511104 l:35184372088832 i:8 b:1 l:160 b:1 b:0 B:1,2,3,4,5,6,7,10,13,16,21,24,27,32 b:32|16|send 4 20 o:true",
            (Func<bool>)(() => Array.TrueForAll(new[] { "\"alice\"", "\"+160\"", GameString.cnString.HTY_PPH, GameString.cnString.FIX_ZIMO, "\"x2\"", "\"8番\"", "底金:10", "dafei" },
                s => shows("UI/UISuanfen", s))) };
        // A drawn round: its end state is consumed, and another round is offered.
        yield return new object[] { "send 4 15 b:3|6", (Func<bool>)(() => MessageLogic.G_SuanFenOverState == 0 && Host.Find("UI/UIMainOper/btnBegin").activeSelf) };
    }

    [Theory]
    [MemberData(nameof(Messages))]
    public void Messages_reach_their_calls(string lines, Func<bool> done)
    {
        using (Table t = dealt(plain))
        {
            push(t, lines);
            Assert.True(done(), Host.Look(null));
        }
    }

    // A winning deal: HU asks 4_22, and the stand-in's answer (qingyise 24, menqing 2, zimo 2) reaches the popup: x caifu 2 x diJin 10.
    [Fact]
    public void Offered_win_asks_the_server()
    {
        using (Table t = dealt(new byte[] { 10, 11, 12, 13, 14, 15, 16, 17, 18, 11, 12, 13, 15, 15 }))
        {
            t.Until(() => Host.Find("UI/HuOpt/btnHu").activeSelf, 2);
            t.Run(0.5f);
            Assert.False(MJHelper.flgIsZahu);
            Assert.Contains("\"28番\"", Host.Look("UI/HuOpt"));
            Assert.Contains("\"560金币\"", Host.Look("UI/HuOpt"));
        }
    }

    // Pushed frames with no round at the server, so no answer comes until one is pushed.
    [Fact]
    public void Win_popup_waits_for_the_answer()
    {
        using (Table t = new Table())
        {
            t.Until(() => MessageLogic.m_LoginState == (byte)CStateType.PLAYING);
            push(t, "send 3 3 b:1 i:20 b:3 i:1 s:alice s:h i:1 i:3 i:2 l:0 l:0 l:0|send 4 2 b:1 B:1,2,3,4 B:10,11,12,21,22,23,32,33,34,1,1,1,5,5 i:2 b:2|5"
                + "|send 4 3 b:39 B:40 B:39|1|send 4 6 b:1 b:1 b:0 i:50|2");
            Assert.True(MJHelper.IsAskingHu);
            Assert.False(Host.Find("UI/HuOpt/btnBei").activeSelf);
            push(t, "send 4 12 b:1 l:0 l:281474976710656");
            Assert.False(MJHelper.IsAskingHu);
            Assert.True(MJHelper.flgIsZahu);
            Assert.True(Host.Find("UI/HuOpt/btnBei").activeSelf);
            Assert.False(Host.Find("UI/HuOpt/btnHu").activeSelf);
            Assert.Contains(GameString.cnString.Hu_weidaqihu, Host.Look("UI/HuOpt"));
        }
    }

    [Theory]
    [InlineData(PlayerState.sit, PlayerState.playing, PlayerState.sit)]
    [InlineData(PlayerState.ready, PlayerState.playing, PlayerState.sit)]
    [InlineData(PlayerState.unCommit, PlayerState.unCommit, PlayerState.unCommit)]
    public void Round_start_and_settlement_move_seated_players(byte before, byte started, byte settled)
    {
        MessageLogic.G_SuanFenOverState = 8;
        Desk.Players = new Player[] { new Player { State = before }, new Player { State = PlayerState.ready } };
        MessageLogic.OnGameStart();
        Assert.Equal(new byte[] { started, PlayerState.playing }, new byte[] { Desk.Players[0].State, Desk.Players[1].State });
        MessageLogic.OnGameSuanFen();
        Assert.Equal(new byte[] { settled, PlayerState.sit }, new byte[] { Desk.Players[0].State, Desk.Players[1].State });
        MessageLogic.OnSuanFenOver();
        Assert.Equal(0, MessageLogic.G_SuanFenOverState);
    }

    // 0 (another round) while the local player holds diJin in the room's coin type.
    [Theory]
    [InlineData(0, 100, 0, 0, 0)]
    [InlineData(0, 99, 1000, 1000, 1)]
    [InlineData(5, 0, 100, 0, 0)]
    [InlineData(5, 1000, 99, 1000, 1)]
    [InlineData(6, 0, 0, 100, 0)]
    [InlineData(6, 1000, 1000, 99, 1)]
    public void Another_round_needs_diJin_in_the_room_coin(byte coinType, long coin0, long coin5, long coin6, byte over)
    {
        Desk.Players = new Player[] { new Player { m_Coin0 = coin0, m_Coin5 = coin5, m_Coin6 = coin6 }, new Player() };
        Room.currRoomInfo = new RoomInfo { diJin = 100, coinType = coinType };
        Assert.Equal(over, MessageLogic.OnGameOver());
    }
}
