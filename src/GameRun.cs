/*
 * Runs one local client's view of a mahjong round. Server-driven G_ calls cover the start, the
 * deal, the wildcard reveal, draws, melds, ting, scoring, a drawn game and reconnection; each
 * pushes tiles into the display components and, for seat 0, into mjHelper. Hover and click events
 * raised by Majiang tiles are wired in Start, and the click path sends the local discard through
 * GameMsg. Most visible steps run as coroutines, and several of them end by sending the next
 * GameMsg request, so the server's sequence waits on those animations. Round state is kept in
 * fields: currGameState (1, 2, 3), the ting flags, the last-tile flag, the recorded winner and the
 * bianse highlight list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameRun : MonoBehaviour {

    /// <summary>
    /// These five components are looked up in Start on this same GameObject, so any call that
    /// reaches them before Start has run will find them null.
    /// </summary>
    DeskPai playerDeskPai;
    public HandsPai playerHandsPai;
    DachuPai playerDachupai;
    public CpgPai playerCpgPai;
    public BuhuaPai playerBuhuaPai;

    /// <summary>
    /// Tracks only seat 0's tiles: AddPai and Oper are called on it only when the player index is
    /// 0, and the rules checks run against it.
    /// </summary>
    private MJHelper mjHelper = new MJHelper();
    /// <summary>
    /// Holds 1 after G_Init, 2 after G_Begin and 3 after G_Suanfen; desk event 4 uses it to keep
    /// the main operation panel hidden once scoring has begun.
    /// </summary>
    private int currGameState = 1;
    /// <summary>
    /// Set only if still null in Start, so when more than one instance starts, the first one keeps
    /// the static reference.
    /// </summary>
    private static GameRun self = null;
    public static GameRun Self { get { return self; } }
    /// <summary>
    /// Written only by G_ReConnect (from lastpai1) and read by G_Tingpai when it computes Hupai[1];
    /// outside a reconnect it keeps its default 0 or the last reconnect's value.
    /// </summary>
    private byte djlast = 0;
    public Material deskMian;
    /// <summary>
    /// Two slots, filled as winning-tile lists: slot 0 for the local seat and slot 1 for the other.
    /// Both stay null until a ting calculation fills them.
    /// </summary>
    public List<byte>[] Hupai = new List<byte>[2];

    private bool teachstate = false;
    public bool TeachState { get { return teachstate; } set { teachstate = value; } }

    /// <summary>
    /// Element 0 is read without a count check in G_Fanlaizi, G_Suanfen and G_ReConnect, so these
    /// lists must be non-empty once the wildcard has been revealed.
    /// </summary>
    public List<byte> LaiziArr = new List<byte>();
    public int CaifuPower = 1;
    public List<byte> PiziArr = new List<byte>();
    public int CurrGameState { get { return currGameState; } }
    /// <summary>
    /// Tiles currently tinted as copies of the hovered tile. Each path that sends a discard or ting
    /// message calls ReColor on every entry and then clears the list.
    /// </summary>
    public List<Majiang> bianse = new List<Majiang>();
    
    public byte Jbcishu = 0;
    public byte playjbci = 0;
     /// <summary>
     /// The value 10 means no winner has been recorded; OPER_HU stores the winning seat here,
     /// G_Init puts 10 back, and G_SetLeftPai and SetHupaival act only when it differs from 10.
     /// </summary>
     byte huplay = 10;
     byte hupaival = 0;

     /// <summary>
     /// Stops the switch to the ting background music from happening more than once per round;
     /// G_Init resets it.
     /// </summary>
     bool Qihuansound = false;

     /// <summary>
     /// Set when G_Qipai reports fewer than one tile left in the wall, or when a HAIDILAO draw
     /// animates. It is passed into mjHelper's operation checks.
     /// </summary>
     bool flgHaidilaoqian = false;
     /// <summary>
     /// For example, with Jbcishu 2, after one doubling playjbci is 1 and this returns true; after
     /// the second it is 2 and returns false.
     /// </summary>
     public bool CanJiabei { get { if (playjbci < Jbcishu) return true; else return false; } }
     /// <summary>
     /// While true, Majiang_paiClick handles clicks in ting mode rather than as plain discards; it
     /// is cleared on every discard and by DaojishiOver.
     /// </summary>
     public bool TingpaiClick = false;
     /// <summary>
     /// flgTingpaiqian0 is set by G_Tingpai and, when true, turns the local seat's later checks to
     /// the ting variants. flgTingpaiqian1 is set by OPER_TING from the other seat or on reconnect.
     /// </summary>
     public bool flgTingpaiqian0 = false;
     public bool flgTingpaiqian1 = false;

     /// <summary>
     /// Tile values that Majiang_paiClick accepts as ting discards; a click on any other value
     /// leaves ting mode and discards normally.
     /// </summary>
     public List<byte> tingpai = new List<byte>();
     public List<byte> Tingpai { get { return tingpai; } set { tingpai = value; } }

     /// <summary>
     /// The singleton and the component references are set before the static tile and message
     /// events are subscribed, because the handlers use them at once. The final call applies the
     /// second of the four desk colors.
     /// </summary>
     void Start()
    {
        if (self == null)
            self = this;
        playerDeskPai = GetComponent<DeskPai>();
        playerHandsPai = GetComponent<HandsPai>();
        playerDachupai = GetComponent<DachuPai>();
        playerCpgPai = GetComponent<CpgPai>();
        playerBuhuaPai = GetComponent<BuhuaPai>();

        Majiang.paiClick += new paiEvents(Majiang_paiClick);
        Majiang.paiMouseIn += new paiEvents(Majiang_paiMouseIn);
        Majiang.paiMouseOut += new paiEvents(Majiang_paiMouseOut);
        MessageLogic.event_Desk += new Event_Desk(MessageLogic_event_Desk);
        MessageLogic.event_DeskPlayerChangeInfo += new Event_Player_Change(MessageLogic_event_DeskPlayerChangeInfo);
        MessageLogic.event_ChangeDeskColor += MessageLogic_event_ChangeDeskColor;
        MessageLogic_event_ChangeDeskColor(1, 1);
    }

     /// <summary>
     /// Type 1 recolors the shared desk material, and Unity material color changes show on every
     /// renderer that uses it. Any other type passes the index to every tile component's
     /// SetBackColor. Only the upper bound is checked: an index of 4 or more is ignored.
     /// </summary>
     void MessageLogic_event_ChangeDeskColor(byte type, int index)
     {
         if (index < 4)
         {

             if (type == 1)
             {
                 if (index == 0)
                 {
                     this.deskMian.color = new Color32(58, 255, 138, 255);
                 }
                 else if (index == 1)
                 {
                     this.deskMian.color = new Color32(70, 210, 255, 255);
                 }
                 else if (index == 2)
                 {
                     this.deskMian.color = new Color32(42, 164, 255, 255);
                 }
                 else if (index == 3)
                 {
                    this.deskMian.color = new Color32(164, 96, 255, 255);
                 }
             }
             else
             {
                 this.playerDeskPai.SetBackColor(index);
                 this.playerDachupai.SetBackColor(index);
                 this.playerHandsPai.SetBackColor(index);
                 this.playerBuhuaPai.SetBackColor(index);
                 this.playerCpgPai.SetBackColor(index);
                 if (UISuanfen.Self != null)
                 {
                     UISuanfen.Self.SetBackColor(index);
                 }
             }
         }
     }
    /// <summary>
    /// Type 21 hides the info panel for any seat except 0, so the local player's panel is never
    /// hidden here. Every other type shows that seat's info panel.
    /// </summary>
    void MessageLogic_event_DeskPlayerChangeInfo(Player p, int type)
     {
         switch (type)
         {
             case 21:
                 if (p.PlayerIndex != 0)
                 {
                     UIUserInfo.Self.HideUser(p.PlayerIndex);
                 }
                 break;
             default:
                 UIUserInfo.Self.ShowUserInfo(p.PlayerIndex);
                 break;
         }
     }

    /// <summary>
    /// Type 1 sends SendMsg_4_1 only when the scoring-over state is 8, then hides the operation
    /// panel and tip. Type 2 sends SendMsg_4_1 unconditionally. Types 4 and 5 switch between the
    /// two tip layouts, and other types are ignored.
    /// </summary>
    void MessageLogic_event_Desk(int type, string desc)
    {
        switch (type)
        {
            case 1:
                if (MessageLogic.G_SuanFenOverState == 8)
                {
                    GameMsg.Self.SendMsg_4_1(true);
                }
                UIMainOper.Self.Hide();
                UIFrmTips.Self.HideTip();
                break;
            case 2:
                GameMsg.Self.SendMsg_4_1(true);
                break;
            case 4:
                if (this.CurrGameState != 3)
                    UIMainOper.Self.ShowGameOper(1);
                UIFrmTips.Self.ShowTip(2, 4);
                break;
            case 5:
                UIFrmTips.Self.ShowTip(1, -1);
                UIMainOper.Self.Hide();
                break;
        }
    }

    /// <summary>
    /// Acts only when the hand allows a discard and the tile accepts events. With TingpaiClick
    /// false it is a plain discard. In ting mode, the first click on a listed ting tile only
    /// previews its winning tiles; a second click on the same tile (ChaHu now true) sends
    /// OPER_TING. A click on an unlisted tile drops ting mode and discards.
    /// </summary>
    void Majiang_paiClick(Majiang mj)
    {
        if (playerHandsPai.CanChupai && mj.EventsEnable)
        {
            if (TingpaiClick)
            {
                bool isTingTile = false;
                // The loop does not stop at the first match, so a value listed twice in tingpai
                // gives the same result.
                foreach (byte tp in tingpai)
                {
                    if (mj.PaiVal == tp)
                    {
                        isTingTile = true;
                    }
                }
                if (isTingTile)
                {
                    if (mj.ChaHu == true)
                    {
                        // The message goes out before the local animation starts; the tile leaves
                        // the hand at once without waiting for a server reply.
                        GameMsg.Self.SendMsg_4_21(PaiOper.OPER_TING, mj.PaiVal);
                        foreach (Majiang tile in this.bianse)
                        {
                            tile.ReColor();

                        }
                        this.bianse.Clear();
                        base.StartCoroutine(this.playDapaiAni(0, mj.PaiVal));
                        SoundHelper.Self.PlaySound("mouseClick", SoundType.majiangSound);
                        UIOperHelper.Self.Hide();
                        UIDaojishi.Self.Hide();
                        playerHandsPai.CloseChahu();
                        UIOperHelper.Self.TingpaiHide();
                        TingpaiClick = false;

                    }
                    else
                    {
                        
                        playerHandsPai.CloseChahu();
                        UIOperHelper.Self.TingpaiHide();
                        // Set after CloseChahu, so this tile is the one marked when the next click
                        // comes and that click takes the confirming branch above.
                        mj.ChaHu = true;
                        if (TingpaiClick)
                        {
                            foreach (byte tp in tingpai)
                            {
                                if(mj.PaiVal == tp)
                                {
                                    // Computes the winning tiles that would remain if this tile
                                    // were discarded and shows them in the ting helper panel for
                                    // seat 0.
                                    this.Hupai[0] = this.mjHelper.uiHupai(0, mj.PaiVal);
                                    UIOperHelper.Self.ShowuiHupai(0, Hupai[0]);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Clearing the ting display first means the hand no longer shows ting tiles
                    // when the plain discard below goes out.
                    playerHandsPai.tingpai(0, false);
                    GameMsg.Self.SendMsg_4_21(PaiOper.OPER_CHUPAI, mj.PaiVal);
                    foreach (Majiang tile in this.bianse)
                    {
                        tile.ReColor();

                    }
                    this.bianse.Clear();
                    base.StartCoroutine(this.playDapaiAni(0, mj.PaiVal));
                    SoundHelper.Self.PlaySound("mouseClick", SoundType.majiangSound);
                    UIOperHelper.Self.Hide();
                    UIDaojishi.Self.Hide();
                    playerHandsPai.CloseChahu();
                    UIOperHelper.Self.TingpaiHide();
                    TingpaiClick = false;
                }

               
            }
            else
            {
                // Seat 0's discard is animated here; G_Oper's OPER_CHUPAI case therefore does not
                // animate seat 0 again and only clears ting display when hold is 1.
                GameMsg.Self.SendMsg_4_21(PaiOper.OPER_CHUPAI, mj.PaiVal);
                foreach (Majiang tile in this.bianse)
                {
                    tile.ReColor();

                }
                this.bianse.Clear();
                base.StartCoroutine(this.playDapaiAni(0, mj.PaiVal));
                SoundHelper.Self.PlaySound("mouseClick", SoundType.majiangSound);
                playerHandsPai.CloseChahu();
                UIOperHelper.Self.Hide();
                UIDaojishi.Self.Hide();
            }
            
        }
    }
    /// <summary>
    /// Both lookups forward the seat index to a component: the left end comes from the flower area
    /// and the right end from the hand.
    /// </summary>
    public Majiang GetFarLeftPai(byte playerindex)
    {
        return playerBuhuaPai.GetFarPai(playerindex);
    }
    public Majiang GetFarRightPai(byte playerindex)
    {
        return playerHandsPai.GetFarPai(playerindex);
    }
    /// <summary>
    /// Timeout path: ting mode is dropped first so that the forced click below takes the
    /// plain-discard branch. The click still needs CanChupai and the chosen tile's EventsEnable, so
    /// if either is false nothing is discarded.
    /// </summary>
    public void DaojishiOver()
    {
        if (TingpaiClick)
        {
            UIOperHelper.Self.TingpaiHide();
            TingpaiClick = false;
            playerHandsPai.tingpai(0, false);
        }
        Majiang_paiClick(playerHandsPai.GetMyHandRandomPai());
        foreach (Majiang tile in this.bianse)
        {
            tile.ReColor();

        }
        this.bianse.Clear();
    }
    /// <summary>
    /// Collects same-value tiles from the discard, meld and desk areas into bianse and tints them;
    /// tiles in the hand are not gathered. The list is emptied only by mouse-out or a discard, so
    /// it relies on a mouse-out between hovers.
    /// </summary>
    void Majiang_paiMouseIn(Majiang mj)
    {
        mj.IsSelected = true;
        playerDachupai.FindPaiChangecol(bianse, mj.PaiVal);
        playerCpgPai.FindPaiChangecol(bianse, mj.PaiVal);
        playerDeskPai.FindPaiChangecol(bianse, mj.PaiVal);
        foreach (Majiang tile in this.bianse)
        {
            tile.ChangeColor(PaiArr.col_SamePai);

        }
        SoundHelper.Self.PlaySound("mouseIn", SoundType.majiangSound);
    }

    void Majiang_paiMouseOut(Majiang mj)
    {
        mj.IsSelected = false;
        foreach (Majiang tile in this.bianse)
        {
            tile.ReColor();

        }
        this.bianse.Clear();
    }

    /// <summary>
    /// Counts copies of val visible in playindex's hand, the discards, the melds and the desk, and
    /// subtracts them from four copies per value. For example, two copies discarded and one in hand
    /// give 4 - 3 = 1.
    /// </summary>
    public  int hupaisy(byte playindex,byte val)
    {
        List<Majiang> seen = new List<Majiang>();
        playerHandsPai.FindPaiChangecol(playindex, seen, val);
        playerDachupai.FindPaiChangecol(seen, val);
        playerCpgPai.FindPaiChangecol(seen, val);
        playerDeskPai.FindPaiChangecol(seen, val);
        return 4 - seen.Count;
    }
    /// <summary>
    /// Resets per-round counters and components. Hupai, tingpai, TingpaiClick, LaiziArr, PiziArr,
    /// Jbcishu, hupaival, djlast and bianse are not touched here and keep their values until
    /// something overwrites them.
    /// </summary>
    public void G_Init()
    {
        currGameState = 1;

        playerDeskPai.Init();
        playerHandsPai.Init();
        playerDachupai.Init();
        playerCpgPai.Init();
        playerBuhuaPai.Init();

        this.mjHelper.Init();
        this.CaifuPower = 1;
        playjbci = 0;
        huplay = 10;
        Qihuansound = false;
        flgHaidilaoqian = false;
        flgTingpaiqian0 = false;
        flgTingpaiqian1 = false;
        DeskShowOper.Self.Init();
        UILaizi.Self.Hide();
    }

    public void G_PlayerReady(byte playerindex, byte state)
    {
        // Indexes Desk.Players directly, so playerindex must be a valid seat there.
        Desk.Players[playerindex].State = state;

    }

    /// <summary>
    /// Unless in teaching mode, it reports the game start, lowers the background to half volume and
    /// moves to state 2. It then loads seat 0's dealt tiles into mjHelper and the hand and starts
    /// the deal animation, which sends SendMsg_4_10 when it ends.
    /// </summary>
    public void G_Begin(byte zhuangIdx, byte[] saizi, List<byte> paiArr)
    {

        if (!Self.TeachState)
        {
            MessageLogic.OnGameStart();
        }
        SoundHelper.Self.SetSmoothSound(SoundType.backSound, 0.5f, 100);

        currGameState = 2;

        this.mjHelper.AddPai(paiArr);

        playerDeskPai.SetSaiziArr(zhuangIdx, saizi);
        playerHandsPai.SetPlayerHandsPai(0, paiArr);
        StartCoroutine(playFapaiAni(zhuangIdx, saizi));
        DeskShowOper.Self.ShowSeat(zhuangIdx);


    }

    /// <summary>
    /// Stores the wildcard and kong lists by reference, so later changes to the caller's lists show
    /// here. It displays laiziArr[0] with the current multiplier; the reveal animation sends
    /// SendMsg_4_11 after half a second.
    /// </summary>
    public void G_Fanlaizi(byte pizi, List<byte> laiziArr, List<byte> gangArr)
    {
        this.mjHelper.SetLaizi(laiziArr, gangArr);
        this.LaiziArr = laiziArr;
        this.PiziArr = gangArr;

        UILaizi.Self.SetLaizi(laiziArr[0]);
         UILaizi.Self.SetBeilv(this.CaifuPower);

        StartCoroutine(playFanlaiziAni(pizi));
    }

    /// <summary>
    /// Sets the multiplier and the doubling limit that CanJiabei compares against; the number of
    /// doublings already used (playjbci) is left unchanged.
    /// </summary>
    public void G_SetCaifu(int caifu, byte jbci)
    {
        this.CaifuPower = caifu;
        this.Jbcishu = jbci;
        
    }
    /// <summary>
    /// For seat 0 with opt 0, it asks mjHelper for a flower tile in hand: a nonzero value is sent
    /// as SendMsg_4_13(1, val), and none is sent as SendMsg_4_13(2, 0). Opt 1 from any seat is
    /// treated as a BUHUA operation through G_Oper with hold 0.
    /// </summary>
    public void G_BuHua(byte playerIndex, byte opt, byte pai)
    {
        if (playerIndex == 0 && opt == 0)
        {
            byte val = this.mjHelper.checkBuhua();
            if (val != 0)
            {
                GameMsg.Self.SendMsg_4_13(1, val);
            }
            else
            {
                GameMsg.Self.SendMsg_4_13(2, val);
            }
        }

        if (opt == 1)
        {
            G_Oper(playerIndex, PaiOper.OPER_BUHUA, pai, 0);
        }
    }
    /// <summary>
    /// A nonzero replacement tile is recorded for seat 0 before the animation, so the flower check
    /// at the end of playBuhuaAnim sees it.
    /// </summary>
    public void G_BuhuaFapai(byte playerIndex, byte pai)
    {
        
        if (playerIndex == 0 && pai != 0)
        {
            this.mjHelper.AddPai(PaiOper.OPER_BUHUA, pai);
        }
        StartCoroutine(playBuhuaAnim(playerIndex, pai));
    }

    /// <summary>
    /// Acts only for a seat other than 0: it shows that seat's hand face-up with its concealed
    /// kongs and turns ting display on. The clian value chooses the second SetTurnRound argument.
    /// Hupai[1] is computed only if flgTingpaiqian1 is already set, using djlast.
    /// </summary>
    public void G_Tingpai(byte playerindex, List<byte> djhandpai, List<byte> angang, byte clian)
    {
        if (playerindex != 0)
        {
            
            UIOperHelper.Self.ShowTingpai(0);
            this.playerHandsPai.SetLeftPai(djhandpai);
            this.playerHandsPai.SortHandsPai(playerindex, false);
            if (clian == 0)
            {
                playerHandsPai.SetTurnRound(true,true);
            }
            else
            {
                playerHandsPai.SetTurnRound(true, false);
            }
            this.playerCpgPai.SetLeftPai(angang);
            this.playerHandsPai.tingpai(0, true);
            this.flgTingpaiqian0 = true;
            playerHandsPai.FlgTingpaiqian = true;
            if (this.flgTingpaiqian1)
            {
                Hupai[1] = this.mjHelper.djhupai(djhandpai, djlast);

            }
        }
    }

    /// <summary>
    /// Fades the background out, waits 1.5 seconds, swaps in the ting track and fades it back up.
    /// </summary>
    IEnumerator QiehuanbackSound()
    {
        SoundHelper.Self.SetSmoothSound(SoundType.backSound, 0, 100);
        yield return new WaitForSeconds(1.5f);
        SoundHelper.Self.SetBackSound("ting");
        SoundHelper.Self.SetSmoothSound(SoundType.backSound, 1, 100);
      

    }
    /// <summary>
    /// A drawn tile of 0 means nothing is animated: hand tiles are re-enabled and, for seat 0,
    /// self-draw options are checked with tile 0 and the discard countdown is shown. The last-tile
    /// flag is set before those checks so that they see it.
    /// </summary>
    public void G_Qipai(byte playerIndex, PaiOper oper, byte pai, int leftnum)
    {
        
        
        if (playerIndex == 0 && pai != 0)
        {
            this.mjHelper.AddPai(oper, pai);
        }
        DeskShowOper.Self.ShowLeftPai(leftnum);
        if (leftnum < 1)
            flgHaidilaoqian = true;
        if (pai == 0)
        {
            for (int i = 0; i < this.playerHandsPai.MyPaiArr.Count; i++)
            {
                this.playerHandsPai.MyPaiArr[i].EventsEnable = true;
            }
            if (playerIndex == 0)
            {

                mjHelper.CheckOperZimo(0, flgHaidilaoqian);


                UIOperHelper.Self.CheckOper(false);
                UIDaojishi.Self.ShowOper(2, 8);
            }
        }
        else
        {
            StartCoroutine(playQipaiAni(playerIndex, oper, pai));
        }
        DeskShowOper.Self.ShowOper(playerIndex);
    }
    
    /// <summary>
    /// The countdown is hidden and seat 0's helper state updated before the effects and animations
    /// run. The switch then picks the animation for each kind of operation; an operation not listed
    /// only gets the effect, sound and seat indicator.
    /// </summary>
    public void G_Oper(byte playerIndex, PaiOper oper, byte pai, byte hold)
    {
        UIDaojishi.Self.Hide();
        if (playerIndex == 0)
        {
            this.mjHelper.Oper(oper, pai);
        }
        EffectHelper.Self.ShowOperEffect(playerIndex, oper);
        SoundHelper.Self.OperPaiSound(playerIndex,oper,pai);

        DeskShowOper.Self.ShowOper(playerIndex);
       
        switch (oper)
        {
            case PaiOper.OPER_CHUPAI:
                if (playerIndex != 0)
                {
                    StartCoroutine(playDapaiAni(playerIndex, pai));
                }
                else
                {
                    if(hold == 1)
                    playerHandsPai.tingpai(0, false);
                }
                break;
            case PaiOper.OPER_CHI_L:
            case PaiOper.OPER_CHI_M:
            case PaiOper.OPER_CHI_R:
            case PaiOper.OPER_PENG:
            case PaiOper.OPER_MGANG:
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_AGANG:
               
                StartCoroutine(playOperAni(playerIndex, oper, pai));
                break;
            case PaiOper.OPER_PIZI:
            case PaiOper.OPER_LAIZIG:
            case PaiOper.OPER_BUHUA:
              
                StartCoroutine(playLzgangAni(playerIndex, oper, pai));
                break;
            // OPER_TING from the other seat marks it as in ting and animates its discard. If the
            // local seat is also in ting, Hupai[playerIndex] is filled, so the index must be 0 or
            // 1 for the two-slot array.
            case PaiOper.OPER_TING:
                if (playerIndex != 0)
                {
                    flgTingpaiqian1 = true;
                    UIOperHelper.Self.ShowTingpai(1);

                    if (flgTingpaiqian0)
                    {
                        Hupai[playerIndex] = this.mjHelper.uiHupai(playerIndex, pai);
                    }
                    StartCoroutine(playDapaiAni(playerIndex, pai));

                }
                if (!Qihuansound)
                {
                    StartCoroutine(QiehuanbackSound());
                    Qihuansound = true;
                }
                UIeffectHelper.Self.Show_TingP(playerIndex);
                break;
            // For seat 0, hold carries the number of doublings used. If a discard is due, the
            // countdown is shown (automatic when in ting); otherwise it is shown in mode 1 only
            // while mjHelper has pending operations.
            case PaiOper.OPER_JIABEI:
                UIeffectHelper.Self.Show_JiaB(playerIndex, hold);
                if (playerIndex == 0)
                {
                    playjbci = hold;
                    if (Self.playerHandsPai.CanChupai)
                    {
                        if (flgTingpaiqian0)
                        {
                            UIDaojishi.Self.IsAutoState = true;
                        }
                        UIDaojishi.Self.ShowOper(2, 8);
                    }
                    else if (MJHelper.CurrOper.Count > 0)
                    {
                        UIDaojishi.Self.ShowOper(1, 8);
                    }
                }
                 break;
            // Only records the winner and tile; the winning hand is shown later by G_SetLeftPai or
            // SetHupaival while huplay differs from 10.
            case PaiOper.OPER_HU:
                 huplay = playerIndex;
                 hupaival = pai;

                 break;
            case PaiOper.OPER_ZHAHU:
                foreach (Majiang tile in this.bianse)
                {
                    tile.ReColor();

                }
                this.bianse.Clear();
                break;

        }
    }

    /// <summary>
    /// Moves to state 3 and fills sf from the winner's flower, hand and meld tiles. Flower slots
    /// greater than 0 are counted, and hand and meld tiles equal to LaiziArr[0] are counted. For
    /// example, three flower slots with one of them 0 give huas = 2.
    /// </summary>
    public void G_Suanfen(RETSuanfen sf, List<byte> winpaiarr, byte lastpai)
    {

        if (!Self.TeachState)
        {
            MessageLogic.OnGameSuanFen();
        }


        currGameState = 3;
        UIMainOper.Self.Hide();
        playerHandsPai.SetPlayerLeftPai(sf.WinnerIndex, winpaiarr, lastpai);
        sf.buhua = playerBuhuaPai.GetPlayerPai(sf.WinnerIndex);
        sf.hands = playerHandsPai.GetPlayerPai(sf.WinnerIndex);
        sf.cpg = playerCpgPai.GetPlayerPai(sf.WinnerIndex);
        sf.Anindex = playerCpgPai.GetAngangIndex(sf.WinnerIndex);
        int huas = 0;
        foreach (byte pai in sf.buhua)
        {
            if (pai > 0)
            {
                huas++;
            }
        }
        int lzs = 0;
        foreach (byte pai in sf.hands)
        {
            if (pai == LaiziArr[0])
            {
                lzs++;
            }
        }
        foreach (byte pai in sf.cpg)
        {
            if (pai == LaiziArr[0])
            {
                lzs++;
            }
        }
        sf.AddStringAnim(huas, lzs);
         StartCoroutine(playSuanfenAni(sf));
    }

   
    /// <summary>
    /// Rebuilds the round from a log of entries laid out as [operation, site, tile]. Entries whose
    /// operation is 0 are skipped, and multi-entry melds zero the entries they consume so the loop
    /// skips them. The caller's arrays are changed in place. Meld readers index ahead without a
    /// bounds check, so each meld must be followed by its entries.
    /// </summary>
    public void G_ReConnect(byte[] hands, List<byte> mypai, byte leftNum, byte zhuangidx, byte[] saizi, byte pizi, List<byte> laiziArr, List<byte> gangArr, int caifu, List<byte[]> dachuArr, byte waitfor,byte jbci,byte yijbci,byte ting0, byte ting1,byte lastpai,byte lastpai1)
    {
        int dachucount = dachuArr.Count;
        int buhuacount = 0;
        djlast = lastpai1;
        this.LaiziArr = laiziArr;
        this.PiziArr = gangArr;
        this.CaifuPower = caifu;

        DeskShowOper.Self.ShowSeat(zhuangidx);

        List<byte>[] dachupai = new List<byte>[4];
        List<byte>[] buhuapai = new List<byte>[4];
        List<byte>[] cpgpai = new List<byte>[4];
        List<PaiOper>[] cpgoper = new List<PaiOper>[4];

        for (int p = 0; p < 4; p++)
        {
            dachupai[p] = new List<byte>();
            buhuapai[p] = new List<byte>();
            cpgpai[p] = new List<byte>();
            cpgoper[p] = new List<PaiOper>();
        }

        // Maps each server site id to the local player index, so every log entry is filed under
        // the seat as this client numbers it.
        byte[] siteplayerindex = new byte[4];
        for (byte site = 0; site < 4; site++)
        {
            siteplayerindex[site] = (byte)Desk.GetPlayerIndexBySiteId(site);
        }

        for (int pidx = 0; pidx < dachucount; pidx++)
        {
            if (dachuArr[pidx][0] > 0)
            {
                PaiOper op = (PaiOper)dachuArr[pidx][0];
                byte ridx = siteplayerindex[dachuArr[pidx][1]];
                byte owneridx = 0;
                byte pai = dachuArr[pidx][2];
                switch (op)
                {
                    case PaiOper.OPER_CHUPAI:
                        dachupai[ridx].Add(pai);
                        break;
                    // A chi or peng uses the next two log entries. The meld belongs to the seat of
                    // the entry right after it (owneridx), not to the seat that discarded the tile.
                    // The lowest of the three tile values is stored, because the meld is drawn
                    // from its smallest tile. For example, a chi of 5, 3, 4 is stored as 3.
                    case PaiOper.OPER_CHI_L:
                    case PaiOper.OPER_CHI_M:
                    case PaiOper.OPER_CHI_R:
                    case PaiOper.OPER_PENG:
                        owneridx = siteplayerindex[dachuArr[pidx + 1][1]];
                        byte minpai = pai; 
                        dachuArr[pidx+1][0] = 0;
                        if (dachuArr[pidx + 1][2] < minpai)
                            minpai = dachuArr[pidx + 1][2];
                        dachuArr[pidx + 2][0] = 0;
                        if (dachuArr[pidx + 2][2] < minpai)
                            minpai = dachuArr[pidx + 2][2];

                        cpgpai[owneridx].Add(minpai);
                        cpgoper[owneridx].Add(op);
                        break;
                    // An exposed kong takes its owner from the next entry and consumes three
                    // following entries; a concealed kong belongs to its own entry's seat and also
                    // consumes three. An added kong consumes none. Each kind adds to buhuacount.
                    case PaiOper.OPER_MGANG:
                        owneridx = siteplayerindex[dachuArr[pidx + 1][1]];
                        cpgpai[owneridx].Add(pai);
                        cpgoper[owneridx].Add(op);
                        dachuArr[pidx + 1][0] = 0;
                        dachuArr[pidx + 2][0] = 0;
                        dachuArr[pidx + 3][0] = 0;
                        buhuacount++;
                        break;
                    case PaiOper.OPER_BGANG:
                        cpgpai[ridx].Add(pai);
                        cpgoper[ridx].Add(op);
                        buhuacount++;
                        break;
                    case PaiOper.OPER_AGANG:
                        cpgpai[ridx].Add(pai);
                        cpgoper[ridx].Add(op);
                        dachuArr[pidx + 1][0] = 0;
                        dachuArr[pidx + 2][0] = 0;
                        dachuArr[pidx + 3][0] = 0;
                        buhuacount++;
                        break;
                    // Flower, pizi and laizi-kong entries go to the flower area of their seat and
                    // also add to buhuacount, which is passed to the desk component with leftNum.
                    case PaiOper.OPER_PIZI:
                    case PaiOper.OPER_LAIZIG:
                    case PaiOper.OPER_BUHUA:
                        buhuapai[ridx].Add(pai);
                        buhuacount++;
                        break;

                }
            }
        }
        this.Jbcishu = jbci;
        this.playjbci = yijbci;

        // The other seat's ting is restored by flag and panel only. For the local seat, only the
        // winning-tile list Hupai[0] is recomputed from mypai and lastpai.
        if (ting1 != 0)
        {
            flgTingpaiqian1 = true;
            UIOperHelper.Self.ShowTingpai(1);
        }
        if (ting0 != 0)
        {
            tingpaiclian(mypai, lastpai);
        }

         // Stays 100 unless waitfor is above 1, in which case it is the seat of the last log
         // entry; that branch needs dachuArr to be non-empty.
         byte reconnectFar = 100;
         if (waitfor > 1)
         {
          reconnectFar = siteplayerindex[dachuArr[dachuArr.Count - 1][1]];
         }
         // The hand component gets a copy of mypai, while mjHelper.ReConnect below receives the
         // original list along with seat 0's melds.
         this.playerHandsPai.ReConnect(hands, new List<byte>(mypai), lastpai);
         this.playerCpgPai.ReConnect(cpgpai, cpgoper);
         this.playerBuhuaPai.ReConnect(buhuapai);


         this.playerDeskPai.ReConnect(zhuangidx, saizi, leftNum, buhuacount, pizi);
         this.playerDachupai.ReConnect(dachupai, reconnectFar);
       
        this.mjHelper.ReConnect(laiziArr, PiziArr, mypai, cpgpai[0], cpgoper[0]);
       
        UILaizi.Self.SetBeilv(caifu);
        UILaizi.Self.SetLaizi(laiziArr[0]);
        UILaizi.Self.ReShow();

        // Waitfor 1 shows the discard countdown, and waitfor 2 answers a pending offer with
        // OPER_GUO at once; any other value does neither.
        if (waitfor == 1)
        {
            UIDaojishi.Self.ShowOper(2, 8);
        }
        else if (waitfor == 2)
        {
            GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, 0);
        }
    }

     void tingpaiclian(List<byte> mypai, byte lastpai)
     {
         this.Hupai[0] = this.mjHelper.djhupai(mypai, lastpai);
     }
    /// <summary>
    /// The timeline runs 1.5 s, then the winner's tiles fall, 0.7 s, the camera move, 2 s, the
    /// music fades, 1 s, the hand is revealed, 0.5 s, and the score panel appears: 5.7 seconds in
    /// all.
    /// </summary>
    IEnumerator playSuanfenAni(RETSuanfen sf)
    {
        yield return new WaitForSeconds(1.5f);
        playerHandsPai.playhuDaoPaiAnim(sf.WinnerIndex);
        yield return new WaitForSeconds(0.7f);
        CameraAni.Self.PlayHuAnim(sf.WinnerIndex);
        yield return new WaitForSeconds(2f);
        SoundHelper.Self.SetSmoothSound(SoundType.backSound, 0, 100);
        yield return new WaitForSeconds(1f);
        playerHandsPai.PlayDaoPaiAnim(sf.WinnerIndex);


        yield return new WaitForSeconds(0.5f);
        SoundHelper.Self.PlaySound("hupai", SoundType.uiSound);
        UISuanfen.Self.ShowSuanfen(sf,false);

    }

    /// <summary>
    /// Unless the local seat is in ting, it shows slot 1's hand and concealed kongs from the arrays
    /// passed in. If a winner is recorded, it clears the highlights and lays out the winning hand
    /// with the stored tile, as SetHupaival also does.
    /// </summary>
    public void G_SetLeftPai(List<byte>[] PlayerHandpai,List<byte>[] PlayeragangPai,List<byte> DeskPai)
    {
        if (!flgTingpaiqian0)
        {
            this.playerHandsPai.SetLeftPai(PlayerHandpai[1]);
            this.playerCpgPai.SetLeftPai(PlayeragangPai[1]);
        }
         if (huplay != 10)
         {
             UIOperHelper.Self.YingchanTing();
            this.playerHandsPai.allpai3d();
            bianse.Clear();
            playerHandsPai.PlayerHu(huplay, PlayerHandpai, hupaival);
         }

    }
     public void SetHupaival(List<byte>[] PlayerHandpai)
     {
         if (huplay != 10)
         {
             UIOperHelper.Self.YingchanTing();
             this.playerHandsPai.allpai3d();
             bianse.Clear();
             playerHandsPai.PlayerHu(huplay, PlayerHandpai, hupaival);
         }
     }
    /// <summary>
    /// Moves the last discard to the desk and clears the highlights at once. The coroutine then
    /// locks and tilts the visible hand tiles, shows the effect, waits 3 seconds, reveals hands,
    /// and opens the score panel with a null result and true.
    /// </summary>
    public void G_Huangzhuang()
    {
        playerDachupai.Mid2Desk();
        bianse.Clear();
        UIMainOper.Self.Hide();
        UIOperHelper.Self.YingchanTing();
        StartCoroutine(huangzhuang());
    }
    IEnumerator huangzhuang()
    {
        
        foreach (Majiang item in playerHandsPai.MyPaiArr)
        {
            if (item.Visible == true)
            {
                item.ReColor();
                item.EventsEnable = false;

                item.To3D = true;
            }
        }
        foreach (Majiang tile in bianse)
        {
            tile.ReColor();
        }
        playerHandsPai.SetTurnRound(false, false);
        EffectHelper.Self.ShowEffect(EffectNameIndex.Huang, this.gameObject.transform, 5);
        yield return new WaitForSeconds(3);
        playerHandsPai.PlayDaoPaiAnim(10);

        yield return new WaitForSeconds(2f);
        yield return 1;
        UISuanfen.Self.ShowSuanfen(null, true);
    }
	/// <summary>
	/// The wall is shown after 0.5 s and the dice roll at 2 s, with dealing at 3.2 s. Three rounds
	/// deal four tiles to each seat in turn into slots 1, 5 and 9, switching the local copy of
	/// zhuangIdx between 0 and 1. After six switches the dealer gets slots 13 and 0 (14 tiles), the
	/// other seat gets slot 13 (13 tiles), and SendMsg_4_10 goes out.
	/// </summary>
	IEnumerator playFapaiAni(byte zhuangIdx,byte[] saizi)
	{
        float aniDeltaTime = 0.1f;
        transform.animation.Play("DeskAni1");
        yield return new WaitForSeconds(0.2f);
        SoundHelper.Self.PlaySound("begin", SoundType.deskSound);
        yield return new WaitForSeconds(0.3f);
		playerDeskPai.Show();

        yield return new WaitForSeconds(1.2f);
        Saizi.Self.Play(saizi[0], saizi[1],1.5f);
        SoundHelper.Self.PlaySound("saizi", SoundType.deskSound);
        yield return new WaitForSeconds(1.5f);

        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                playerDeskPai.Fapai(4,true);
                playerHandsPai.Fapai(zhuangIdx, i * 4 + 1, 4);
                zhuangIdx = (byte)((zhuangIdx + 1) % 2);
                yield return new WaitForSeconds(aniDeltaTime);
            }
        }
        playerDeskPai.Fapai(0);
        playerDeskPai.Fapai(1);
        playerHandsPai.Fapai(zhuangIdx, 13,1);
        playerHandsPai.Fapai(zhuangIdx, 0,1);
        zhuangIdx = (byte)((zhuangIdx + 1) % 2);
        yield return new WaitForSeconds(aniDeltaTime);

        for (int i = 0; i < 1; i++)
        {
            playerDeskPai.Fapai(1,true);
            playerHandsPai.Fapai(zhuangIdx, 13,1);
            zhuangIdx = (byte)((zhuangIdx + 1) % 2);
            yield return new WaitForSeconds(aniDeltaTime);
        }

        GameMsg.Self.SendMsg_4_10();
	}

    /// <summary>
    /// Flags wildcards in seat 0's hand and re-sorts it before the UI shows the wildcard and
    /// multiplier; SendMsg_4_11 goes out half a second later.
    /// </summary>
    IEnumerator playFanlaiziAni(byte pizi)
    {
        playerDeskPai.ShowLaizi(pizi);
        playerHandsPai.SetLaiziFlg(0);
        playerHandsPai.SortHandsPai(0, true);
        UILaizi.Self.ShowLaizi();
        UILaizi.Self.ShowBeilv();

         yield return new WaitForSeconds(0.5f);

         GameMsg.Self.SendMsg_4_11();
    }

    /// <summary>
    /// Draws a replacement from the wall, waits half a second and re-sorts. For seat 0 it then
    /// sends the same flower check reply as G_BuHua, which repeats until no flower remains in the
    /// hand.
    /// </summary>
    IEnumerator playBuhuaAnim(byte playeridx, byte pai)
    {
        playerDeskPai.Fapai(1, false);
        playerDeskPai.UpdateLaiziPos(true);
        playerHandsPai.Qipai(playeridx, PaiOper.OPER_BUHUA, pai);
        yield return new WaitForSeconds(0.5f);
        playerHandsPai.SortHandsPai(playeridx, false);
        if (playeridx == 0)
        {
            byte val = this.mjHelper.checkBuhua();
            byte opt = 1;
            if (val != 0)
            {
                opt = 1;
                GameMsg.Self.SendMsg_4_13(opt, val);
            }
            else
            {
                opt = 2;
                GameMsg.Self.SendMsg_4_13(opt, val);
            }
        }
        yield return 1;
    }


    /// <summary>
    /// Clears the offer panel and moves the last discard to the desk, then waits a frame. A
    /// replacement draw after a kong or flower locks seat 0's hand before the tile arrives. For
    /// seat 0 a flower in hand is sent as BUHUA after 0.3 s with the hand left locked; otherwise
    /// the options are checked, the countdown is shown, and after 0.4 s the hand is unlocked unless
    /// in teaching mode.
    /// </summary>
    IEnumerator playQipaiAni(byte playeridx, PaiOper oper, byte pai)
    {
        UIOperHelper.Self.Hide();
        playerDachupai.Mid2Desk();
        yield return 1;
        if (oper == PaiOper.OPER_ZIMO)
        {
            playerDeskPai.Fapai(1,true);
            playerHandsPai.Qipai(playeridx, oper, pai);
        }
        else if (oper == PaiOper.OPER_HAIDILAO)
        {
            playerDeskPai.Fapai(1,true);
            playerHandsPai.Qipai(playeridx, oper, pai);
            flgHaidilaoqian = true;
        }
        else if (oper == PaiOper.OPER_MGANG || oper == PaiOper.OPER_BGANG || oper == PaiOper.OPER_AGANG ||  oper == PaiOper.OPER_PIZI || oper == PaiOper.OPER_LAIZIG || oper == PaiOper.OPER_BUHUA)
        {
            if (playeridx == 0)
            {
                for (int i = 0; i < this.playerHandsPai.MyPaiArr.Count; i++)
                {
                    this.playerHandsPai.MyPaiArr[i].EventsEnable = false;
                }
            }
            playerDeskPai.Fapai(1,false);
            playerDeskPai.UpdateLaiziPos(true);
            playerHandsPai.SortHandsPai(playeridx, false);
            playerHandsPai.Qipai(playeridx, oper, pai);
        }
        
        if (playeridx == 0)
        {
           
            byte buhuapai = mjHelper.checkBuhua();
            if (buhuapai != 0 && oper != PaiOper.OPER_HAIDILAO )
            {
                for (int i = 0; i < this.playerHandsPai.MyPaiArr.Count; i++)
                {
                    this.playerHandsPai.MyPaiArr[i].EventsEnable = false;
                }
              yield return new WaitForSeconds(0.3f);
                GameMsg.Self.SendMsg_4_21(PaiOper.OPER_BUHUA, buhuapai);
                
            }
            else
            {
                
                
                    // At the last tile or in ting, the check is CheckHaidinao, and automatic play
                    // is chosen: off when operations are pending, on when in ting, and off
                    // otherwise.
                    if (oper == PaiOper.OPER_HAIDILAO || flgTingpaiqian0)
                    {
                       mjHelper.CheckHaidinao(pai);
                        UIOperHelper.Self.CheckOper(false);
                        if (MJHelper.CurrOper.Count > 0)
                        {
                            UIDaojishi.Self.IsAutoState = false;

                        }
                        else if (flgTingpaiqian0)
                        {
                            UIDaojishi.Self.IsAutoState = true;
                        }
                        else
                        {
                            UIDaojishi.Self.IsAutoState = false;
                        }
                        UIOperHelper.Self.sishijiance();

                    }
                    else
                    {
                        mjHelper.CheckOperZimo(pai, flgHaidilaoqian);
                        yield return 1;
                        UIOperHelper.Self.CheckOper(false);
                    }

                    UIDaojishi.Self.ShowOper(2, 8);
                    
                    yield return new WaitForSeconds(0.4f);
                    if (!teachstate)
                    {
                        for (int i = 0; i < this.playerHandsPai.MyPaiArr.Count; i++)
                        {
                            this.playerHandsPai.MyPaiArr[i].EventsEnable = true;
                        }
                    }
               
                
            }
           
        }

    }

    /// <summary>
    /// Moves the meld tiles from the hand to the meld area and hides the last discard, except for
    /// an added kong, which uses a tile from the player's own melds. After a frame, seat 0 gets
    /// non-winning options if a discard is due; for another seat's added kong, the local seat is
    /// checked for robbing it against the current discard.
    /// </summary>
    IEnumerator playOperAni(byte playIndex, PaiOper oper, byte pai)
    {

        playerHandsPai.HideOperPai(playIndex, oper, pai);
        playerCpgPai.ShowOper(playIndex, oper, pai);
        playerHandsPai.SortHandsPai(playIndex, false);
        if (oper != PaiOper.OPER_BGANG)
        {
            playerDachupai.Hide();
        }
        yield return 1;
        if (playIndex != 0 && flgTingpaiqian0)
        {
            UIOperHelper.Self.sishijiance();
        }
        if (playIndex == 0)
        {
            if (playerHandsPai.CanChupai)
            {
                mjHelper.CheckOperNoHu(flgHaidilaoqian, flgTingpaiqian0);
                UIOperHelper.Self.CheckOper(false);
                UIDaojishi.Self.ShowOper(2, 8);
            }
        }
        else
        {
            if (oper == PaiOper.OPER_BGANG)
            {
                mjHelper.CheckOperQG(PaiArr.CurrDachupai);
                UIOperHelper.Self.CheckOper(true);
            }
        }
        

     
    }
    
    /// <summary>
    /// Other seats wait one frame before the tile moves from hand to discards. After another frame
    /// the hand is re-sorted, and for other seats the local seat's responses to that discard are
    /// checked; in ting, pending responses turn automatic play off.
    /// </summary>
    IEnumerator playDapaiAni(byte playIndex, byte val)
    {
        if (playIndex != 0)
        {
            yield return 1;
        }
        playerHandsPai.Chupai(playIndex, val);
        playerDachupai.Chupai(playIndex, val);
        SoundHelper.Self.playDapaiSound(val, Desk.Players[playIndex].SoundID);
        yield return 1;
        playerHandsPai.SortHandsPai(playIndex, playIndex != 0);

        if (playIndex != 0)
        {
            mjHelper.CheckOper(PaiArr.CurrDachupai, flgHaidilaoqian, flgTingpaiqian0);
            if (flgTingpaiqian0)
            {
                if (MJHelper.CurrOper.Count > 0)
                {
                    UIDaojishi.Self.IsAutoState = false;
                }
                UIOperHelper.Self.sishijiance();

            }
            UIOperHelper.Self.CheckOper(true);
        }
        
        
    }

    /// <summary>
    /// Moves the tile from the hand to the flower area and re-sorts the hand; the frame yield only
    /// makes this a coroutine.
    /// </summary>
    IEnumerator playLzgangAni(byte playIndex, PaiOper oper, byte pai)
    {
        playerHandsPai.HideOperPai(playIndex, oper, pai);

        playerBuhuaPai.ShowOper(playIndex, oper, pai);
        playerHandsPai.SortHandsPai(playIndex, false);
        yield return 1;
    }




}
