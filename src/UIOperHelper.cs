/*
 * Drives the in-game action bar where the local player answers a discard or draw with chow, pung,
 * kong, win, ready hand or pass, and the rows that list the tiles each player is waiting on. Unity
 * button callbacks and the static Majiang tile events call into it, and every choice reads the
 * option list from MJHelper.CurrOper and reports the pick through GameMsg.SendMsg_4_21. CheckOper
 * starts the flow, ShowOper lays out buttons, and the click handlers send a choice, then hide the
 * bar or show it again for what is left. flgSendGuo, set at the start of each round of options,
 * decides whether declining must still send an explicit pass. ShowuiHupai and its callers fill the
 * waiting-tile rows with each tile and a count taken from GameRun.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIOperHelper : MonoBehaviour {

    /// <summary>
    /// Button slots follow the showBtn numbering in ShowOper; slot 7 is the strip of tile
    /// combinations, which Hide also switches off.
    /// </summary>
    public Transform[] OperBtns;

    /// <summary>
    /// Only slots 2 and 3 are used as the waiting-tile rows of player 0 and player 1; YingchanTing
    /// hides every slot.
    /// </summary>
    public Transform[] TingpaiBtns;

    /// <summary>
    /// Floating label that rises and fades in playZhahuAni; it stays inactive at other times.
    /// </summary>
    public UILabel zhaHuAni;

	/// <summary>
	/// Entry 0 holds the tiles of player 0's waiting row and entry 1 those of player 1, so the
	/// player byte of ShowuiHupai indexes it directly.
	/// </summary>
	List<Majiang[]> uiHupaiPaiArr = new List<Majiang[]>();

    /// <summary>
    /// Count labels in the same order as uiHupaiPaiArr, one under each waiting tile.
    /// </summary>
    List<UILabel[]> hupaizshu = new List<UILabel[]>();

	/// <summary>
	/// Tiles of the combination strip; each tile's Owner is set to an index into MJHelper.CurrOper
	/// so a click can find its option.
	/// </summary>
	Majiang[] operPaiArr = null;

    /// <summary>
    /// Three pairs of outer and inner frames: 0–1 for the combination strip, 2–3 for player 0's
    /// row, 4–5 for player 1's row.
    /// </summary>
    UISprite[] operKuangArr = new UISprite[6];

    /// <summary>
    /// Spacing between action buttons: each one further from the pass button sits 80 units to the
    /// left.
    /// </summary>
    readonly Vector3 Offset = new Vector3(-80.0f, 0, 0);
	
    /// <summary>
    /// Copied from the flgdachu argument of CheckOper; when true, declining or running out of
    /// options sends OPER_GUO to the server.
    /// </summary>
    bool flgSendGuo = false;

    /// <summary>
    /// Filled only by the first instance whose Start runs; a later instance leaves it unchanged.
    /// </summary>
    private static UIOperHelper self = null;
    public static UIOperHelper Self
    {
        get
        {
            return UIOperHelper.self;
        }
    }

    void Start()
    {
        if (UIOperHelper.self == null)
        {
            UIOperHelper.self = this;
        }

        // The combination strip (OperBtns[7]) and the two waiting-tile rows (TingpaiBtns 2 and 3)
        // must be cached before Hide runs. The frame order here fixes the offsets used by
        // ShowuiHupai.
        operPaiArr = OperBtns[7].GetComponentsInChildren<Majiang>();
        hupaizshu.Add(TingpaiBtns[2].GetComponentsInChildren<UILabel>());
        uiHupaiPaiArr.Add(TingpaiBtns[2].GetComponentsInChildren<Majiang>());
        hupaizshu.Add(TingpaiBtns[3].GetComponentsInChildren<UILabel>());
        uiHupaiPaiArr.Add(TingpaiBtns[3].GetComponentsInChildren<Majiang>());
        operKuangArr[0] = OperBtns[7].FindChild("back1").GetComponent<UISprite>();
        operKuangArr[1] = OperBtns[7].FindChild("back2").GetComponent<UISprite>();
        operKuangArr[2] = TingpaiBtns[2].FindChild("back1").GetComponent<UISprite>();
        operKuangArr[3] = TingpaiBtns[2].FindChild("back2").GetComponent<UISprite>();
        operKuangArr[4] = TingpaiBtns[3].FindChild("back1").GetComponent<UISprite>();
        operKuangArr[5] = TingpaiBtns[3].FindChild("back2").GetComponent<UISprite>();
        // The win label starts hidden and is only turned on by sm_hu_click.
        zhaHuAni.gameObject.SetActiveRecursively(false);

        // Static events, so a click or hover on any Majiang raises them; the handlers assume the
        // tile's Owner is a valid index into the current option list.
        Majiang.uipaiClick += this.Majiang_paiClick;
        Majiang.uipaiMouseIn += this.Majiang_uipaiMouseIn;
        Majiang.uipaiMouseOut += this.Majiang_uipaiMouseOut;

        // Both waiting rows and the whole action bar start hidden, so nothing is visible until
        // CheckOper or a hover shows it.
        YingchanTing();
        Hide();
    }

    /// <summary>
    /// Raised when the player picks one tile combination in the strip: sends that option, clears
    /// its highlight in the hand and hides the bar.
    /// </summary>
    void Majiang_paiClick(Majiang mj)
    {
        GameMsg.Self.SendMsg_4_21(MJHelper.CurrOper[mj.Owner].Oper, MJHelper.CurrOper[mj.Owner].Pai);
        GameRun.Self.playerHandsPai.FindOperPaiChangecol(MJHelper.CurrOper[mj.Owner].Pai, MJHelper.CurrOper[mj.Owner].Oper, false);
        Hide();
    }

    /// <summary>
    /// Hovering over a strip tile highlights the matching tiles in the hand; Majiang_uipaiMouseOut
    /// undoes it with the same arguments and false.
    /// </summary>
    void Majiang_uipaiMouseIn(Majiang mj)
    {
        GameRun.Self.playerHandsPai.FindOperPaiChangecol(MJHelper.CurrOper[mj.Owner].Pai, MJHelper.CurrOper[mj.Owner].Oper, true);
    }

    void Majiang_uipaiMouseOut(Majiang mj)
    {
        GameRun.Self.playerHandsPai.FindOperPaiChangecol(MJHelper.CurrOper[mj.Owner].Pai, MJHelper.CurrOper[mj.Owner].Oper, false);
    }

    //昆明显示吃碰胡的接口
    public void CheckOper(bool flgdachu)
    {
		StartCoroutine( checkOper(flgdachu) );
    }
	
	/// <summary>
	/// Called when the countdown runs out, which counts as pressing pass.
	/// </summary>
	public void DaojishiOver()
	{
		this.sm_guo_click();
	}
    /// <summary>
    /// Called by the countdown when a win is chosen by time-out, the same as pressing the win
    /// button.
    /// </summary>
    public void DaojishiHu()
    {
        sm_hu_click();
    }
	
	
    /// <summary>
    /// Waits while MJHelper.IsAskingHu is set, yielding once per frame, then one more frame, so the
    /// option list is read only after the win query has ended.
    /// </summary>
    IEnumerator checkOper(bool flgdachu)
    {
		while (MJHelper.IsAskingHu) {
			yield return 3;
		}
		yield return 3;
		// Stored before the options are shown so every later click handler in this round uses the
		// same choice about sending pass.
		flgSendGuo = flgdachu;
		List<OPERRet> ret = MJHelper.CurrOper;

		//检测是否有碰吃杠胡
		if (ret.Count > 0) {
			ShowOper(ret);
			// The 8-second countdown of type 1 starts only when the player cannot discard;
			// sm_guo_click hides this type.
			if (!GameRun.Self.playerHandsPai.CanChupai) {
				UIDaojishi.Self.ShowOper(1, 8f);
			}
		} else {
			// With no options at all, an explicit pass is sent only when flgSendGuo asks for it;
			// otherwise nothing is sent and nothing is shown.
			if (flgSendGuo) {
				GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, 0);
			}
		}
    }

    /// <summary>
    /// Builds the action-button row. Slots in showBtn are 0 chow, 1 pung, 2 kong, 3 win, 4 the
    /// OPER_JIABEI button, 5 ready hand, 6 pass. Any option at all turns on pass (slot 6).
    /// </summary>
    public void ShowOper(List<OPERRet> ret) 
	{
        // All slots start false; several options of the same kind, such as three chow positions,
        // share a single slot.
        bool[] showBtn = new bool[7];
		if (ret.Count > 0)
        {
            SoundHelper.Self.PlaySound("btnChi", SoundType.uiSound);

		    // Pass is turned on whenever at least one option exists, even one that maps to no
		    // button, such as OPER_BUHUA.
		    showBtn[6] = true;
            foreach (OPERRet op in ret)
            {
                switch (op.Oper)
                {
                    case PaiOper.OPER_CHI_L:
                    case PaiOper.OPER_CHI_M:
                    case PaiOper.OPER_CHI_R:
                        showBtn[0] = true;
                        break;
                    case PaiOper.OPER_PENG:
                        showBtn[1] = true;
                        break;
                    case PaiOper.OPER_MGANG:
                    case PaiOper.OPER_BGANG:
                    case PaiOper.OPER_AGANG:
                    case PaiOper.OPER_PIZI:
                    case PaiOper.OPER_LAIZIG:
                        showBtn[2] = true;
                        break;
                    case PaiOper.OPER_BUHUA:
                        break;
                    case PaiOper.OPER_TING:
                        showBtn[5] = true;
                        break;
                    case PaiOper.OPER_JIABEI:
                        break;
                    case PaiOper.OPER_HU:
                        SoundHelper.Self.PlaySound("btnHu", SoundType.uiSound);
                        showBtn[3] = true;
                        showBtn[4] = true;
                        break;
                    default:
                        break;
                }
            }
            // When a win is offered, the row here is skipped and HuOpt shows the win choice. The
            // extra choice is offered only for CanJiabei or teaching mode.
            if (showBtn[3])
            {
                if (GameRun.Self.CanJiabei || GameRun.Self.TeachState)
                {
                    HuOpt.Self.ShowHuOpt(true);
                }
                else
                {
                    HuOpt.Self.ShowHuOpt(false);
                }
            }
            else
            {
		        // Walks from pass (slot 6) down to slot 0, so j counts only the shown buttons:
		        // with chow and pung offered, pass sits at 0, pung at -80 and chow at -160 on x.
		        for (int i = 6, j = 0; i > -1; --i) 
		        {
			        if (showBtn[i]) 
			        {
				        OperBtns[i].localPosition = Offset * j++;
				        OperBtns[i].gameObject.SetActiveRecursively(true);
			        } 
		        }
            }
        }
    }

    /// <summary>
    /// Lays out pass at 0 and win at -80, and adds the OPER_JIABEI button at -160 under the same
    /// condition ShowOper uses to offer the extra choice.
    /// </summary>
    public void XianShowHu()
    {
        OperBtns[6].localPosition = Offset * 0;
        OperBtns[6].gameObject.SetActiveRecursively(true);
        OperBtns[3].localPosition = Offset * 1;
        OperBtns[3].gameObject.SetActiveRecursively(true);
        if (GameRun.Self.CanJiabei || GameRun.Self.TeachState)
        {
            OperBtns[4].localPosition = Offset * 2;
            OperBtns[4].gameObject.SetActiveRecursively(true);
        }
    }

    public void Hide()
    {
        // The loop body is empty; the third clause turns off each button in turn, the combination
        // strip in slot 7 included.
        for (int i = 0; i < OperBtns.Length; OperBtns[i++].gameObject.SetActiveRecursively(false)) ;
    }

    public void TingpaiHide()
    {
        TingpaiBtns[2].gameObject.SetActiveRecursively(false);
        TingpaiBtns[3].gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Zero chow options does nothing, one sends it at once, and two or more open the strip so the
    /// player picks a combination.
    /// </summary>
    void sm_chi_click()
    {
        List<OPERRet> currOper = MJHelper.CurrOper;

		if (currOper.Count > 0) {
			List<int> idxs = new List<int>();
			for (int i=0; i<currOper.Count; i++) {
				if (currOper[i].Oper == PaiOper.OPER_CHI_L
					|| currOper[i].Oper == PaiOper.OPER_CHI_M
					|| currOper[i].Oper == PaiOper.OPER_CHI_R)
				{
					idxs.Add(i);
				}
			}
			if (idxs.Count > 1) {
				ShowOperSelect(idxs, true);
			} else if (idxs.Count == 1) {
                //show选择，隐藏其他，还原副露
                GameRun.Self.playerHandsPai.FindPaiHuanyuan();
                GameMsg.Self.SendMsg_4_21(currOper[idxs[0]].Oper, currOper[idxs[0]].Pai);
				Hide();
			}
		}

    }
    /// <summary>
    /// Sends only the first pung found, but hides the bar even when none is found.
    /// </summary>
    void sm_peng_click()
    {
		List<OPERRet> currOper = MJHelper.CurrOper;
        if (currOper.Count > 0)
        {
            for (int i = 0; i < currOper.Count; ++i)
            {
                if (currOper[i].Oper == PaiOper.OPER_PENG)
                {
                    //show选择，隐藏其他，还原副露
                    GameRun.Self.playerHandsPai.FindPaiHuanyuan();
                    GameMsg.Self.SendMsg_4_21(currOper[i].Oper, currOper[i].Pai);
                    break;
                }
            }
        }
		Hide();
    }
    /// <summary>
    /// Works like sm_chi_click for the five kong kinds; after a single kong it also leaves a
    /// pending ready-hand choice and resets the hand through tingpai(0, false).
    /// </summary>
    void sm_gang_click()
    {
        List<OPERRet> currOper = MJHelper.CurrOper;
		if (currOper.Count > 0) {
			List<int> idxs = new List<int>();
			for (int i=0; i<currOper.Count; i++) {
				if (currOper[i].Oper == PaiOper.OPER_LAIZIG 
					|| currOper[i].Oper == PaiOper.OPER_BGANG
					|| currOper[i].Oper == PaiOper.OPER_AGANG
					|| currOper[i].Oper == PaiOper.OPER_PIZI
                    || currOper[i].Oper == PaiOper.OPER_MGANG)
				{
					idxs.Add(i);
				}
			}
			if (idxs.Count > 1) {
				ShowOperSelect(idxs, false);
			} else if (idxs.Count == 1) {
                //show选择，隐藏其他，还原副露
                GameRun.Self.playerHandsPai.FindPaiHuanyuan();
                GameMsg.Self.SendMsg_4_21(currOper[idxs[0]].Oper, currOper[idxs[0]].Pai);
				Hide();

                if (GameRun.Self.TingpaiClick)
                {
                    GameRun.Self.TingpaiClick = false;
                    GameRun.Self.playerHandsPai.tingpai(0, false);
                }
            }
		}
    }
    void sm_hu_click()
    {
        // In teaching mode nothing is sent; only the lesson step index is set.
        if (GameRun.Self.TeachState)
        {
            UIFrmTeach.Self.CurrIndex = 0;
            return;
        }

        List<OPERRet> currOper = MJHelper.CurrOper;

    	bool flgPlayZhahuAni = false;

        if (currOper.Count > 0)
        {
            for (int i = 0; i < currOper.Count; ++i)
            {
                if (currOper[i].Oper == PaiOper.OPER_HU)
                {
                    // With MJHelper.flgIsZahu set, no win message is sent; the label animation
                    // plays and the rest of the list is handled below.
                    if(!MJHelper.flgIsZahu){
                        GameMsg.Self.SendMsg_4_21(currOper[i].Oper, currOper[i].Pai);
                    }else{
						zhaHuAni.gameObject.SetActiveRecursively(true);
						StartCoroutine(playZhahuAni());
						flgPlayZhahuAni = true;
                    }
                    break;
                }
            }
        }
        Hide();
        HuOpt.Self.Init();//防止PC端发送确认时计时器还存在
		
		// Removes the last entry of the list from MJHelper.CurrOper and shows the bar again for
		// the rest, or sends pass when none are left and flgSendGuo is set.
		if (flgPlayZhahuAni) {
			//当是炸胡模式，就先只发胡，不发其他
			int endidx = currOper.Count-1;
			currOper.RemoveAt(endidx);
			if(currOper.Count>0){
				ShowOper(currOper);
			}else{
				if(flgSendGuo){
					GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, 0);
				}
			}
			
		}		
    }
    /// <summary>
    /// Sends OPER_JIABEI with the tile of the first win option, then removes the last entry of the
    /// option list and shows the rest as sm_hu_click does.
    /// </summary>
    void sm_bei_click()
    {
        if (GameRun.Self.TeachState)
        {
            UIFrmTeach.Self.CurrIndex = -1;
            return;
        }

        List<OPERRet> currOper = MJHelper.CurrOper;
        if (currOper.Count > 0)
        {
            for (int i = 0; i < currOper.Count; ++i)
            {
                if (currOper[i].Oper == PaiOper.OPER_HU)
                {
                    GameMsg.Self.SendMsg_4_21(PaiOper.OPER_JIABEI, currOper[i].Pai);
                    break;
                }
            }
        }
        Hide();
        HuOpt.Self.Init();//防止PC端发送确认时计时器还存在
		
		int idx = currOper.Count-1;
		currOper.RemoveAt(idx);
		if(currOper.Count>0){
			ShowOper(currOper);
		}else{
			if(flgSendGuo){
				GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, 0);
			}
		}
    }
    /// <summary>
    /// In teaching mode this hides the lesson panel and the ready button and sends nothing.
    /// </summary>
    void sm_ting_click()
    {
        if (GameRun.Self.TeachState)
        {
            UIFrmTeach.Self.CurrIndex = -1;

            UIFrmTeach.Self.Hide();
            OperBtns[5].gameObject.SetActive(false);
            return;
        }

        List<OPERRet> currOper = MJHelper.CurrOper;

        if (currOper.Count > 0)
        {
            for (int i = 0; i < currOper.Count; ++i)
            {
                if (currOper[i].Oper == PaiOper.OPER_TING)
                {
                    // TingpaiClick marks that a ready-hand choice is in progress; sm_guo_click and
                    // sm_gang_click check it to undo that choice.
                    GameRun.Self.TingpaiClick = true;
                    GameRun.Self.playerHandsPai.Tingpaiclick(GameRun.Self.tingpai);
                    break;
                }
            }
        }

        Hide();
        // Only pass is left on screen, at the rightmost spot, so the player can cancel the
        // ready-hand choice.
        OperBtns[6].localPosition = Offset * 0;
        OperBtns[6].gameObject.SetActiveRecursively(true);
    }
    /// <summary>
    /// Does nothing in teaching mode. Otherwise it ends the type-1 countdown, sends pass when
    /// flgSendGuo is set, and then either cancels a pending ready-hand choice or closes the bar.
    /// </summary>
    void sm_guo_click()
    {

        if (GameRun.Self.TeachState)
        {
            return;
        }

        if (UIDaojishi.Self.currOperType == 1)
        {
            UIDaojishi.Self.Hide();
        }

        if (flgSendGuo)
        {
            GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, 0);
        }

        if (GameRun.Self.TingpaiClick)
        {
            GameRun.Self.TingpaiClick = false;
            TingpaiHide();
            GameRun.Self.playerHandsPai.CloseChahu();
            GameRun.Self.playerHandsPai.tingpai(0, false);

            // Cancelling a ready-hand choice drops the last entry of the option list and shows the
            // bar again if any options are left.
            List<OPERRet> currOper = MJHelper.CurrOper;
            int endidx = currOper.Count - 1;
            currOper.RemoveAt(endidx);
            if (currOper.Count > 0)
            {
                ShowOper(currOper);
            }
            else
            {
                Hide();
                HuOpt.Self.Init();
            }
        }
        else
        {
            Hide();
            HuOpt.Self.Init();
        }
    }

    /// <summary>
    /// Highlights hand tiles only when exactly one chow is possible; with several, the strip tiles
    /// give the highlight instead.
    /// </summary>
    void sm_chi_MouseIn()
    {
        List<OPERRet> currOper = MJHelper.CurrOper;

		if (currOper.Count > 0) {
			List<int> idxs = new List<int>();
			for (int i=0; i<currOper.Count; i++) {
				if (currOper[i].Oper == PaiOper.OPER_CHI_L
					|| currOper[i].Oper == PaiOper.OPER_CHI_M
					|| currOper[i].Oper == PaiOper.OPER_CHI_R)
				{
					idxs.Add(i);
				}
			}
			if (idxs.Count == 1) {
                GameRun.Self.playerHandsPai.FindOperPaiChangecol(currOper[idxs[0]].Pai, currOper[idxs[0]].Oper, true);
			}
		}

    }
    /// <summary>
    /// Unlike the chow and kong handlers, this highlights every pung option found, not just a
    /// single one.
    /// </summary>
    void sm_peng_MouseIn()
    {
        List<OPERRet> currOper = MJHelper.CurrOper;
        if (currOper.Count > 0)
        {
            for (int i = 0; i < currOper.Count; ++i)
            {
                if (currOper[i].Oper == PaiOper.OPER_PENG)
                {
                    GameRun.Self.playerHandsPai.FindOperPaiChangecol(currOper[i].Pai, currOper[i].Oper, true);
                }
            }
        }
    }
    void sm_gang_MouseIn()
    {
        List<OPERRet> currOper = MJHelper.CurrOper;
		if (currOper.Count > 0) {
			List<int> idxs = new List<int>();
			for (int i=0; i<currOper.Count; i++) {
				if (currOper[i].Oper == PaiOper.OPER_LAIZIG 
					|| currOper[i].Oper == PaiOper.OPER_BGANG
					|| currOper[i].Oper == PaiOper.OPER_AGANG
					|| currOper[i].Oper == PaiOper.OPER_PIZI
                    || currOper[i].Oper == PaiOper.OPER_MGANG)
				{
					idxs.Add(i);
				}
			}
			if (idxs.Count == 1) {
                GameRun.Self.playerHandsPai.FindOperPaiChangecol(currOper[idxs[0]].Pai, currOper[idxs[0]].Oper, true);
			}
		}
    }

    /// <summary>
    /// Reads GameRun.Self.Tingpai, while sm_ting_click passes GameRun.Self.tingpai.
    /// </summary>
    void sm_ting_MouseIn()
    {
        GameRun.Self.playerHandsPai.tingbtn_mousein(GameRun.Self.Tingpai);
    }

    /// <summary>
    /// Shared mouse-out for the action buttons: restores the normal colour of every hand tile.
    /// </summary>
    void sm_Btn_MouseOut()
    {
        GameRun.Self.playerHandsPai.FindPaiHuanyuan();

    }

    //显示吃牌组合
    void ShowOperSelect(List<int> idxs, bool isChi)
    {
        // Lays the strip out right to left from x = -40, 45 units per tile, with 5 more between
        // chow groups, then sizes both frames from the final x.
        float tileWidth = 45f;
        float gap = 5f;
        // Hides the chow, pung and kong buttons before the strip appears, and HideOperSelect hides
        // the ready button.
        for (int i = 0; i < 3; OperBtns[i++].gameObject.SetActiveRecursively(false)) ;
        HideOperSelect();

        List<OPERRet> currOper = MJHelper.CurrOper;
        float beginPos;
        if (isChi)
        {
            // Chow groups take three tiles each. With two options, tiles 5, 4, 3 go to -40, -85,
            // -130 and tiles 2, 1, 0 to -180, -225, -270, so option 0 ends up leftmost.
            int opInx = idxs.Count*3-1;
            beginPos = -40.0f;
            for (int i = 0; i < idxs.Count; ++i)
            {
                for (int j = 0; j < 3; ++j)
                {
                    operPaiArr[opInx].transform.localPosition = new Vector3(beginPos, 0, 0);
                    operPaiArr[opInx--].Visible = true;
                    beginPos -= tileWidth;
                }//end for
                beginPos -= gap;
            }//end for 
            // Group i shows the run n, n+1, n+2 starting at its option's tile, and all three tiles
            // carry the option index as Owner for Majiang_paiClick.
            for (int i = 0; i < idxs.Count; ++i)
            {
                byte n = currOper[idxs[i]].Pai;
                operPaiArr[i * 3].PaiVal = n;
                operPaiArr[i * 3].Owner = (byte)idxs[i];
                operPaiArr[i * 3 + 1].PaiVal = (byte)(n + 1);
                operPaiArr[i * 3 + 1].Owner = (byte)idxs[i];
                operPaiArr[i * 3 + 2].PaiVal = (byte)(n + 2);
                operPaiArr[i * 3 + 2].Owner = (byte)idxs[i];
            }//end for
        }
        else
        {
            // Kong options take one tile each, 50 apart; with two options tile 1 sits at -40, tile
            // 0 at -90, and beginPos ends at -140.
            int opInx = idxs.Count - 1;
            beginPos = -40.0f;
            for (int i = 0; i < idxs.Count; ++i)
            {
                operPaiArr[opInx].transform.localPosition = new Vector3(beginPos, 0, 0);
                operPaiArr[opInx--].Visible = true;
                beginPos -= (tileWidth + gap);
            }//end for 
            for (int i = 0; i < idxs.Count; ++i)
            {
                operPaiArr[i].PaiVal = currOper[idxs[i]].Pai;
                operPaiArr[i].Owner = (byte)idxs[i];
            }//end for
        }
        OperBtns[7].gameObject.active = true;
        
        // Frame widths follow the strip: for two chow options beginPos is -320, so the outer frame
        // is 310 wide and the inner one 290.
        operKuangArr[0].transform.localScale = new Vector3(-beginPos - 10.0f, 90f, 1.0f);
        operKuangArr[0].transform.gameObject.active = true;
        operKuangArr[1].transform.localScale = new Vector3(-beginPos - 30.0f, 70f, 1.0f);
        operKuangArr[1].transform.gameObject.active = true;
        // Opening the strip adds 5 seconds to the running countdown.
        UIDaojishi.Self.ShowOperAddTime(5f);
    }
    //隐藏吃牌组合
    void HideOperSelect()
    {
        OperBtns[5].gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Over 1.5 seconds the label moves from y 40 to y 250 while both gradient colours fade from
    /// opaque to clear, then it is switched off.
    /// </summary>
    IEnumerator playZhahuAni()
    {
        float passTime = 0.0f;
        float beginTime = Time.time;
        float exptime = 1.5f;
        Vector3 begpos = new Vector3(-60f, 40, 0);
        Vector3 endpos = new Vector3(-60f, 250f, 0);
        Color bcol = new Color32(255, 177, 0, 255);
        Color ecol = new Color32(255, 177, 0, 0);
        Color bcol2 = new Color32(255, 27, 0, 255);
        Color ecol2 = new Color32(255, 27, 0, 0);
        while (passTime < exptime)
        {
            passTime = Time.time - beginTime;
			// On the last frame progress can pass 1; Vector3.Lerp and Color.Lerp clamp it, so the
			// label stops exactly at the end values.
			float progress = passTime/exptime;
            zhaHuAni.transform.localPosition = Vector3.Lerp(begpos, endpos, progress);
            zhaHuAni.bColor = Color.Lerp(bcol, ecol, progress);
            zhaHuAni.eColor = Color.Lerp(bcol2, ecol2, progress);
            yield return 3;
        }
        zhaHuAni.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Player 0 uses TingpaiBtns[2] and frames 2–3; player 1 uses TingpaiBtns[3] and frames 4–5.
    /// Any other value is out of range for these arrays.
    /// </summary>
    public void ShowuiHupai(byte player, List<byte> hupai)
    {
        float tileWidth = 45f;
        float gap = 5f;
        float beginPos = 0;
        int opInx = hupai.Count - 1;

        // An empty list returns before anything is shown, so the row keeps its earlier state.
        if (hupai.Count == 0)
        {
            return;
        }

        // Player 0's row sits below (negative y), player 1's above.
        if (player == 0)
        {
            TingpaiBtns[player + 2].localPosition = new Vector3(0f, -0.4f, 0);
        }
        else
        {
            TingpaiBtns[player + 2].localPosition = new Vector3(0f, 0.4f, 0);
        }


        float[] posX = new float[hupai.Count];
        // Centres the row on x = 0: with three tiles avr is 50, giving positions -50, 0 and 50.
        float avr = (opInx * (tileWidth + gap)) / 2;
        for (int i = 0; i < hupai.Count; i++)
        {
            posX[i] = i * (tileWidth + gap) - avr;
        }

        beginPos = -40.0f;
        for (int i = 0; i < hupai.Count; ++i)
        {
            // Slots are filled from the highest index down, so hupai[0] takes the last slot but
            // the leftmost position; each count label sits 30 below its tile.
            uiHupaiPaiArr[player][opInx].transform.localPosition = new Vector3(posX[i], 0, 0);
            hupaizshu[player][opInx].transform.localPosition = new Vector3(posX[i], -30, -20);
            hupaizshu[player][opInx].text = GameRun.Self.hupaisy(player, hupai[i]).ToString(); 
            hupaizshu[player][opInx].transform.gameObject.active = true;
            uiHupaiPaiArr[player][opInx].PaiVal = hupai[i];
            uiHupaiPaiArr[player][opInx--].Visible = true;
            beginPos -= (tileWidth + gap);
        }

        TingpaiBtns[player + 2].gameObject.active = true;

        int offset = player * 2 + 2;
        // beginPos drops 50 per tile from -40, so three tiles give -190 and frame widths of 180
        // and 160.
        operKuangArr[offset].transform.localScale = new Vector3(-beginPos - 10.0f, 90f, 1.0f);
        operKuangArr[offset].transform.gameObject.active = true;
        operKuangArr[offset + 1].transform.localScale = new Vector3(-beginPos - 30.0f, 70f, 1.0f);
        operKuangArr[offset + 1].transform.gameObject.active = true;
    }

    /// <summary>
    /// Here player is a raw TingpaiBtns index, not the 0 or 1 used by ShowuiHupai.
    /// </summary>
    public void ShowTingpai(byte player)
    {
        TingpaiBtns[player].gameObject.SetActiveRecursively(true);
    }

    /// <summary>
    /// Hides every TingpaiBtns entry, not only the two waiting rows.
    /// </summary>
    public void YingchanTing()
    {
		foreach (Transform btn in TingpaiBtns) {
			btn.gameObject.SetActiveRecursively(false);
		}
    }
	
	/// <summary>
	/// Acts as a toggle: when player 0's row is hidden it shows that row, and player 1's too if
	/// flgTingpaiqian1 is set; otherwise it hides both.
	/// </summary>
	void tingmousein(){
        if (!GameRun.Self.TeachState)
        {
            if (TingpaiBtns[2].active == false)
            {
                ShowuiHupai(0, GameRun.Self.Hupai[0]);
                if (GameRun.Self.flgTingpaiqian1)
                {
                    ShowuiHupai(1, GameRun.Self.Hupai[1]);
                }
            }
            else
            {
                tingmouseout();
            }
        }
        else
        {
            List<byte> guiparr = new List<byte>();
            // In teaching mode the row shows a fixed list of the nine byte values 21 to 29, not
            // GameRun's data.
            for (byte i = 21; i < 30; i++)
            {
                guiparr.Add(i);
            }

            if (TingpaiBtns[2].active == false)
            {
                Self.ShowuiHupai(0, guiparr);
            }
            else
            {
                TingpaiHide();
            }
        }
    }
    void tingmouseout()
    {
        TingpaiHide();
    }

    /// <summary>
    /// Refreshes the counts on each visible waiting-tile row: row 2 is player 0's, row 3 player 1's.
    /// </summary>
    public void sishijiance()
    {
        // Each row is refreshed only while it is active, so a hidden row stays hidden.
        if (TingpaiBtns[2].gameObject.active)
        {
            ShowuiHupai(0, GameRun.Self.Hupai[0]);
        }
        if (TingpaiBtns[3].gameObject.active)
        {
            ShowuiHupai(1, GameRun.Self.Hupai[1]);
        }
    }
}
