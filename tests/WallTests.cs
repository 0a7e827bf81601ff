using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

public class WallTests
{
    internal static List<byte> Tiles(string s)
    {
        return new List<byte>(Array.ConvertAll(s.Split(' '), byte.Parse));
    }

    // The given head, then the other tiles of the 144 in value order (the flowers mid-wall, away
    // from both ends), the pizi last.
    internal static byte[] Wall(string head, byte pizi)
    {
        List<byte> w = Tiles(head);
        List<byte> rest = new List<byte>();
        List<byte> flowers = new List<byte>();
        for (byte v = 1; v <= 53; v++)
        {
            for (int n = v <= 7 || v >= 10 && v <= 40 && (v - 10) % 11 < 9 ? 4 : v >= 46 ? 1 : 0; n > 0; n--)
                (v >= 46 ? flowers : rest).Add(v);
        }
        foreach (byte v in w)
            Assert.True(rest.Remove(v) || flowers.Remove(v));
        rest.Remove(pizi);
        rest.InsertRange(rest.Count / 2, flowers);
        w.AddRange(rest);
        w.Add(pizi);
        return w.ToArray();
    }

    // The local player may discard.
    internal static bool Turn()
    {
        return GameRun.Self.playerHandsPai.CanChupai && GameRun.Self.playerHandsPai.MyPaiArr.TrueForAll(m => !m.Visible || m.EventsEnable);
    }

    internal static void Begin(Table t)
    {
        t.Until(() => Host.Find("UI/UIMainOper/btnBegin").activeSelf);
        Host.Run("send UI/UIMainOper sm_Begin_Click");
        t.Until(Turn);
    }

    // Presses the shown hand tile of that value.
    internal static void Press(int val)
    {
        foreach (string l in Host.Look("GameRun/HandsPai0").Split('\n'))
        {
            if (l.EndsWith("  tile " + val))
            {
                Host.Run("press " + l.Substring(0, l.IndexOf("  ")));
                return;
            }
        }
        Assert.Fail("no tile " + val);
    }

    static int Shown()
    {
        return Host.Find("GameRun/DeskPai0").GetComponentsInChildren<Majiang>().Length + Host.Find("GameRun/DeskPai1").GetComponentsInChildren<Majiang>().Length;
    }

    // The wall's face-up tiles showing the pizi 7.
    static int Pizi()
    {
        List<Majiang> ret = new List<Majiang>();
        Host.Find("GameRun").GetComponent<DeskPai>().FindPaiChangecol(ret, 7);
        return ret.Count;
    }

    [Fact]
    public void Wall_shows_the_tiles_left_after_deal_draws_and_reconnect()
    {
        using (Table t = new Table("alice", Wall("10 11 12 13 14 15 16 17 21 22 23 24 25 46", 7)))
        {
            t.Until(() => Host.Find("UI/UIMainOper/btnBegin").activeSelf);
            Host.Run("send UI/UIMainOper sm_Begin_Click");
            t.Until(() => GameRun.Self.LaiziArr.Count > 0);
            Assert.Equal(144 - 27, Shown());
            // The flower is replaced from the tail.
            t.Until(Turn);
            Assert.Equal(144 - 28, Shown());
            Assert.Equal(1, Pizi());
            // The bot's and then the own head draw.
            Press(25);
            t.Until(Turn);
            Assert.Equal(144 - 30, Shown());

            // The client restarts: a fresh scene logs in to the same server and gets 4_16.
            t.Restart();
            t.Until(Turn);
            Assert.Equal(144 - 30, Shown());
            Assert.Equal(1, Pizi());
        }
    }

    [Theory]
    // Self-drawn: the dealt hand wins; the shown slot 0 takes the last tile, once out of the rest.
    [InlineData("18 10 10 10 11 12 13 14 15 16 17 17 17 18", 0, "18 10 10 10 11 12 13 14 15 16 17 17 17 18")]
    // On the bot's discard of the first head draw: the hidden slot 0 shows the discard.
    [InlineData("10 10 10 11 12 13 14 15 16 17 17 18 18 1 2 2 2 2 3 3 3 3 4 4 4 4 5 18", 1, "18 10 10 10 11 12 13 14 15 16 17 17 18 18")]
    public void Winner_hand_reaches_the_settlement(string head, int discard, string hands)
    {
        using (Table t = new Table("alice", Wall(head, 39)))
        {
            Begin(t);
            if (discard != 0)
                Press(discard);
            t.Until(() => Host.Find("UI/HuOpt/btnHu").activeSelf);
            Host.Run("send UI/UIOperHelper sm_hu_click");
            t.Until(() => Host.Find("UI/UISuanfen/HandPai").GetComponentsInChildren<Majiang>().Length > 0, 10);
            Majiang[] shown = Host.Find("UI/UISuanfen/HandPai").GetComponentsInChildren<Majiang>();
            Assert.Equal(hands, string.Join(" ", Array.ConvertAll(shown, m => m.PaiVal)));
        }
    }
}
