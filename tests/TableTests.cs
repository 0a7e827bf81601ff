/*
 * Drives the client scene end to end against the GameServer running in this process, through
 * Table. Table resets statics, steps frames on simulated time and waits for the network to go
 * quiet. Each test builds a wall with Tiles or FullWall and reaches a starting state with LoggedIn
 * or Deal. It then acts through Host commands ("press", "hover", "send <path> <method>") or server
 * frames sent with Server.Command, and reads the result back through Host.Look and Host.Find.
 * Shown parses the "path  tile value" lines of Host.Look, and Values, TilePaths and Layout build
 * on it. Received reads the "<- " console lines to see which frames the server got.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TableTests
{
    /// <summary>
    /// The untinted face colour that the highlight checks expect once a hover ends; as a Color its
    /// alpha is 1/255, because the Color32 alpha byte is 1.
    /// </summary>
    static readonly Color plain = new Color32(244, 244, 244, 1);

    static GameObject Find(string path)
    {
        return Host.Find(path);
    }

    static Table LoggedIn()
    {
        // The default Table seats only "alice:3:2" on the server; the begin button showing is the
        // state the button and notice tests start from.
        Table t = new Table();
        t.Await(() => Find("UI/UIMainOper/btnBegin").activeSelf);
        return t;
    }

    // Logs in, sits down (the server deals at once) and waits for the dealer's first turn.
    static Table Deal(params byte[] wall)
    {
        Table t = new Table("alice", wall);
        t.Await(() => Find("UI/UIMainOper/btnBegin").activeSelf);
        // The click makes the client sit, and the server deals at once; the countdown appearing
        // marks the first turn timer.
        Host.Run("send UI/UIMainOper sm_Begin_Click");
        t.Until(() => Find("UI/UIDaojishi").activeSelf);
        // Lets about three more frames run, so the dealt tiles are shown before the test reads
        // them.
        t.Run(0.1f);
        return t;
    }

    static byte[] Tiles(params int[] v)
    {
        // Each int is cast to byte; the tile values used here all fit.
        return v.Select(x => (byte)x).ToArray();
    }

    // The shown tiles under path: [its path, its value].
    static IEnumerable<string[]> Shown(string path)
    {
        // Lines without the "  tile " marker are not tiles and are dropped; for the rest, s[0] is
        // the object path and s[1] the value text.
        return Host.Look(path).Split('\n').Where(l => l.Contains("  tile ")).Select(l => l.Split(new[] { "  tile " }, StringSplitOptions.None));
    }

    static List<int> Values(string path)
    {
        // Sorted ascending, so the asserts compare sets of values whatever slot each tile sits in;
        // int.Parse throws if a value text is not a number.
        return Shown(path).Select(s => int.Parse(s[1])).OrderBy(v => v).ToList();
    }

    // A shown table tile of the area (e.g. HandsPai0) with that value.
    static IEnumerable<string> TilePaths(string area, int val)
    {
        // A prefix match, so an area such as "DeskPai" matches tiles under "DeskPai0", "DeskPai1"
        // and so on.
        return Shown("GameRun").Where(s => s[0].StartsWith("GameRun/" + area) && s[1] == val.ToString()).Select(s => s[0]);
    }

    static string TilePath(string area, int val)
    {
        // First() throws when no shown tile has that value, which fails the calling test.
        return TilePaths(area, val).First();
    }

    static Color Face(string path)
    {
        // Reads the material colour of the tile's PaiRender, which the hover and button code tints
        // with the PaiArr colours.
        return Find(path).GetComponent<Majiang>().PaiRender.material.color;
    }

    static string Tip()
    {
        // Null while the tips frame is hidden, so tests can wait for a tip to come and go.
        return Find("UI/UIFrmTips").activeSelf ? Find("UI/UIFrmTips/lbTip").GetComponent<UILabel>().text : null;
    }

    // The frames the server read ("3_1 [1, 0, 0]") while act ran, once count of them came.
    static List<string> Received(Table t, int count, Action act)
    {
        StringWriter w = new StringWriter();
        TextWriter old = Console.Out;
        // Synchronized serialises writes from any thread while the capture runs.
        Console.SetOut(TextWriter.Synchronized(w));
        // Keeps only the lines that start with "<- " and strips that marker, so "<- 3_1 [1, 0, 0]"
        // becomes "3_1 [1, 0, 0]".
        Func<List<string>> lines = () => w.ToString().Split('\n').Where(l => l.StartsWith("<- ")).Select(l => l.Substring(3).Trim()).ToList();
        try
        {
            act();
            // With a count of 0 this returns at once, and the single Step below is the only chance
            // for a frame to arrive.
            t.Await(() => lines().Count >= count);
            t.Step();
        }
        finally
        {
            // Runs even when Await fails, so later output is not captured into this writer.
            Console.SetOut(old);
        }
        // Read again after the extra Step, so it can hold more frames than count; callers that
        // care compare only the first ones.
        return lines();
    }

    [Fact]
    public void Drawn_round_shows_hands_effect_and_resets_table()
    {
        // The wall is alice's first 14 tiles, then these 13 (checked against the bot's shown hand
        // below), then a single 22; the game ends in a draw once alice discards the 1.
        int[] bot = { 11, 12, 14, 15, 17, 33, 34, 35, 36, 37, 38, 39, 40 };
        using (Table t = Deal(Tiles(1, 2, 3, 4, 5, 6, 7, 10, 13, 16, 21, 24, 27, 32).Concat(Tiles(bot)).Concat(Tiles(22)).ToArray()))
        {
            Host.Run("press " + TilePath("HandsPai0", 1));
            t.Await(() => Find("GameRun/effHuang(Clone)") != null);
            Assert.Equal(bot, Values("GameRun/HandsPai1"));
            // Within 8 simulated seconds the hand clears, and then no tile is shown anywhere under
            // GameRun.
            t.Until(() => Values("GameRun/HandsPai0").Count == 0, 8);
            Assert.Empty(Values("GameRun"));
            // Game state 1 goes with the begin button showing again.
            Assert.Equal(1, GameRun.Self.CurrGameState);
            Assert.True(Find("UI/UIMainOper/btnBegin").activeSelf);
        }
    }

    // A full wall: first, the other tiles (flowers mid-wall, away from a short game's draws), tail last.
    static byte[] FullWall(byte[] first, params byte[] tail)
    {
        // Four of every value 1..7, 10..18, 21..29 and 32..40: && binds tighter than ||, so 8 and
        // 9 fail both tests, and for v = 19, (19 - 10) % 11 = 9 is skipped while v = 21 gives 0
        // and is kept; 136 tiles in all.
        List<byte> rest = new List<byte>();
        for (int v = 1; v <= 40; v++)
        {
            if (v <= 7 || v >= 10 && (v - 10) % 11 < 9)
                rest.AddRange(Tiles(v, v, v, v));
        }
        // Each insert at index 60 pushes the previous one along, so 53 down to 46 end up at
        // indices 60..67, giving 144 tiles.
        for (int v = 46; v <= 53; v++)
            rest.Insert(60, (byte)v);
        // Remove takes out one copy for each listed tile, so the total stays 144 while first and
        // tail name no value more than four times; the four 21s in the reconnect hands take every
        // 21.
        foreach (byte b in first.Concat(tail))
            rest.Remove(b);
        return first.Concat(rest).Concat(tail).ToArray();
    }

    // The shown tiles of the table and the wildcard panel (hand tiles by area: their slots are sorted anew).
    static List<string> Layout()
    {
        // Hand tile paths are cut down to their area segment, for example "HandsPai0", and the
        // rest keep their full path; the sorted strings compare as a multiset.
        return Shown("GameRun").Concat(Shown("UI/UILaizi")).Select(s => (s[0].Contains("HandsPai") ? s[0].Split('/')[1] : s[0]) + " " + s[1]).OrderBy(s => s).ToList();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Reconnect_rebuilds_table(bool claimOpen)
    {
        byte[] hands = Tiles(21, 21, 21, 21, 3, 3, 10, 13, 16, 32, 35, 38, 5, 6, 1, 1, 2, 2, 4, 4, 11, 14, 17, 24, 33, 36, 39, 3);
        using (Table t = Deal(FullWall(hands, 7, 26)))
        {
            // The four 21s give a kong; the wait below needs the four melded tiles and the turn
            // back to discard.
            Host.Run("send UI/UIOperHelper sm_gang_click");
            t.Await(() => Values("GameRun/CpgPai0").Count == 4 && GameRun.Self.playerHandsPai.CanChupai);
            // At most one simulated second for the 38 to become pressable again after the kong.
            t.Until(() => GameRun.Self.playerHandsPai.FindPai(38, 0).EventsEnable, 1);
            if (claimOpen)
            {
                // The bot discards 3 to the pair: peng is offered.
                Host.Run("press " + TilePath("HandsPai0", 38));
                t.Await(() => Find("UI/UIOperHelper/btnPeng").activeSelf);
            }
            List<string> before = Layout();

            // The connection drops; a new scene logs in with the same name.
            t.Restart();
            // The wildcard panel holding a value shows that the table state has arrived.
            t.Await(() => Values("UI/UILaizi").Sum() != 0);
            Assert.Equal(before, Layout());
            // An open claim is passed and the next draw comes; either way the turn's countdown runs.
            t.Await(() => GameRun.Self.playerHandsPai.CanChupai && Find("UI/UIDaojishi").activeSelf);
        }
    }

    [Fact]
    public void Countdown_discards_autoplays_after_two_timeouts_until_unauto()
    {
        // The bot draws and discards honours the hand holds once; nothing can be claimed.
        using (Table t = Deal(Tiles(1, 2, 3, 4, 5, 6, 7, 10, 13, 16, 21, 24, 27, 32, 11, 12, 14, 15, 17, 33, 34, 35, 36, 37, 38, 39, 40, 1, 2, 3, 4, 5, 6, 7, 7, 22)))
        {
            // Fetched once: the same object is checked while it is shown and after it hides.
            GameObject unAuto = Find("UI/UIMainOper/btnUnAuto");
            float[] took = new float[4];
            for (int i = 0; i < 4; i++)
            {
                // Before the fourth turn auto play is on, after the two timeouts; unauto must hide
                // the button.
                if (i == 3)
                {
                    Assert.True(unAuto.activeSelf);
                    Host.Run("send UI/UIMainOper sm_UnAuto_Click");
                    Assert.False(unAuto.activeSelf);
                }
                t.Await(() => Find("UI/UIDaojishi").activeSelf);
                // Time.time follows the simulated frames, so each took[i] is the simulated time
                // from the countdown showing to the i + 1-th discard.
                float start = Time.time;
                t.Until(() => Values("GameRun/DachuPai0").Count == i + 1, 10);
                took[i] = Time.time - start;
            }
            // The two timed-out turns take about the full 8 s, the auto turn about 1 s, and after
            // unauto the turn is 8 s again.
            Assert.InRange(took[0], 7.8f, 8f);
            Assert.InRange(took[1], 7.9f, 8.1f);
            Assert.InRange(took[2], 0.9f, 1.1f);
            Assert.InRange(took[3], 7.9f, 8.1f);
        }
    }

    [Theory]
    [InlineData("sm_Begin_Click", PlayerState.unCommit, "3_1 [1, 0, 0]")]
    [InlineData("sm_Begin_Click", PlayerState.sit, "4_1 [1]")]
    [InlineData("sm_Ready_Click", PlayerState.robot, "")]
    [InlineData("sm_Leave_Click", PlayerState.sit, "3_1 [2, 0, 0]|3_1 [1, 0, 0]")]
    [InlineData("sm_Leave_Click", PlayerState.unCommit, "3_1 [1, 0, 0]")]
    public void Start_ready_leave_buttons_send_by_player_state(string click, byte state, string sent)
    {
        using (Table t = LoggedIn())
        {
            // The typed fields (b: byte, i: int, s: string, l: long) set alice's state to the
            // row's state at seat 1.
            t.Server.Command("send 3 3 b:1 i:20 b:" + state + " i:1 s:alice s:head1 i:1 i:3 i:2 l:100000 l:0 l:0");
            t.Await(() => Desk.Players[0].Siteid == 1);
            // "" splits into no frames, and '|' separates frames sent in order.
            string[] want = sent.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> got = Received(t, want.Length, () => Host.Run("send UI/UIMainOper " + click));
            // What the server answers may make the client send more.
            Assert.Equal(want, want.Length == 0 ? got : got.Take(want.Length));
            // Every row's click leaves the begin button hidden.
            Assert.False(Find("UI/UIMainOper/btnBegin").activeSelf);
        }
    }

    [Fact]
    public void Hover_highlights_same_tiles_and_option_tiles()
    {
        // 36 is the pizi (face up on the wall) and the ting discard; the bot then discards 3 to the pair.
        using (Table t = Deal(Tiles(10, 11, 12, 21, 22, 23, 32, 33, 34, 3, 3, 5, 5, 36, 1, 1, 2, 2, 4, 4, 6, 6, 7, 7, 13, 14, 15, 3, 39, 39, 36)))
        {
            string mine = TilePath("HandsPai0", 36);
            Host.Run("hover " + mine);
            // Hovering a hand 36 tints the face-up 36 on the wall with the same-tile colour.
            Assert.Equal<Color>(PaiArr.col_SamePai, Face(TilePath("DeskPai", 36)));
            Host.Run("hover " + mine + " off");
            Assert.Equal(plain, Face(TilePath("DeskPai", 36)));

            // The ting and the pizi kong buttons both show the 36.
            foreach (string button in new[] { "sm_ting_MouseIn", "sm_gang_MouseIn" })
            {
                Host.Run("send UI/UIOperHelper " + button);
                Assert.Equal<Color>(PaiArr.col_OperPai, Face(mine));
                Host.Run("send UI/UIOperHelper sm_Btn_MouseOut");
                Assert.Equal(plain, Face(mine));
            }

            // Discarding 10 lets the bot discard its 3, which the pair of 3s can claim.
            Host.Run("press " + TilePath("HandsPai0", 10));
            t.Await(() => Find("UI/UIOperHelper/btnPeng").activeSelf);
            Assert.Equal(2, TilePaths("HandsPai0", 3).Count());
            Host.Run("send UI/UIOperHelper sm_peng_MouseIn");
            // With peng hovered, both 3s are tinted as option tiles.
            Assert.All(TilePaths("HandsPai0", 3), p => Assert.Equal<Color>(PaiArr.col_OperPai, Face(p)));
            Host.Run("send UI/UIOperHelper sm_Btn_MouseOut");
            Assert.All(TilePaths("HandsPai0", 3), p => Assert.Equal(plain, Face(p)));
        }
    }

    [Fact]
    public void Other_ready_hand_shows_indicator_and_its_waits_once_ready()
    {
        // The hand is ready on discarding 36 (waits 3, 5); the bot's 13 wait on 7.
        using (Table t = Deal(Tiles(10, 11, 12, 21, 22, 23, 32, 33, 34, 3, 3, 5, 5, 36, 1, 1, 1, 2, 2, 2, 4, 4, 4, 6, 6, 6, 7, 39, 38, 37, 37, 38, 39, 40, 40, 17)))
        {
            Host.Run("send UI/UIOperHelper sm_ting_click");
            string ting = TilePath("HandsPai0", 36);
            Host.Run("press " + ting);
            Host.Run("press " + ting);
            // The server shows the bot's hand (4_8); the bot draws and discards 39.
            t.Await(() => GameRun.Self.flgTingpaiqian0 && Values("GameRun/DachuPai1").Count == 1);
            // Alice being ready alone does not show the other hand's indicator.
            Assert.False(Find("UI/UIOperHelper/tingpai1").activeSelf);

            // The bot declares ready, discarding a tile of no use to anyone.
            t.Server.Command("send 4 7 b:2 b:13 b:40 b:0");
            t.Await(() => Find("UI/UIOperHelper/tingpai1").activeSelf);
            Host.Run("send UI/UIOperHelper tingmousein");
            // The laizi (18) completes any ready hand.
            Assert.Equal(new[] { 3, 5, 18 }, Values("UI/UIOperHelper/tingpai2"));
            Assert.Equal(new[] { 7, 18 }, Values("UI/UIOperHelper/tingpai3"));
        }
    }

    [Fact]
    public void Table_notices_show_tips_and_buttons()
    {
        // Notice 4 (no table yet) comes with the login.
        using (Table t = LoggedIn())
        {
            // Makes sure the string table is loaded, so the next check compares real text.
            Assert.NotEmpty(GameString.cnString.Tp_likai);
            Assert.Equal(GameString.cnString.Tp_likai, Tip());
            // The login tip is gone after 4.1 simulated seconds.
            t.Run(4.1f);
            Assert.Null(Tip());

            t.Server.Command("send 3 4 i:5 s:x");
            t.Await(() => Tip() != null);
            // Notice 5's tip is still shown 5 s on, and begin stays hidden.
            t.Run(5);
            Assert.Equal(GameString.cnString.Tp_paidui, Tip());
            Assert.False(Find("UI/UIMainOper/btnBegin").activeSelf);

            // Notice 1 here sends nothing and clears the tip.
            Assert.Empty(Received(t, 0, () => t.Server.Command("send 3 4 i:1 s:x")));
            t.Await(() => Tip() == null);
            // Notice 2 makes the client send 4_1 [1].
            Assert.Equal(new[] { "4_1 [1]" }, Received(t, 1, () => t.Server.Command("send 3 4 i:2 s:x")));
            // After a round that ended with state 8, notice 1 gets ready again.
            t.Server.Command("send 4 15 b:8");
            // After the state-8 round end, notice 1 also sends 4_1 [1].
            Assert.Equal(new[] { "4_1 [1]" }, Received(t, 1, () => t.Server.Command("send 3 4 i:1 s:x")));
        }
    }

    [Fact]
    public void Name_tags_and_info_frames_follow_hover_click_and_leaving()
    {
        using (Table t = LoggedIn())
        {
            Host.Run("send UI/UIMainOper sm_Begin_Click");
            t.Await(() => Find("UI/UIUserInfo/user1/name").GetComponent<UILabel>().enabled);
            string look = Host.Look("UI/UIUserInfo");
            // The tags carry colour markup around the name and the coins.
            Assert.Contains("user0/name  \"[f0f0f0]alice[-]   [f8AA00]100000[-]\"", look);
            Assert.Contains("user1/name  \"[f0f0f0]Bot[-]   [f8AA00]1000000000[-]\"", look);
            Assert.DoesNotContain("frm", look);

            // Hovering a tag opens only that seat's info frame.
            Host.Run("send UI/UIUserInfo sm_mousein_user1");
            look = Host.Look("UI/UIUserInfo");
            Assert.Contains("frm1/lbName  \"Bot\"", look);
            Assert.Contains("frm1/lbid  \"ID:9999\"", look);
            Assert.DoesNotContain("frm0", look);
            Host.Run("send UI/UIUserInfo sm_mouseout_user1");
            Assert.DoesNotContain("frm", Host.Look("UI/UIUserInfo"));

            // The click opens the info frames of both seats.
            Host.Run("send UI/UIUserInfo sm_click_user");
            Assert.True(Find("UI/UIUserInfo/frm0").activeSelf && Find("UI/UIUserInfo/frm1").activeSelf);

            // The bot leaves: its tag and the frames go; a click opens only the seat still there.
            t.Server.Command("send 3 3 b:2 i:21 b:0 i:9999 s:Bot s:head2 i:2 i:0 i:0 l:0 l:0 l:0");
            t.Await(() => !Find("UI/UIUserInfo/user1/name").GetComponent<UILabel>().enabled);
            look = Host.Look("UI/UIUserInfo");
            Assert.DoesNotContain("user1/name", look);
            Assert.DoesNotContain("frm", look);
            Host.Run("send UI/UIUserInfo sm_click_user");
            Assert.True(Find("UI/UIUserInfo/frm0").activeSelf);
            Assert.False(Find("UI/UIUserInfo/frm1").activeSelf);
        }
    }

    [Fact]
    public void Colours_and_sound_follow_settings_messages()
    {
        using (Table t = LoggedIn())
        {
            t.Server.Command("send 1 3 b:1 i:3");
            t.Server.Command("send 1 3 b:1 i:4");
            t.Server.Command("send 1 3 b:2 i:2");
            // An unset mesh is read as an empty name rather than failing, so the Await keeps
            // polling until the back tiles change.
            Func<string, string> back = area => (Find(area).transform.GetChild(0).GetComponent<Majiang>().currMesh.mesh ?? new Mesh()).name;
            t.Await(() => back("GameRun/DeskPai0") == "back2");
            Assert.Equal<Color>(new Color32(164, 96, 255, 255), GameRun.Self.deskMian.color);
            foreach (string area in new[] { "GameRun/DeskPai0", "GameRun/HandsPai1", "GameRun/CpgPai0", "UI/UISuanfen/HandPai" })
                Assert.Equal("back2", back(area));

            AudioSource music = SoundHelper.Self.targets[(int)SoundType.backSound];
            AudioSource chat = SoundHelper.Self.targets[(int)SoundType.chat];
            Assert.True(music.isPlaying);
            // Per the asserts below, i:1 sets the chat sound and i:2 the music: o is on or off, f
            // the volume.
            t.Server.Command("send 1 2 i:1 o:false f:0.3");
            t.Server.Command("send 3 5 b:2 s:hi s:hello");
            t.Server.Command("send 1 2 i:2 o:false f:0.2");
            t.Await(() => !music.isPlaying);
            // The chat sound is off, so the chat message plays nothing, yet its volume is still
            // kept.
            Assert.Empty(chat.played);
            Assert.Equal(0.3f, chat.volume);
            Assert.Equal(0.2f, music.volume);

            t.Server.Command("send 1 2 i:1 o:true f:1");
            t.Server.Command("send 3 5 b:2 s:hi s:hello");
            t.Server.Command("send 1 2 i:2 o:true f:0.6");
            t.Await(() => music.isPlaying);
            // With the chat sound on again, the same message plays once.
            Assert.Single(chat.played);
            Assert.Equal(0.6f, music.volume);
        }
    }
}
