/*
 * Tests the tile-count model that MJHelper keeps for a hand, and the offers it builds from that
 * model. Hand fills a model from a tile string. Opers reads the static MJHelper.CurrOper list that
 * each check rebuilds. Model reads the private counts by reflection, and Shown reads the hand on
 * screen, so the two can be compared after plays through the scene or direct Oper calls. Each test
 * opens a Table first, and the static state it reads is checked inside that using block.
 */
using System.Collections.Generic;
using System.Reflection;
using Xunit;

public class MJHelperTests
{
    // A hand model holding tiles; laizi and pizi 0 mean none.
    static MJHelper Hand(string tiles, byte laizi = 0, byte pizi = 0)
    {
        MJHelper h = new MJHelper();
        h.AddPai(WallTests.Tiles(tiles));
        h.SetLaizi(new List<byte> { laizi }, new List<byte> { pizi });
        return h;
    }

    static string Opers()
    {
        // Substring(5) cuts the "OPER_" prefix, so PaiOper.OPER_CHI_R on tile 11 reads "CHI_R:11".
        return string.Join(" ", MJHelper.CurrOper.ConvertAll(o => o.Oper.ToString().Substring(5) + ":" + o.Pai));
    }

    // MJHelper's tile counts as an ascending list.
    static List<byte> Model(MJHelper h)
    {
        // The private field hand counts tiles by value, and index 0 is skipped; counts c[1] = 3
        // and c[5] = 2 expand to 1 1 1 5 5.
        int[] c = (int[])typeof(MJHelper).GetField("hand", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(h);
        List<byte> ret = new List<byte>();
        for (byte v = 1; v < c.Length; v++)
        {
            for (int n = 0; n < c[v]; n++)
                ret.Add(v);
        }
        return ret;
    }

    // The local hand's shown tiles, ascending.
    static List<byte> Shown()
    {
        List<byte> ret = GameRun.Self.playerHandsPai.MyPaiArr.FindAll(m => m.Visible).ConvertAll(m => m.PaiVal);
        ret.Sort();
        return ret;
    }

    [Fact]
    public void Offers_ting_then_chi_in_play_and_keeps_the_hand_model()
    {
        using (Table t = new Table("alice", WallTests.Wall("10 11 12 21 22 23 32 33 34 1 1 1 5 7 2 2 2 2 3 3 3 3 4 4 4 4 6 13", 39)))
        {
            WallTests.Begin(t);
            t.Until(() => Host.Find("UI/UIOperHelper/btnTing").activeSelf);
            // Discarding 5 leaves 7 waiting, and discarding 7 leaves 5 waiting; both offers show,
            // and Tingpai holds the same two discards.
            Assert.Equal("TING:5 TING:7", Opers());
            Assert.Equal(new byte[] { 5, 7 }, GameRun.Self.Tingpai);
            // The bot discards its draw, 13.
            WallTests.Press(7);
            t.Until(() => Host.Find("UI/UIOperHelper/btnChi").activeSelf);
            Assert.Equal("CHI_R:11", Opers());
            Host.Run("send UI/UIOperHelper sm_chi_click");
            t.Until(() => Host.Find("UI/UIOperHelper/btnTing").activeSelf);
            // After the chi of 11-12-13, discarding 5 leaves 10 as the wait, and discarding 10
            // leaves 5, so Tingpai becomes 5 and 10.
            Assert.Equal(new byte[] { 5, 10 }, GameRun.Self.Tingpai);
            // mjHelper is private on GameRun, so it is read by reflection to compare its counts
            // with the shown tiles after the chi.
            MJHelper h = (MJHelper)typeof(GameRun).GetField("mjHelper", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameRun.Self);
            Assert.Equal(Shown(), Model(h));
        }
    }

    [Theory]
    [InlineData("10 11 12 21 22 23 32 33 34 1 1 1 5 5", 0, true)]
    [InlineData("10 10 12 12 14 14 21 21 25 25 1 1 39 39", 0, true)]
    [InlineData("1 2 3 10 11 12 21 22 23 32 33 34 5 5", 0, false)]
    [InlineData("10 11 12 21 23 32 33 34 1 1 1 5 5 40", 40, true)]
    [InlineData("10 10 12 12 14 14 21 21 26 1 1 39 39 40", 40, true)]
    [InlineData("6 7 40 10 11 12 21 22 23 32 33 34 5 5", 40, false)]
    [InlineData("10 11 12 21 22 23 32 33 34 1 1 1 46 40", 40, false)]
    public void Win_test_sets_seven_pairs_laizi_and_flowers(string tiles, byte laizi, bool win)
    {
        using (new Table())
        {
            // The tile 40 is passed to CheckHaidinao. A win shows as the single offer HU:40 with
            // IsAskingHu set, and a miss leaves both empty. In the laizi rows, 40 stands in for
            // the missing 22, or pairs the lone 26; with the flower 46, no win is found.
            Hand(tiles, laizi).CheckHaidinao(40);
            Assert.Equal(win ? "HU:40" : "", Opers());
            Assert.Equal(win, MJHelper.IsAskingHu);
        }
    }

    [Theory]
    [InlineData("12 13 14 14 14 15 16 1 2 3 4 5 6", 14, false, false, 0, "CHI_L:14 CHI_M:13 CHI_R:12 PENG:14 MGANG:14")]
    [InlineData("1 3 4 10 13 16 21 24 27 32 35 38 5", 2, false, false, 0, "")]
    [InlineData("10 11 12 21 22 23 32 33 34 1 1 5 5", 5, false, false, 0, "PENG:5 HU:5")]
    [InlineData("10 11 12 21 22 23 32 33 34 1 1 5 5", 5, true, false, 0, "HU:5")]
    [InlineData("10 11 12 21 22 23 32 33 34 1 1 5 5", 5, false, true, 0, "HU:5")]
    [InlineData("10 11 12 21 22 23 32 33 34 1 1 5 5", 5, false, false, 5, "")]
    public void Discard_offers_chi_peng_kong_and_hu_last(string tiles, byte discard, bool haidilao, bool ready, byte laizi, string opers)
    {
        using (new Table())
        {
            // The wildcard panel's tile serves as the discarded tile, with its value set to the
            // discard.
            Majiang mj = Host.Find("UI/UILaizi/mjLaizi").GetComponent<Majiang>();
            mj.PaiVal = discard;
            Hand(tiles, laizi).CheckOper(mj, haidilao, ready);
            // Each offer names the lowest tile of its run. With discard 14, the runs 14-15-16,
            // 13-14-15 and 12-13-14 read CHI_L:14, CHI_M:13 and CHI_R:12. A possible win comes
            // after every claim. On the last tile, or with a ready hand, only HU:5 is left. A
            // discard equal to the laizi offers nothing.
            Assert.Equal(opers, Opers());
        }
    }

    [Fact]
    public void Draw_offers_each_kong_none_on_the_last_tile_and_no_ting_once_ready()
    {
        using (new Table())
        {
            MJHelper h = Hand("10 10 10 10 14 14 24 25 32 33 34 1 2", 25, 24);
            h.Oper(PaiOper.OPER_PENG, 14);
            h.Oper(PaiOper.OPER_CHUPAI, 2);
            h.AddPai(PaiOper.OPER_ZIMO, 14);
            h.CheckOperZimo(14, false);
            // Four concealed 10s, a drawn 14 onto the peng of 14, the pizi 24 and the laizi 25
            // each give their own kong offer. Passing true for the last tile clears them all.
            Assert.Equal("AGANG:10 BGANG:14 PIZI:24 LAIZIG:25", Opers());
            h.CheckOperZimo(14, true);
            Assert.Equal("", Opers());

            h = Hand("10 11 12 21 22 23 32 33 34 1 1 1 5 7");
            h.Oper(PaiOper.OPER_TING, 7);
            h.AddPai(PaiOper.OPER_ZIMO, 5);
            h.CheckOperZimo(5, false);
            // Once the hand is ready after discarding 7, the drawn 5 offers only the win and no
            // further TING.
            Assert.Equal("HU:5", Opers());
        }
    }

    [Theory]
    // who: 0 the own hand, 1 the other player's revealed hand, 2 djhupai.
    [InlineData(0, "10 11 12 21 22 23 1 1 1 5 5 33 34 7", 7, 0, "32 35")]
    [InlineData(1, "10 11 12 21 22 23 1 1 1 5 5 33 34 7", 7, 0, "32 35")]
    [InlineData(2, "10 11 12 21 22 23 1 1 1 5 5 33 34 7", 7, 0, "32 35")]
    [InlineData(2, "10 11 12 21 22 23 1 1 1 5 5 33 34", 0, 0, "32 35")]
    [InlineData(2, "10 11 12 21 22 23 32 33 34 1 1 1 40", 0, 40, "1 2 3 4 5 6 7 10 11 12 13 14 15 16 17 18 21 22 23 24 25 26 27 28 29 32 33 34 35 36 37 38 39 40")]
    public void Waits_of_the_own_the_other_and_a_given_hand(int who, string tiles, byte last, byte laizi, string waits)
    {
        using (new Table())
        {
            // For who 1 the model holds only a 1, and the waits come from the hand set as the
            // other player's revealed tiles.
            MJHelper h = Hand(who == 1 ? "1" : tiles, laizi);
            if (who == 1)
            {
                GameRun.Self.playerHandsPai.Fapai(1, 0, 14);
                GameRun.Self.playerHandsPai.SetLeftPai(WallTests.Tiles(tiles));
            }
            List<byte> ret = who < 2 ? h.uiHupai(who, last) : h.djhupai(WallTests.Tiles(tiles), last);
            // The 14-tile rows with 7 as last give the same waits as the 13-tile row without it.
            // With the laizi 40 as the lone tile, every value from 1 to 40 in the list completes a
            // pair: 34 values, with no flower among them.
            Assert.Equal(waits, string.Join(" ", ret));
        }
    }

    [Theory]
    [InlineData(PaiOper.OPER_CHI_L, 10)]
    [InlineData(PaiOper.OPER_CHI_M, 10)]
    [InlineData(PaiOper.OPER_CHI_R, 10)]
    [InlineData(PaiOper.OPER_PENG, 14)]
    [InlineData(PaiOper.OPER_MGANG, 14)]
    [InlineData(PaiOper.OPER_AGANG, 14)]
    [InlineData(PaiOper.OPER_BGANG, 14)]
    [InlineData(PaiOper.OPER_PIZI, 24)]
    [InlineData(PaiOper.OPER_LAIZIG, 25)]
    [InlineData(PaiOper.OPER_BUHUA, 46)]
    [InlineData(PaiOper.OPER_TING, 7)]
    public void Oper_keeps_the_model_equal_to_the_shown_hand(PaiOper oper, byte pai)
    {
        using (new Table())
        {
            string tiles = "10 11 12 14 14 14 14 24 25 46 7 32 33 34";
            MJHelper h = Hand(tiles, 25, 24);
            HandsPai hp = GameRun.Self.playerHandsPai;
            hp.SetPlayerHandsPai(0, WallTests.Tiles(tiles));
            hp.Fapai(0, 0, 14);
            // The same operation and tile go to the model and to the shown hand, so any count the
            // model drops or keeps wrongly shows up as a mismatch.
            h.Oper(oper, pai);
            hp.HideOperPai(0, oper, pai);
            // A ready discard leaves the hand as any discard.
            if (oper == PaiOper.OPER_TING)
                hp.Chupai(0, pai);
            Assert.Equal(Shown(), Model(h));
        }
    }
}
