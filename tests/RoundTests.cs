using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// One round through the scene and the in-process server: the local player deals at seat 1.
public class RoundTests
{
    // The bot's 13 tiles in every wall.
    static readonly int[] Bot = { 21, 21, 21, 24, 24, 24, 26, 26, 26, 28, 28, 29, 29 };
    static readonly Regex tileLine = new Regex(@"^(\S+)  tile (\d+)\r?$", RegexOptions.Multiline);
    const string Hand = "GameRun/HandsPai0", Oper = "UI/UIOperHelper";

    // The dealer's 14, the bot's 13, the head draws, then the tail (its last tile the pizi).
    static Table Seat(int[] mine, int[] head, int[] tail)
    {
        return new Table("alice", mine.Concat(Bot).Concat(head).Concat(tail).Select(v => (byte)v).ToArray());
    }

    // Logs in, sits, gets ready and waits until the local dealer may act.
    static Table Deal(int[] mine, int[] head, params int[] tail)
    {
        Table t = Seat(mine, head, tail);
        t.Until(() => Shown("UI/UIMainOper/btnBegin"));
        Host.Run("send UI/UIMainOper sm_Begin_Click");
        t.Until(() => GameRun.Self.playerHandsPai.MyPaiArr.TrueForAll(m => m.EventsEnable));
        return t;
    }

    static bool Shown(string path)
    {
        return Host.Find(path).activeInHierarchy;
    }

    // The values of the tiles the screen shows under path, ascending.
    static List<int> Tiles(string path)
    {
        List<int> ret = tileLine.Matches(Host.Look(path)).Select(m => int.Parse(m.Groups[2].Value)).ToList();
        ret.Sort();
        return ret;
    }

    static List<int> Sorted(params int[] v)
    {
        return v.OrderBy(x => x).ToList();
    }

    static void Press(string path, int v)
    {
        Match m = tileLine.Matches(Host.Look(path)).First(x => x.Groups[2].Value == v.ToString());
        Host.Run("press " + m.Groups[1].Value);
    }

    // Discards v and waits until the bot has drawn and discarded in turn.
    static void Discard(Table t, int v)
    {
        int n = Tiles("GameRun/DachuPai1").Count;
        t.Until(() => GameRun.Self.playerHandsPai.MyPaiArr.TrueForAll(m => m.EventsEnable), 2);
        Press(Hand, v);
        // Well before the countdown could discard instead.
        t.Until(() => Tiles("GameRun/DachuPai1").Count > n, 3);
    }

    [Fact]
    public void Login_sit_and_get_ready()
    {
        using (Table t = Seat(new[] { 1, 1, 1, 2, 2, 2, 3, 3, 3, 4, 4, 4, 5, 5 }, new int[0], new[] { 6 }))
        {
            t.Until(() => Shown("UI/UIMainOper/btnBegin"));
            Host.Run("press UI/UIMainOper/btnBegin");
            Assert.False(Shown("UI/UIMainOper/btnBegin"));
            // 3_1 seats both players; notice 2 then sends 4_1, which deals.
            t.Until(() => GameRun.Self.CurrGameState == 2);
            string tags = Host.Look("UI/UIUserInfo");
            Assert.Contains("user0/name  \"[f0f0f0]alice[-]   [f8AA00]100000[-]\"", tags);
            Assert.Contains("user1/name  \"[f0f0f0]Bot[-]   [f8AA00]1000000000[-]\"", tags);
            Assert.Equal(PlayerState.playing, Desk.Players[0].State);
        }
    }

    static readonly int[] unsorted = { 35, 12, 3, 27, 18, 1, 33, 22, 10, 7, 39, 14, 25, 7 };

    [Fact]
    public void Deal_shows_wall_and_sorted_hand()
    {
        using (Table t = Deal(unsorted, new int[0], 6))
        {
            // 27 tiles dealt from the wall; 4_10 brought the pizi, face up at the tail end.
            List<int> wall = Tiles("GameRun/DeskPai0").Concat(Tiles("GameRun/DeskPai1")).ToList();
            Assert.Equal(117, wall.Count);
            Assert.Equal(new[] { 6 }, wall.Where(v => v != 0));
            List<int> shown = GameRun.Self.playerHandsPai.MyPaiArr.Where(m => m.Visible)
                .OrderBy(m => m.transform.localPosition.x).Select(m => (int)m.PaiVal).ToList();
            Assert.Equal(Sorted(unsorted), shown);
        }
    }

    [Fact]
    public void Wildcard_panel_and_glowing_laizi()
    {
        // Deal returns once 4_11 was answered by the dealer's turn.
        using (Table t = Deal(unsorted, new int[0], 6))
        {
            string panel = Host.Look("UI/UILaizi");
            Assert.Contains("mjLaizi  tile 7", panel);
            Assert.Contains("lbJiabei  \"X 2\"", panel);
            Assert.Contains("lbRoomName  \"Practice table\"", panel);
            foreach (Majiang m in GameRun.Self.playerHandsPai.MyPaiArr)
                Assert.Equal(m.PaiVal == 7, m.Shaoguang.activeSelf);
        }
    }

