// The table's chat, panels, tutorial, sounds, effects and marks, and the rules they rest on.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class UiTests
{
    // The human deals a complete bamboo hand, the bot holds honours; of the head tiles the bot
    // draws 13 first; the pizi 40 (laizi 32) ends the wall.
    static byte[] Wall()
    {
        List<byte> w = new List<byte> { 10, 11, 12, 13, 14, 15, 16, 17, 18, 10, 11, 12, 13, 13, 1, 1, 1, 2, 2, 2, 3, 3, 3, 4, 4, 4, 5 };
        // i = 0 adds a 13, then 33 + i % 7 cycles 34, 35, …, 39, 33 (for example i = 7 gives 33);
        // 27 + 37 + 1 = 65 tiles.
        for (int i = 0; i < 37; i++)
            w.Add((byte)(i == 0 ? 13 : 33 + i % 7));
        w.Add(40);
        return w.ToArray();
    }

    // Logs in and presses begin: the server seats the player, the client gets ready and it deals.
    static Table Begin(byte[] wall)
    {
        Table t = new Table("alice", wall);
        // Uses simulated time, with Until's default limit of 30 s.
        t.Until(() => Host.Find("UI/UIMainOper/btnBegin").activeSelf);
        Host.Run("send UI/UIMainOper sm_Begin_Click");
        return t;
    }

    // Returns at the human's first turn, the win offered.
    static Table Deal(byte[] wall)
    {
        Table t = Begin(wall);
        // The win button showing marks the human's first turn.
        t.Until(() => Host.Find("UI/HuOpt/btnHu").activeSelf);
        return t;
    }

    // Presses (or hovers) the local player's first shown tile of that value, found as the host shows it.
    static void Press(byte tile, string cmd = "press")
    {
        foreach (string line in Host.Look("GameRun/HandsPai0").Split('\n'))
        {
            // The match includes the two spaces before "tile", so pressing 1 does not match a line
            // ending in "tile 11".
            if (line.EndsWith("  tile " + tile))
            {
                // The object path is the text before the first double space.
                Host.Run(cmd + " " + line.Substring(0, line.IndexOf("  ")));
                return;
            }
        }
        Assert.Fail("no tile " + tile + " in hand");
    }

    static List<string> Played(SoundType s)
    {
        // Clips that are null stay in the list as null, so counts include them.
        return SoundHelper.Self.targets[(int)s].played.ConvertAll(c => c == null ? null : c.name);
    }

    [Fact]
    public void Chat_bubble_and_sound()
    {
        using (Table t = new Table())
        {
            // Waits for the login state to reach PLAYING before any table frame is sent.
            t.Until(() => MessageLogic.m_LoginState == (byte)CStateType.PLAYING);
            t.Server.Command("send 3 5 b:2 s:hi s:hello");
            t.Until(() => Host.Find("UI/ChatBoxex/chat1").activeSelf);
            Assert.Equal("hi", Host.Find("UI/ChatBoxex/chat1/lbMsg").GetComponent<UILabel>().text);
            // The clip name is "2_hello", from the frame's 2 and its sound text.
            Assert.Equal(new[] { "2_hello" }, Played(SoundType.chat));
            // No sound named: none plays.
            t.Server.Command("send 3 5 b:2 s:yo s:");
            t.Until(() => Host.Find("UI/ChatBoxex/chat1/lbMsg").GetComponent<UILabel>().text == "yo");
            Assert.Single(Played(SoundType.chat));
            // The bubble is still up 9.5 s on and gone by 10.5 s.
            t.Run(9.5f);
            Assert.True(Host.Find("UI/ChatBoxex/chat1").activeSelf);
            t.Run(1);
            Assert.False(Host.Find("UI/ChatBoxex/chat1").activeSelf);
        }
    }

    [Fact]
    public void Sounds_of_actions_and_calls()
    {
        using (Table t = Deal(Wall()))
        {
            Assert.Equal(new[] { "begin", "saizi", "qipai" }, Played(SoundType.deskSound).GetRange(0, 3));
            Assert.Contains("btnHu", Played(SoundType.uiSound));
            // Discarding the 18 leads to the bot's discard of 13, which the peng below claims.
            Press(18);
            t.Until(() => MJHelper.CurrOper.Exists(o => o.Oper == PaiOper.OPER_PENG));
            Host.Run("send UI/UIOperHelper sm_peng_click");
            t.Run(1);
            // Voice 1 is the human's, 2 the bot's.
            Assert.Equal(new[] { "1_1_0_18_1", "1_2_0_13_1", "1_1_0_102_1" }, Played(SoundType.chat));
            Assert.Equal(new[] { "mouseClick", "dapai", "daopu" }, Played(SoundType.majiangSound));
            // "second" is the countdown's tick and is left out.
            Assert.Equal(new[] { "btnChi", "btnChi", "btnHu", "btnChi", "btnChi" }, Played(SoundType.uiSound).FindAll(n => n != "second"));
            Assert.Equal(new[] { "effChi" }, Played(SoundType.effectSound));
        }
    }

    [Fact]
    public void Score_panel_toggle()
    {
        using (Table t = Deal(Wall()))
        {
            Transform panel = Host.Find("UI/UISuanfen").transform;
            Host.Run("send UI/UIOperHelper sm_hu_click");
            t.Until(() => panel.localScale == Vector3.one);
            // Ignored while the settlement plays.
            t.Server.Command("send 4 20 o:true");
            t.Run(1);
            Assert.Equal(Vector3.one, panel.localScale);
            Assert.False(Host.Find("UI/UISuanfen/btnClose").activeSelf);
            // The panel shrinks by itself, and after that the close button shows.
            t.Until(() => panel.localScale == Vector3.zero);
            Assert.True(Host.Find("UI/UISuanfen/btnClose").activeSelf);
            t.Server.Command("send 4 20 o:true");
            // Now the toggle opens the panel within one second.
            t.Until(() => panel.localScale == Vector3.one, 1);
            Host.Run("send UI/UISuanfen sm_close_click");
            Assert.Equal(Vector3.zero, panel.localScale);
        }
    }

    // Waits for the tutorial's step (a tip, or a bare wait); returns a bright tile below 20, as the tips ask for.
    static byte Teach(Table t, int index)
    {
        // Waits for the tutorial step, then lets 0.2 s pass so its tiles are set.
        t.Until(() => UIFrmTeach.Self.CurrIndex == index);
        t.Run(0.2f);
        Majiang mj = GameRun.Self.playerHandsPai.MyPaiArr.Find(m => m.Visible && m.EventsEnable && m.PaiVal < 20);
        // 0 when no such tile is shown, for the steps that are only a wait.
        return mj == null ? (byte)0 : mj.PaiVal;
    }

    [Fact]
    public void Tutorial_for_a_new_player()
    {
        // The server's player list names only alice; logging in as newbie starts the tutorial.
        using (Table t = new Table("newbie", null, "alice:3:2"))
        {
            t.Until(() => GameRun.Self.TeachState);
            // The hall camera is off while the tutorial runs.
            Assert.False(UIHall.static_hallUICamera.enabled);
            string next = "send UI/UIFrmTeach sm_next_click";
            for (int i = 0; i < 4; i++)
            {
                // Steps 0 to 3 are tips, each closed with next.
                Teach(t, i);
                Host.Run(next);
            }
            Press(Teach(t, 4));
            Press(Teach(t, 1));
            Teach(t, 5);
            Host.Run("send UI/UIOperHelper sm_ting_click");
            byte tile = Teach(t, 6);
            Press(tile, "hover");
            // Counting the "  tile " markers gives the 9 waits shown while the ting tile is
            // hovered.
            Assert.Equal(9, Host.Look("UI/UIOperHelper/tingpai2").Split("  tile ").Length - 1);
            Press(tile);
            Teach(t, 7);
            Host.Run(next);
            Teach(t, 8);
            Host.Run("send UI/UIOperHelper sm_bei_click");
            Teach(t, 9);
            Host.Run("send UI/UIOperHelper sm_bei_click");
            Teach(t, 10);
            Host.Run("send UI/UIOperHelper sm_hu_click");
            t.Until(() => Host.Find("UI/UISuanfen").transform.localScale == Vector3.one);
            Assert.Equal("newbie", Host.Find("UI/UISuanfen/user/lbname").GetComponent<UILabel>().text);
            Teach(t, 11);
            Host.Run(next);
            t.Step();
            // After the last next the tutorial ends and the hall camera is back on.
            Assert.False(GameRun.Self.TeachState);
            Assert.True(UIHall.static_hallUICamera.enabled);
        }
    }

    [Fact]
    public void Effects_marker_operations_win_camera_dice_jiabei_ting()
    {
        using (Table t = Begin(Wall()))
        {
            Transform[] dice = Saizi.Self.Dice;
            t.Until(() => dice[0].gameObject.activeSelf);
            // The dice faces are read from the server's round through reflection on its private
            // fields.
            object me = typeof(GameServer).GetField("me", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(t.Server);
            object round = me.GetType().GetField("Round").GetValue(me);
            byte[] faces = (byte[])round.GetType().GetField("Dice").GetValue(round);
            // The rotation that turns face n up, from 1 to 6.
            Vector3[] up = { Vector3.zero, new Vector3(90, 0, 0), new Vector3(0, 0, 90), new Vector3(0, 0, -90), new Vector3(-90, 0, 0), new Vector3(180, 0, 0) };
            for (int i = 0; i < 2; i++)
                Assert.Equal(Quaternion.Euler(up[faces[i] - 1]), dice[i].localRotation);
            t.Run(1.6f);
            // Both dice are hidden 1.6 s after they showed.
            Assert.False(dice[1].gameObject.activeSelf);
            t.Until(() => Host.Find("UI/HuOpt/btnHu").activeSelf);

            Host.Run("send UI/UIOperHelper sm_bei_click");
            t.Until(() => Host.Find("UI/UIeffectHelper/JiaB(Clone)") != null);
            // After one jiabei the effect shows "1".
            Assert.Equal("1", Host.Find("UI/UIeffectHelper/JiaB(Clone)/jiabei/shuzi").GetComponent<UILabel>().text);
            Host.Run("send UI/UIOperHelper sm_ting_click");
            Press(13);
            Press(13);
            t.Until(() => Host.Find("UI/UIeffectHelper/TingP(Clone)") != null);
            Assert.NotNull(Host.Find("EffectHelper/operPoint0/OPER_TING"));

            // The bot's discard 13 gets the marker, and the win on it.
            t.Until(() => Host.Find("UI/HuOpt/btnHu").activeSelf);
            // Owner 1 is the bot: the current discard marker sits on its 13.
            Assert.Equal(1, PaiArr.CurrDachupai.Owner);
            Assert.True(EffectHelper.Self.CurrDachu.activeSelf);
            Assert.Equal(PaiArr.CurrDachupai.transform.position, EffectHelper.Self.CurrDachu.transform.position);
            Host.Run("send UI/UIOperHelper sm_hu_click");
            t.Until(() => Host.Find("EffectHelper/operPoint0/OPER_HU") != null, 1);
            // Within one second each of the win mark and the discard effect shows, and the
            // camera's win animation follows within three.
            t.Until(() => PaiArr.CurrDachupai.transform.FindChild("effFangpao(Clone)") != null, 1);
            Animation cam = Host.Find("Main Camera").GetComponent<Animation>();
            t.Until(() => cam.played.Contains("huAni0"), 3);
            // The calls on this path: jiabei, the ting discard, ting, the bot's discard, a win on a discard.
            Assert.Equal(new[] { "1_1_0_105_1", "1_1_0_13_1", "1_1_0_104_1", "1_2_0_13_1", "1_1_0_106_1" }, Played(SoundType.chat));
        }
    }

    [Fact]
    public void Clock_tiles_left_seat_dealer_marks_and_turn_bar()
    {
        using (Table t = Deal(Wall()))
        {
            // The system clock shows two digits, a colon and two digits.
            Assert.Matches(@"^\d\d:\d\d$", Host.Find("UI/UISysTime").GetComponent<UILabel>().text);
            DeskShowOper show = DeskShowOper.Self;
            // Of the four seat marks only the middle two are active.
            Assert.Equal(new[] { false, true, true, false }, Array.ConvertAll(show.transSeat, s => s.gameObject.activeSelf));
            Assert.Equal(Quaternion.Euler(270, 180, 0), show.transform.rotation);
            // 37 left shows 36, tens then units.
            Assert.Equal(new[] { 0.193f, 0.485f }, Array.ConvertAll(show.num_rect, r => r.material.mainTextureOffset.x));
            Assert.Equal(WrapMode.Loop, show.colorBar[0].animation["currOperAni"].wrapMode);
            Assert.Equal(new[] { "currOperAni" }, show.colorBar[0].animation.played);
            Press(18);
            t.Until(() => PaiArr.CurrDachupai != null && PaiArr.CurrDachupai.Owner == 1);
            // Once the bot has drawn, only the units digit's offset changes.
            Assert.Equal(0.388f, show.num_rect[1].material.mainTextureOffset.x);
            // The previous turn bar plays its animation once while the current one loops.
            Assert.Equal(WrapMode.Once, show.colorBar[0].animation["currOperAni"].wrapMode);
            Assert.Equal(WrapMode.Loop, show.colorBar[1].animation["currOperAni"].wrapMode);
            Assert.Equal(new[] { "currOperAni" }, show.colorBar[1].animation.played);
        }
    }

    [Fact]
    public void Camera_replacement_shader_on_render()
    {
        using (Table t = new Table())
        {
            // One more frame, so the camera script has run before its settings are read.
            t.Step();
            cameraYingzi yingzi = Host.Find("cameraYingzi").GetComponent<cameraYingzi>();
            // The camera holds the very shader object of the component, not a copy of it.
            Assert.Same(yingzi.shader, yingzi.currC.replacementShader);
            Assert.Equal(CameraClearFlags.Nothing, yingzi.currC.clearFlags);
        }
    }

    [Fact]
    public void Equip_items_on_start_and_random_item_on_click()
    {
        using (Table t = new Table())
        {
            GameObject inv = Host.Find("Inventory");
            InvGameItem[] items = inv.GetComponent<InvEquipment>().equippedItems;
            Assert.Equal(new[] { "Sword", "Shield" }, new[] { items[0].baseItem.name, items[1].baseItem.name });
            Assert.All(new[] { items[0], items[1] }, i => Assert.InRange(i.itemLevel, 1, 10));
            // The third slot is empty, and the start-up component that equipped the items is gone.
            Assert.Null(items[2]);
            Assert.Null(inv.GetComponent<EquipItems>());
            // A shallow copy of the array, so a swapped item shows up as a reference not found in
            // before.
            InvGameItem[] before = (InvGameItem[])items.Clone();
            Host.Run("press Inventory");
            // The first slot whose item is new: the one the click changed.
            int changed = Array.FindIndex(items, i => Array.IndexOf(before, i) < 0);
            Assert.True(changed >= 0);
            // The new item's slot enum value equals its array index plus one.
            Assert.Equal(changed + 1, (int)items[changed].baseItem.slot);
        }
    }

    [Fact]
    public void Suanfen_items_from_the_masks_sorted_by_points()
    {
        // Loads the string table, so the items get their names.
        GameString.Init();
        RETSuanfen sf = new RETSuanfen();
        // The same bit names other items in each mask; FIX_HUA, FIX_DIANPAO and bit 0 have no entry.
        sf.GetArr(sf.itemArr, RETSuanfen.HTY_2ANKE | RETSuanfen.HTY_19KE | RETSuanfen.HTY_JLBDEBF | 1,
            RETSuanfen.FIX_ZIMO | RETSuanfen.FIX_QINGYISE | RETSuanfen.FIX_HUA | RETSuanfen.FIX_DIANPAO);
        // Sorted by points, highest first; the trailing 0 item is the one checked below.
        Assert.Equal(new[] { 88, 24, 2, 2, 0 }, sf.itemArr.ConvertAll(i => i.fan));
        Assert.Equal(new[] { "九莲宝灯", "清一色" }, sf.itemArr.GetRange(0, 2).ConvertAll(i => i.name));
        Assert.Equal("幺九刻", sf.itemArr[4].name);
    }

    // Flowers 1..7 are listed as an item; the base fan divides out the laizi and doublings.
    [Theory]
    [InlineData(0, 1, 2, 48, 6, 0)]
    [InlineData(1, 0, 0, 5, 5, 1)]
    [InlineData(7, 0, 1, 9, 4, 7)]
    [InlineData(8, 0, 0, 10, 10, 0)]
    public void Suanfen_base_fan_and_flower_item(int huas, int laizi, int jiabei, int chumen, int jiben, int flowers)
    {
        GameString.Init();
        RETSuanfen sf = new RETSuanfen();
        sf.jiabei = (byte)jiabei;
        sf.chumen = chumen;
        sf.AddStringAnim(huas, laizi);
        // Row 1: 48 / (x2 laizi × x4 jiabei) = 6; row 3: 9 / 2 = 4 with integer division; row 4: 8
        // flowers give no flower item and the base stays 10.
        Assert.Equal(jiben, sf.jibenfanshu);
        // The animation values are the laizi and jiabei doublings as "x" plus the power of two,
        // then the fan count.
        Assert.Equal(new[] { "x" + (1 << laizi), "x" + (1 << jiabei), chumen + "番" }, sf.aniValues);
        Assert.Equal(flowers, sf.itemArr.Find(i => i.name == "花牌")?.fan ?? 0);
    }

    [Theory]
    [InlineData(0, "0")]
    [InlineData(9999, "9999")]
    [InlineData(10000, "1.00万")]
    [InlineData(12345678, "1234.56万")]
    [InlineData(123456789, "1.23亿")]
    [InlineData(-5, "")]
    public void Coin_amount_units(long coins, string shown)
    {
        // Below 10000 the amount is plain; 12345678 is 1234.5678 万 and shows "1234.56万", cut
        // rather than rounded; a negative amount shows nothing.
        Assert.Equal(shown, new HuOpt().GetCoinNumStr(coins));
    }

    [Theory]
    [InlineData(-1, 0, 0)]
    [InlineData(9, 0, 0)]
    [InlineData(10, 1, 0)]
    [InlineData(199, 4, 0)]
    [InlineData(200, 5, 1)]
    [InlineData(999999, 19, 3)]
    [InlineData(5000000, 20, 4)]
    public void Vip_levels_from_coin6(long coin6, int level, int major)
    {
        Assert.Equal(level, GameSDK.GetVIPLevel(coin6));
        // Two scales from the same coin6: for example 200 gives level 5 and major level 1, and
        // 5000000 gives 20 and 4.
        Assert.Equal(major, GameSDK.GetVipLevelByCoin6(coin6));
    }

    [Fact]
    public void Countdown_number_below_six_rounded_up_and_fill()
    {
        using (Table t = new Table())
        {
            t.Until(() => MessageLogic.m_LoginState == (byte)CStateType.PLAYING);
            UIDaojishi d = UIDaojishi.Self;
            float start = Time.time;
            // Shows an 8-second countdown for seat 0.
            d.ShowOper(0, 8);
            t.Run(2.5f);
            // With 5.5 s left no number is shown, while the cover fill tracks elapsed / 8 to four
            // decimal places.
            Assert.False(d.zi.gameObject.activeSelf);
            Assert.Equal((Time.time - start) / 8, d.cover.fillAmount, 4);
            // 4.9 s left shows 5, 0.4 s left shows 1.
            t.Run(0.6f);
            Assert.Equal("5", d.zi.text);
            t.Run(4.5f);
            Assert.Equal("1", d.zi.text);
            // One "second" tick for each number shown, 5 down to 1.
            Assert.Equal(5, Played(SoundType.uiSound).FindAll(n => n == "second").Count);
            t.Run(0.5f);
            // After 8.1 s in all the countdown is hidden.
            Assert.False(d.gameObject.activeSelf);
        }
    }
}
