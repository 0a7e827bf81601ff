/*
 * Runs a scripted first-game tutorial: when a login succeeds for a player with no wins or losses,
 * it turns off the hall UI camera and starts a coroutine that feeds GameRun a fixed sequence of
 * deals, draws, discards and claims. Each step shows a tip through UIFrmTeach and then polls
 * UIFrmTeach.Self.CurrIndex once per frame until it moves on, so whatever changes that index
 * drives progress. Tile click and hover events from Majiang are subscribed partway through. The
 * click handler stores the clicked value in currteachDachu and sets CurrIndex to -1, and the hover
 * handlers act only once currhaveting is set. At the end the handlers are removed,
 * GameRun.TeachState is cleared and the hall camera comes back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Assets.Script.Common;
public class TeachAni : MonoBehaviour
{

    public Vector3 TestVect;
    // Use this for initialization
    void Start()
    {
        // Subscribes to login results; the tutorial only ever starts from the handler below.
        MessageLogic.event_LoginGame += new Event_LoginGame(MessageLogic_event_LoginGame);
    }

    void MessageLogic_event_LoginGame(int ret, Player p)
    {

        // Only ret == 1 is acted on; any other result leaves the tutorial unstarted.
        if (ret == 1)
        {
            // A player with zero wins plus zero losses gets the tutorial; anyone with one or more
            // recorded games skips it.
            if (p.GameLoseNum+p.GameWinNum==0)
            {
                // Both the hall camera and the first MonoBehaviour found on its object are
                // switched off here and switched back on only at the very end of playTeachAni.
                UIHall.static_hallUICamera.enabled = false;
                UIHall.static_hallUICamera.gameObject.GetComponent<MonoBehaviour>().enabled = false;
                StartCoroutine(playTeachAni());
            }

        }
    }

    /// <summary>
    /// Drives the whole tutorial. Each `yield return 3` waits one frame, so the while loops
    /// re-check CurrIndex once per frame, and the GameRun calls run in the order written, spaced by
    /// the WaitForSeconds pauses.
    /// </summary>
    IEnumerator playTeachAni()
    {
        // TeachState stays true for the whole script and is cleared near the end, after the
        // Majiang handlers are removed.
        GameRun.Self.TeachState = true;
        List<Majiang> myhandsPai = new List<Majiang>();

        UIFrmTeach.Self.ShowTips(0, true);
        yield return 3;
        while (UIFrmTeach.Self.CurrIndex == 0)//引导1：点击继续
        {
            yield return 3;
        }

        // Fixed four-byte array passed to G_Begin beside the shuffled hand.
        byte[] touzi ={ 4, 6 ,0,0};
         
        byte[] tmpHands = { 
              0x01,0x02,0x15,0x15,0x15,0x16,0x17,0x18,0x19,0x1a,0x1b,0x1c,0x30,0x33 
                          };
        // Shuffles the 14 values by 100 random swaps. Random.Range(1,100) yields 1 to 99, and % 14
        // maps that to an index from 0 to 13, so the same values always come back, only in a
        // different order. A swap with idx1 == idx2 changes nothing.
        for (int i = 0; i < 100; i++)
        {
            int idx1 = ((UnityEngine.Random.Range(1,100)) % tmpHands.Length);
            int idx2 = ((UnityEngine.Random.Range(1,100)) % tmpHands.Length);
            byte tmpval = tmpHands[idx1];
            tmpHands[idx1] = tmpHands[idx2];
            tmpHands[idx2] = tmpval;
        }
        List<byte> hands = new List<byte>();
        hands.AddRange(tmpHands);

       // Deals to seat 0, then waits five seconds before revealing the next value with G_Fanlaizi.
       GameRun.Self.G_Begin(0, touzi, hands);
       yield return new WaitForSeconds(5);
        //发牌完毕后,翻出癞子牌
       byte pizi = 0x1c;
       List<byte> laizi = new List<byte>();
       List<byte> gangpai = new List<byte>();
       laizi.Add(0x1d);
      GameRun.Self.G_Fanlaizi(pizi, laizi, gangpai);
       yield return new WaitForSeconds(1);


       UIFrmTeach.Self.ShowTips(1, true);
       // Points the tutorial marker at the UILaizi widget with the given offset.
       UIFrmTeach.Self.ShowSelect(UILaizi.Self.transform, new Vector3(-0.3f, -0.3f, 0), 3);

       yield return 3;
       while (UIFrmTeach.Self.CurrIndex == 1)//指示看癞子
       {
           yield return 3;
       }
       yield return new WaitForSeconds(1);
       UIFrmTeach.Self.ShowTips(2, true);//手牌置灰
       myhandsPai = GameRun.Self.playerHandsPai.GetMyHandsPaiArr(0);
       // Greys every tile except 0x30, which is the value played out with OPER_BUHUA once this
       // step ends.
       foreach (Majiang tp in myhandsPai)
       {
           if (tp.PaiVal != 0x30)
           {
               tp.ChangeColor(new Color32(128, 128, 128, 255));
           }
       }
       yield return 3;
       while (UIFrmTeach.Self.CurrIndex == 2)
       {
           yield return 3;
       }
       // The hand is fetched again and every tile is restored to full white before the scripted
       // OPER_BUHUA and draws.
       myhandsPai = GameRun.Self.playerHandsPai.GetMyHandsPaiArr(0);
       foreach (Majiang tp in myhandsPai)
       {
           tp.ChangeColor(new Color32(255, 255, 255, 255));
       }
       // Tile count passed with each draw. Seat 0 draws use post-decrement and seat 1 draws pass
       // it unchanged, so the values run 60, 59, 58, then 57 for seat 1, 57, then 56 for seat 1,
       // 56, and 55 for seat 1's last draw.
       int leftnum = 60;
       GameRun.Self.G_Oper(0,PaiOper.OPER_BUHUA,0x30,0);
       yield return 1;
       GameRun.Self.G_Qipai(0, PaiOper.OPER_FAPAI, 0x03, leftnum--);
       yield return new WaitForSeconds(1);
       GameRun.Self.G_Oper(0,  PaiOper.OPER_BUHUA, 0x33, 0);
       yield return 1;
       GameRun.Self.G_Qipai(0, PaiOper.OPER_FAPAI, 0x1d, leftnum--);
       yield return new WaitForSeconds(1);

       UIFrmTeach.Self.ShowTips(3, true);//手牌置灰
       yield return 3;
       myhandsPai = GameRun.Self.playerHandsPai.GetMyHandsPaiArr(0);
       // Every tile loses input here and all but 0x1d are greyed, so during step 3 the player can
       // only look.
       foreach (Majiang tp in myhandsPai)
       {
           if (tp.PaiVal != 0x1d)
           {

               tp.ChangeColor(new Color32(128, 128, 128, 255));
           }
           tp.EventsEnable = false;
       }
       // The countdown widget is switched off so no turn timer runs while the tutorial waits.
       UIDaojishi.Self.gameObject.SetActive(false);
       while (UIFrmTeach.Self.CurrIndex == 3)//指示出牌
       {
           yield return 3;
       }
       UIFrmTeach.Self.ShowTips(4, false);//手牌置灰
       yield return 3;
       myhandsPai = GameRun.Self.playerHandsPai.GetMyHandsPaiArr(0);
       foreach (Majiang tp in myhandsPai)
       {
           // The bound is decimal 20 (0x14): values such as 0x01 to 0x03 become clickable, while
           // 0x15 and above, including 0x1d, stay grey and locked.
           if (tp.PaiVal < 20)
           {
               tp.ChangeColor(new Color32(255, 255, 255, 255));
               tp.EventsEnable = true;  //把手牌变成可点击状态
           }
           else
           {
               tp.ChangeColor(new Color32(128, 128, 128, 255));
               tp.EventsEnable = false;
           } 
       }
       // From here a tile click stores its value in currteachDachu and sets CurrIndex to -1, which
       // ends the step 4 wait below.
       Majiang.paiClick += new paiEvents(Majiang_paiClick);


       while (UIFrmTeach.Self.CurrIndex == 4)//指示出牌，点击方片一
       {
           yield return 3;
       }

       myhandsPai = GameRun.Self.playerHandsPai.GetMyHandsPaiArr(0);
       foreach (Majiang tp in myhandsPai)
       {

           tp.ChangeColor(new Color32(255, 255, 255, 255));
           tp.EventsEnable = true;  //把手牌变成可点击状态
       }
       UIFrmTeach.Self.Hide();
       yield return new WaitForSeconds(0.5f);
       // Seat 1 claims with OPER_PENG the value the player just clicked, so this relies on the
       // click handler having already run.
       GameRun.Self.G_Oper(1, PaiOper.OPER_PENG, currteachDachu, 0);
       yield return new WaitForSeconds(1);
       GameRun.Self.G_Oper(1, PaiOper.OPER_CHUPAI, 0x05, 0);
       yield return 3;
       yield return new WaitForSeconds(0.5f);
       myhandsPai = GameRun.Self.playerHandsPai.GetMyHandsPaiArr(0);
       GameRun.Self.G_Qipai(0, PaiOper.OPER_FAPAI, 0x1d, leftnum--);
       yield return 1;
       foreach (Majiang tp in myhandsPai)
       {
           if (tp.PaiVal < 20)
           {
               tp.ChangeColor(new Color32(255, 255, 255, 255));
               tp.EventsEnable = true;  //把手牌变成可点击状态
           }
           else
           {
               tp.ChangeColor(new Color32(128, 128, 128, 255));
               tp.EventsEnable = false;
           } 
       }
       yield return 3;
       UIDaojishi.Self.Hide();
       // The index is reset to 1 here and then waited on, so the step only advances when something
       // moves it off 1 again.
       UIFrmTeach.Self.CurrIndex = 1;//指示看癞子
       while (UIFrmTeach.Self.CurrIndex == 1)
       {
           yield return 3;
       }
       myhandsPai = GameRun.Self.playerHandsPai.GetMyHandsPaiArr(0);
       foreach (Majiang tp in myhandsPai)
       {
           tp.ChangeColor(new Color32(255, 255, 255, 255));
           tp.EventsEnable = true;  //把手牌变成可点击状态
       }
       yield return 3;

       yield return new WaitForSeconds(0.5f);
       yield return 3;

       GameRun.Self.G_Qipai(1, PaiOper.OPER_FAPAI, 0x32, leftnum);
       yield return new WaitForSeconds(1);


       GameRun.Self.G_Oper(1, PaiOper.OPER_CHUPAI, 0x07, 0);
       yield return 3;
       yield return new WaitForSeconds(0.5f);
       myhandsPai = GameRun.Self.playerHandsPai.GetMyHandsPaiArr(0);
       GameRun.Self.G_Qipai(0, PaiOper.OPER_FAPAI, 0x1d, leftnum--);
        
       // Offers one OPER_TING option per hand tile below decimal 20 and locks every tile, so only
       // the operation buttons respond.
       List<OPERRet> ret = new List<OPERRet>();
       myhandsPai = GameRun.Self.playerHandsPai.GetMyHandsPaiArr(0);
       foreach (Majiang tp in myhandsPai)
       {

           if (tp.PaiVal < 20)
           {
               ret.Add(new OPERRet(PaiOper.OPER_TING, tp.PaiVal));

           }

           tp.EventsEnable = false;
       }
       UIOperHelper.Self.ShowOper(ret);


        yield return 3;
       UIFrmTeach.Self.ShowTips(5, false);
       yield return 1;
        // Highlights OperBtns[5] as the button for step 5.
        UIFrmTeach.Self.ShowSelect(UIOperHelper.Self.OperBtns[5],new Vector3(0,0.16f,0),1);
       while (UIFrmTeach.Self.CurrIndex == 5)//引导1：点击听牌
           {
           yield return 3;
           }
       
       // From now on the hover handlers show and hide the winning-tile panel.
       currhaveting = true;
       UIDaojishi.Self.Hide();
       yield return 3;
       UIFrmTeach.Self.ShowTips(6, false);//手牌置灰
       // Reuses the hand fetched before the OPER_TING options were built, rather than fetching it
       // again.
       foreach (Majiang tp in myhandsPai)
       {
           if (tp.PaiVal < 20)
           {
               tp.ChangeColor(new Color32(255, 255, 255, 255));
               tp.EventsEnable = true; 
           }

           else
           {
               tp.ChangeColor(new Color32(128, 128, 128, 255));
               tp.EventsEnable = false;
           } 
       }
       Majiang.paiMouseIn += new paiEvents(Majiang_paiMouseIn);
       Majiang.paiMouseOut += new paiEvents(Majiang_paiMouseOut);
       while (UIFrmTeach.Self.CurrIndex == 6)
       {
           yield return 3;
       }
       UIOperHelper.Self.TingpaiHide();
       UIFrmTeach.Self.Hide();
       List<byte> djHands = new List<byte>();
       // Fixed ten-value hand shown for seat 1 through G_Tingpai.
       djHands.AddRange(new byte[] { 0x15, 0x16, 0x16, 0x1b, 0x1c, 0x04, 0x04, 0x04, 0x06, 0x06 });
       GameRun.Self.G_Tingpai(1, djHands, new List<byte>(), 0);
       yield return new WaitForSeconds(0.5f);

        
       UIFrmTeach.Self.ShowTips(7, true);
       UIOperHelper.Self.ShowTingpai(0);
       UIFrmTeach.Self.ShowSelect(UIOperHelper.Self.TingpaiBtns[0],new Vector3(0,0.16f,0),1);
       while (UIFrmTeach.Self.CurrIndex == 7)//点击右上角胡牌按钮
       {
           yield return 3;
       }
       yield return new WaitForSeconds(1);
       GameRun.Self.G_Qipai(1, PaiOper.OPER_FAPAI, 0x19, leftnum);
       yield return new WaitForSeconds(1);
       GameRun.Self.G_Oper(1, PaiOper.OPER_CHUPAI, 0x15, 0);
       yield return 3;
       ret.Clear();
       ret.Add(new OPERRet(PaiOper.OPER_HU, 0x15));
       UIOperHelper.Self.XianShowHu();
       yield return 3;

       UIFrmTeach.Self.ShowTips(8, false);
       UIFrmTeach.Self.ShowSelect(UIOperHelper.Self.OperBtns[4],new Vector3(0,0.16f,0),1);

       // This wait ends only when CurrIndex becomes -1, not merely when it leaves 8; the same
       // holds for the step 9 wait.
       while (UIFrmTeach.Self.CurrIndex != -1)
       {
           yield return 3;
       }
       // The last argument is 1 here and 2 at the second OPER_JIABEI, matching sf.jiabei = 2 in
       // the final score.
       GameRun.Self.G_Oper(0, PaiOper.OPER_JIABEI, 0x15, 1);
       UIOperHelper.Self.Hide();
       yield return new WaitForSeconds(0.5f);

       GameRun.Self.G_Qipai(0, PaiOper.OPER_FAPAI, 0x19, leftnum--);

       yield return 3;

       ret.Clear();
       ret.Add(new OPERRet(PaiOper.OPER_HU, 0x19));
       UIOperHelper.Self.XianShowHu();
       yield return 3;

       UIFrmTeach.Self.ShowTips(9, false);
       UIFrmTeach.Self.ShowSelect(UIOperHelper.Self.OperBtns[4], new Vector3(0, 0.16f, 0), 1);
       UIDaojishi.Self.Hide();
       while (UIFrmTeach.Self.CurrIndex != -1)
       {
           yield return 3;
       }
       GameRun.Self.G_Oper(0, PaiOper.OPER_JIABEI, 0x19, 2);
       UIOperHelper.Self.Hide();
       myhandsPai = GameRun.Self.playerHandsPai.GetMyHandsPaiArr(0);
        myhandsPai[0].EventsEnable = true;
        UIFrmTeach.Self.Hide();
        yield return new WaitForSeconds(2f);
       GameRun.Self.G_Qipai(1, PaiOper.OPER_FAPAI, 0x1d, leftnum);
       yield return new WaitForSeconds(1);
       GameRun.Self.G_Oper(1, PaiOper.OPER_CHUPAI, 0x19, 0);
       yield return 3;

       ret.Clear();
       ret.Add(new OPERRet(PaiOper.OPER_HU, 0x19));
       UIOperHelper.Self.XianShowHu();
       yield return 3;
       UIFrmTeach.Self.ShowTips(10, false);
       UIFrmTeach.Self.ShowSelect(UIOperHelper.Self.OperBtns[3], new Vector3(0, 0.12f, 0), 1);

       // Here the wait ends when CurrIndex becomes 0.
       while (UIFrmTeach.Self.CurrIndex != 0)
       {
           yield return 3;
       }

       GameRun.Self.G_Oper(0, PaiOper.OPER_HU, 0x19, 1);
       UIOperHelper.Self.Hide();
       UIOperHelper.Self.YingchanTing();
       UIFrmTeach.Self.Hide();
       // Builds the scripted scoring result: three named items worth 88, 2 and 1, and a score of
       // 29120, which is the fanshu of 2912 times the 10 in the jishu string.
       GameRun.Self.SetHupaival(GameRun.Self.playerHandsPai.Getplayhandpai());
       yield return new WaitForSeconds(1);
       RETSuanfen sf = new RETSuanfen();
       sfItem item = new sfItem();
       item.name = GameString.cnString.HTY_JLBDEBF;
       item.fan = 88;
       sf.itemArr.Add(item);
       item = new sfItem();
       item.name = GameString.cnString.HTY_2ANKE;
       item.fan = 2;
       sf.itemArr.Add(item);

       item = new sfItem();
       item.name = GameString.cnString.HTY_19KE;
       item.fan = 1;
       sf.itemArr.Add(item);
       int fanshu = 2912;
       long defen = 29120;
       sf.Caifubeilv = GameString.cnString.Sf_djjb + ":1" + GameString.cnString.Sf_bei;
       sf.userNames = Desk.Players[0].Nick;
       sf.jishu=GameString.cnString.Sf_dijin+":10";
       sf.chumen = fanshu;
       sf.defen = "+" + defen.ToString();
       sf.jiabei = 2;
       // Mathf.Abs has no long overload, so defen passes through float here; 29120 is exact as a
       // float and comes back unchanged.
       sf.defenlong[0] = (long)Mathf.Abs(defen);
       sf.WinnerIndex = 0;
       List<byte> harr = new List<byte>();
       harr.AddRange(new byte[] { 0x15,0x15,0x15, 0x16, 0x17, 0x18, 0x19, 0x1a, 0x1b, 0x1c, 0x1d,0x1d,0x1d,0x19 });
       GameRun.Self.G_Suanfen(sf, harr, 0x19);
       // Leaves 17 seconds for the score screen before the exit tip appears.
       yield return new WaitForSeconds(17);
       UIFrmTeach.Self.ShowTips(11, true);
       while (UIFrmTeach.Self.CurrIndex == 11)//退出
       {
            yield return 3;
       }

       // Removing a new delegate built from the same target and method detaches the handler added
       // earlier.
       Majiang.paiClick -= new paiEvents(Majiang_paiClick);
       Majiang.paiMouseIn -= new paiEvents(Majiang_paiMouseIn);
       Majiang.paiMouseOut -= new paiEvents(Majiang_paiMouseOut);
       GameRun.Self.TeachState = false;

       UIHall.static_hallUICamera.enabled = true;
       UIHall.static_hallUICamera.gameObject.GetComponent<MonoBehaviour>().enabled = true;
     
    }

    /// <summary>
    /// Hides the winning-tile panel when the pointer leaves a tile, but only once currhaveting is
    /// set.
    /// </summary>
    void Majiang_paiMouseOut(Majiang mj)
    {
        if (currhaveting)
        {

            UIOperHelper.Self.TingpaiHide();
        }
    }

    void Majiang_paiMouseIn(Majiang mj)
    {
        if (currhaveting)
        {
            List<byte> hupai = new List<byte>();
            // Lists the nine values 0x15 through 0x1D; the byte loop stops at 0x1E, far below the
            // byte limit, so it cannot wrap.
            for (byte i = 0x15; i < 0x1E;i++ )
            {
                hupai.Add(i);
            }
            UIOperHelper.Self.ShowuiHupai(0, hupai);
        }
    }
    /// <summary>
    /// Value of the tile clicked in step 4, read back for seat 1's OPER_PENG.
    /// </summary>
    byte currteachDachu;
    /// <summary>
    /// Set to true once the player has chosen listening; gates both hover handlers.
    /// </summary>
    bool currhaveting;

    /// <summary>
    /// Records the clicked value and sets CurrIndex to -1, which ends whichever tutorial wait is
    /// polling for that.
    /// </summary>
    void Majiang_paiClick(Majiang mj)
    {
        currteachDachu = mj.PaiVal;
        UIFrmTeach.Self.CurrIndex = -1;

    }
}