    [Fact]
    public void Flowers_exchanged_and_drawn_flower_replaced()
    {
        int[] mine = { 46, 11, 12, 13, 22, 23, 24, 33, 34, 35, 1, 1, 2, 3 };
        using (Table t = Deal(mine, new[] { 4, 47 }, 36, 15, 6))
        {
            Assert.Equal(new[] { 46 }, Tiles("GameRun/BuhuaPai0"));
            Assert.Contains(15, Tiles(Hand));
            Discard(t, 3);
            // The bot's 4 is passed, 47 drawn and sent as BUHUA, 36 comes from the tail.
            t.Until(() => Tiles(Hand).Contains(36));
            Assert.Equal(new[] { 46, 47 }, Tiles("GameRun/BuhuaPai0"));
            Assert.Equal(Sorted(11, 12, 13, 22, 23, 24, 33, 34, 35, 1, 1, 2, 15, 36), Tiles(Hand));
            Assert.Equal(113, Tiles("GameRun/DeskPai0").Count + Tiles("GameRun/DeskPai1").Count);
        }
    }

    [Fact]
    public void Draw_discard_and_pass()
    {
        int[] mine = { 11, 12, 13, 22, 23, 24, 33, 34, 35, 1, 1, 2, 3, 5 };
        using (Table t = Deal(mine, new[] { 4, 36 }, 6))
        {
            Discard(t, 5);
            Assert.Equal(new[] { 5 }, Tiles("GameRun/DachuPai0"));
            Assert.Equal(new[] { 4 }, Tiles("GameRun/DachuPai1"));
            // Nothing to claim on the bot's 4: the pass draws the next head tile.
            t.Until(() => Tiles(Hand).Count == 14);
            Assert.Equal(Sorted(11, 12, 13, 22, 23, 24, 33, 34, 35, 1, 1, 2, 3, 36), Tiles(Hand));
        }
    }

    [Fact]
    public void Claims_chi_with_choice_peng_open_kong()
    {
        int[] mine = { 11, 12, 14, 15, 22, 22, 33, 33, 33, 1, 2, 3, 4, 5 };
        using (Table t = Deal(mine, new[] { 13, 22, 33 }, 36, 6))
        {
            Discard(t, 1);
            t.Until(() => Shown(Oper + "/btnChi"));
            Host.Run("send " + Oper + " sm_chi_click");
            Assert.Equal(Sorted(11, 12, 13, 12, 13, 14, 13, 14, 15), Tiles(Oper + "/operSelect"));
            // The strip lists CHI_L, CHI_M, CHI_R: the fourth tile picks 12-13-14.
            Host.Run("press " + Oper + "/operSelect/mj[3]");
            t.Until(() => Tiles("GameRun/CpgPai0").Count == 3);
            // The picked tile's hover-out, after the chi hid 12 and 14, finds nothing to restore.
            GameRun.Self.playerHandsPai.FindOperPaiChangecol(12, PaiOper.OPER_CHI_M, false);
            Discard(t, 2);
            t.Until(() => Shown(Oper + "/btnPeng"));
            Host.Run("send " + Oper + " sm_peng_click");
            t.Until(() => Tiles("GameRun/CpgPai0").Count == 6);
            Discard(t, 3);
            t.Until(() => Shown(Oper + "/btnGang"));
            Host.Run("send " + Oper + " sm_gang_click");
            t.Until(() => Tiles(Hand).Contains(36));
            Assert.Equal(Sorted(12, 13, 14, 22, 22, 22, 33, 33, 33, 33), Tiles("GameRun/CpgPai0"));
            Assert.Empty(Tiles("GameRun/DachuPai1"));
            Assert.Equal(Sorted(11, 15, 4, 5, 36), Tiles(Hand));
        }
    }

    // Picks the kong of value v from the kong button (its strip when there is a choice).
    static void Kong(Table t, int v)
    {
        t.Until(() => Shown(Oper + "/btnGang"));
        Host.Run("send " + Oper + " sm_gang_click");
        if (Shown(Oper + "/operSelect"))
            Press(Oper + "/operSelect", v);
    }

    [Fact]
    public void Own_kongs_concealed_pizi_laizi_added()
    {
        // Pizi 15, laizi 16; tail draws 34, 36, 38, 12.
        int[] mine = { 2, 2, 2, 2, 15, 16, 23, 23, 4, 5, 6, 7, 32, 39 };
        using (Table t = Deal(mine, new[] { 23, 1, 23 }, 12, 38, 36, 34, 15))
        {
            Kong(t, 2);
            t.Until(() => Tiles(Hand).Contains(34));
            Kong(t, 15);
            t.Until(() => Tiles(Hand).Contains(36));
            Kong(t, 16);
            t.Until(() => Tiles(Hand).Contains(38));
            Discard(t, 4);
            t.Until(() => Shown(Oper + "/btnPeng"));
            Host.Run("send " + Oper + " sm_peng_click");
            t.Until(() => Tiles("GameRun/CpgPai0").Count == 7);
            Discard(t, 5);
            // The bot's 1 is passed; the drawn 23 joins the peng.
            Kong(t, 23);
            t.Until(() => Tiles(Hand).Contains(12));
            Assert.Equal(Sorted(2, 2, 2, 2, 23, 23, 23, 23), Tiles("GameRun/CpgPai0"));
            Assert.Equal(new[] { 15, 16 }, Tiles("GameRun/BuhuaPai0"));
            Assert.Equal(Sorted(6, 7, 32, 39, 34, 36, 38, 12), Tiles(Hand));
        }
    }

    [Fact]
    public void Ready_hand_two_clicks_waits_and_auto_discard()
    {
        // Pizi 35 (face up on the wall), laizi 36: discarding 1 waits on 32, 35 and the laizi.
        int[] mine = { 11, 12, 13, 14, 15, 16, 22, 23, 24, 27, 27, 33, 34, 1 };
        using (Table t = Deal(mine, new[] { 4, 5 }, 35))
        {
            t.Until(() => Shown(Oper + "/btnTing"));
            Host.Run("send " + Oper + " sm_ting_click");
            Press(Hand, 1);
            Assert.Contains(1, Tiles(Hand));
            string look = Host.Look(Oper + "/tingpai2");
            List<string> waits = tileLine.Matches(look).Select(m => m.Groups[2].Value)
                .Zip(Regex.Matches(look, "count.*  \"(\\d+)\"").Select(m => m.Groups[1].Value), (v, n) => v + ":" + n)
                .OrderBy(s => s).ToList();
            Assert.Equal(new[] { "32:4", "35:3", "36:4" }, waits);
            Press(Hand, 1);
            // TING brings the bot's hand; its 4 is passed and the drawn 5 goes by the countdown.
            t.Until(() => Tiles("GameRun/DachuPai0").Contains(5), 5);
            Assert.Equal(new[] { 1, 5 }, Tiles("GameRun/DachuPai0"));
            Assert.Equal(Sorted(Bot), Tiles("GameRun/HandsPai1"));
            Assert.Equal(Sorted(mine.Take(13).ToArray()), Tiles(Hand));
        }
    }

    [Fact]
    public void Win_popup_doubling_settlement_and_reset()
    {
        // Flowers 46, 47 become 25 and 2; the bot's 25 is below the minimum, the drawn 25 after a doubling is not.
        int[] mine = { 12, 13, 14, 15, 16, 17, 33, 34, 35, 36, 37, 38, 46, 47 };
        using (Table t = Deal(mine, new[] { 25, 25, 1 }, 2, 25, 5))
        {
            Discard(t, 2);
            // The popup grows from nothing; below the minimum it offers only the doubling.
            t.Until(() => Host.Look("UI/HuOpt").Contains("Label4  \"未达到起胡番数\""));
            Assert.True(Shown("UI/HuOpt/btnBei"));
            Assert.False(Shown("UI/HuOpt/btnHu"));
            Host.Run("send " + Oper + " sm_bei_click");
            t.Until(() => Host.Look("UI/HuOpt").Contains("btnHu"));
            Assert.True(Shown("UI/HuOpt/btnBei"));
            string popup = Host.Look("UI/HuOpt");
            // (menqing 2 + no terminals 2 + self-drawn 2 + flowers 2) x 2, times caifu 2 and dijin 10.
            foreach (string s in new[] { "Label0  \"胡牌番数：\"", "Label1  \"16番\"", "Label2  \"320金币\"" })
                Assert.Contains(s, popup);
            Host.Run("send " + Oper + " sm_hu_click");
            t.Until(() => Host.Look("UI/UISuanfen/user/lbdefen").Contains("\"+320\""));
            int[] won = { 12, 13, 14, 15, 16, 17, 25, 25, 33, 34, 35, 36, 37, 38 };
            Assert.Equal(Sorted(won), Tiles(Hand));
            Assert.Equal(Sorted(Bot), Tiles("GameRun/HandsPai1"));
            Assert.All(GameRun.Self.playerHandsPai.GetMyHandsPaiArr(1).Where(m => m.Visible),
                m => Assert.Contains("mjDaopai", m.animation.played));
            string panel = Host.Look("UI/UISuanfen");
            foreach (string s in new[] { "\"alice\"", "\"财富倍率:2倍\"", "\"底金:10\"", "\"门前清\"", "\"断幺\"", "\"自摸\"",
                "\"花牌\"", "jibenfanshu0  \"8番\"", "\"加倍\"", "\"x2\"", "\"合计\"", "\"16番\"" })
                Assert.Contains(s, panel);
            Assert.Equal(Sorted(won), Tiles("UI/UISuanfen/HandPai"));
            Assert.Equal(new[] { 46, 47 }, Tiles("UI/UISuanfen/Buhuapai"));
            t.Until(() => Shown("UI/UIMainOper/btnBegin"));
            Assert.Empty(Tiles("GameRun"));
            Assert.Equal(1, GameRun.Self.CurrGameState);
            Assert.False(Shown("UI/UILaizi"));
        }
    }
}
