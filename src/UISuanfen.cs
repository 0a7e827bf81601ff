/*
 * Drives the end-of-round settlement panel for a mahjong table: it lays out the round's tiles,
 * reveals scoring rows one by one, rolls the score number in digit by digit, and then sends the
 * post-round messages. Start caches every tile slot, label and row, closes the window, and
 * subscribes to the static score event. ShowSuanfen starts the playSuanfenAni coroutine, which
 * fills and animates the panel, waits, closes it, and then hands control back to the game logic.
 * The flags flgHaveZhanji and currFrmState are shared with the event handler and the close button,
 * and together they decide when the window may be toggled open or closed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tile slots are matched by position: slot i of each tile group shows entry i of the matching
/// array in the round result, so the child order in the scene hierarchy sets the layout.
/// </summary>
public class UISuanfen : PaiArr
{
    private UIPanel frmPanel;            //panel窗口
    private UILabel Caifu;              //彩福
    private UILabel userName;           //玩家昵称 
    private UILabel jibenfen;           //基本分
    private UILabel defen;              //得分
    private UISlicedSprite fendinglve;  //封顶率

    public Transform btnClose;          //结算关闭按钮

    /// <summary>
    /// Read only after a settlement, and only when not in teaching mode and while inside a desk; it
    /// then triggers the 4_100 message.
    /// </summary>
    public bool needSend4_100 = false;  //是否需要发送4_100

    /// <summary>
    /// Stays false while the reveal animation runs, so score events cannot toggle the window
    /// mid-animation; it becomes true once the results are fully shown.
    /// </summary>
    private bool flgHaveZhanji = false;         //是否显示战绩
    private UITweener frmAniItween = null;      //窗口动画

    /// <summary>
    /// This is the direction passed to the next tween Play call. The reveal sets it to false right
    /// after opening, so false means the next toggle closes the window and flips the flag to true.
    /// </summary>
    private bool currFrmState = false;          //当前窗体状态

    private List<Majiang> handarr = new List<Majiang>();    //顺序牌
    private List<Majiang> cpgarr = new List<Majiang>();     //cpg牌
    private List<Majiang> buhuarr = new List<Majiang>();    //补花牌
    /// <summary>
    /// Filled in Start with 21 rows, uiFen0 to uiFen20; anilb0 and anilb1 hold each row's Label0
    /// and Label1 at the same index.
    /// </summary>
    private List<Transform> aniItems = new List<Transform>();   //动画项

    private List<UILabel> anilb0 = new List<UILabel>();         //标签项0
    private List<UILabel> anilb1 = new List<UILabel>();         //标签项1
    /// <summary>
    /// Three labels, of which only one receives text each round; the item count picks which one.
    /// </summary>
    private List<UILabel> jibenfanshu = new List<UILabel>();    //基本分数
    //------------------------------//
    //文字的颜色
    UnityEngine.Color32 bhuColor = new UnityEngine.Color32(255, 239, 143, 255); //好牌开始颜色
    UnityEngine.Color32 ehuColor = new UnityEngine.Color32(10, 255, 152, 255);  //好牌结束颜色

    UnityEngine.Color32 bwinnick = new UnityEngine.Color32(183, 254, 255, 255);     //得分大的开始颜色
    UnityEngine.Color32 ewinnick = new UnityEngine.Color32(183, 255, 255, 255);     //得分大的结束颜色

    UnityEngine.Color32 bwinjiben = new UnityEngine.Color32(249, 255, 29, 255);     //得分大的基本分的开始颜色
    UnityEngine.Color32 ewinjiben = new UnityEngine.Color32(255, 91, 0, 255);       //得分大的基本分的结束颜色

    UnityEngine.Color32 bwinkaikou = new UnityEngine.Color32(255, 244, 55, 255);    //得分大的开口的开始颜色
    UnityEngine.Color32 ewinkaikou = new UnityEngine.Color32(255, 155, 0, 255);     //得分大的开口的结束颜色

    UnityEngine.Color32 bwinchumen = new UnityEngine.Color32(255, 251, 0, 255);     //得分大的出门子的开始颜色
    UnityEngine.Color32 ewinchumen = new UnityEngine.Color32(255, 91, 0, 255);      //得分大的出门子的结束颜色

    UnityEngine.Color32 bwindefen = new UnityEngine.Color32(255, 177, 0, 255);      //得分大的总得分的开始颜色
    UnityEngine.Color32 ewindefen = new UnityEngine.Color32(255, 241, 0, 255);      //得分大的总得分的结束颜色
    //----------------------------
    UnityEngine.Color32 blosenick = new UnityEngine.Color32(183, 254, 255, 255);    //得分少的昵称的开始颜色
    UnityEngine.Color32 elosenick = new UnityEngine.Color32(183, 255, 255, 255);    //得分少的昵称的结束颜色

    UnityEngine.Color32 blosejiben = new UnityEngine.Color32(207, 251, 255, 255);   //得分少的基本分的开始颜色
    UnityEngine.Color32 elosejiben = new UnityEngine.Color32(86, 255, 255, 255);    //得分少的基本分的结束颜色

    UnityEngine.Color32 blosekaikou = new UnityEngine.Color32(207, 251, 255, 255);  //得分少的开口的开始颜色
    UnityEngine.Color32 elosekaikou = new UnityEngine.Color32(86, 255, 255, 255);   //得分少的开口的结束颜色

    UnityEngine.Color32 blosechumen = new UnityEngine.Color32(0, 169, 255, 255);    //得分少的出门子的开始颜色
    UnityEngine.Color32 elosechumen = new UnityEngine.Color32(0, 95, 255, 255);     //得分少的出门子的结束颜色

    UnityEngine.Color32 blosedefen = new UnityEngine.Color32(0, 202, 255, 255);     //得分少的总得分的开始颜色
    UnityEngine.Color32 elosedefen = new UnityEngine.Color32(114, 202, 255, 255);   //得分少的总得分的结束颜色


    /// <summary>
    /// The first instance to run Start becomes Self; later instances leave it unchanged.
    /// </summary>
    private static UISuanfen self=null;         //self单子
    public static UISuanfen Self
    {
        get { return self; }
    }


    void Start()
    {        
        GameString.Init();
        if (self == null)
        { self = this; }
        // Tile groups are collected before they are hidden below, and before the event
        // subscription, so a score event cannot reach empty lists.
        FindTransform("HandPai", handarr);
        FindTransform("CpgPai", cpgarr);
        FindTransform("Buhuapai", buhuarr);

        Caifu = transform.FindChild("caifu").GetComponent<UILabel>();//彩福

        Transform user = transform.FindChild("user").GetComponent<Transform>();//玩家

        userName = user.FindChild("lbname").GetComponent<UILabel>();//玩家昵称

        jibenfen = user.FindChild("lbjifen").GetComponent<UILabel>();//基本分

        Transform jibenfenshu= user.FindChild("jibenfanshu").GetComponent<Transform>();//基本分数
        
        jibenfanshu.Add(jibenfenshu.FindChild("jibenfanshu0").GetComponent<UILabel>());
        jibenfanshu.Add(jibenfenshu.FindChild("jibenfanshu1").GetComponent<UILabel>());
        jibenfanshu.Add(jibenfenshu.FindChild("jibenfanshu2").GetComponent<UILabel>());

        fendinglve = user.FindChild("dafei").GetComponent<UISlicedSprite>();//封顶率

        defen = user.FindChild("lbdefen").GetComponent<UILabel>();//得分

        // Each child named uiFen0 to uiFen20 must exist with Label0 and Label1, otherwise
        // FindChild yields null and the GetComponent call throws.
        Transform[] UIfen = new Transform[21];
        aniItems = new List<Transform>();
        anilb0 = new List<UILabel>();
        anilb1 = new List<UILabel>();
        
        for (int i = 0; i < UIfen.Length; ++i)
        {
            string uiFen = "uiFen" + i;
            UIfen[i] = user.FindChild(uiFen).GetComponent<Transform>();
            aniItems.Add(UIfen[i]);
            UILabel lb0 = aniItems[i].FindChild("Label0").GetComponent<UILabel>();
            anilb0.Add(lb0);
            UILabel lb1 = aniItems[i].FindChild("Label1").GetComponent<UILabel>();
            anilb1.Add(lb1);
        }



        frmPanel = transform.GetComponent<UIPanel>();

        frmAniItween = transform.GetComponent<UITweener>();
        foreach (Majiang mj in handarr)
            mj.Visible = false;
        foreach (Majiang mj in cpgarr)
            mj.Visible = false;
        foreach (Majiang mj in buhuarr)
            mj.Visible = false;
        
        // Plays the tween backwards, so the panel starts closed until a settlement opens it.
        frmAniItween.Play(false);//先关闭窗口
        // The event is static: OnDestroy takes the handler off again.
        MessageLogic.event_Score += MessageLogic_event_Score;
    }

    void OnDestroy()
    {
        MessageLogic.event_Score -= MessageLogic_event_Score;
    }

    //------------------回调事件-------------------
    //**********显示窗口结算
    void MessageLogic_event_Score(bool show)
    {
        if (flgHaveZhanji)
        {
            frmAniItween.Play(currFrmState);
            currFrmState = !currFrmState;
        }
    }


    /// <summary>
    /// 关闭按钮事件
    /// </summary>
    void sm_close_click()
    {
        // Only acts while currFrmState is false, which means the window is open; the handler then
        // closes it and sets the flag to true, so further clicks do nothing until the window is
        // reopened.
        if (!currFrmState)
        {
            MessageLogic_event_Score(false);
        }
    }
    //------------------回调事件-------------------
    /// <summary>
    /// 查找对象
    /// </summary>
    private void FindTransform(string name, List<Majiang> list)
    {
        // GetComponentsInChildren without arguments skips inactive objects and returns them in
        // hierarchy order, which becomes the slot order.
        Transform trans = gameObject.transform.FindChild(name).GetComponent<Transform>();
        Majiang[] mjobjs = trans.GetComponentsInChildren<Majiang>();

        foreach (Majiang mj in mjobjs)
        {
            list.Add(mj);
        }
    }

    /// <summary>
    /// 本局结算
    /// </summary>
    /// <param name="sf"></param>
    /// <param name="isHuangzhuang"></param>
    public void ShowSuanfen(RETSuanfen sf,bool isHuangzhuang)
    {
        // The coroutine only ever sets TurnRound to true, so clearing it here keeps tiles that
        // were face down last round from staying flipped.
        foreach (Majiang mj in cpgarr)
            mj.TurnRound = false;
        StartCoroutine(playSuanfenAni(sf, isHuangzhuang));
    }

    /// <summary>
    /// 结算动画
    /// </summary>
    /// <param name="sf"></param>
    /// <param name="isHuangzhuang"></param>
    /// <returns></returns>
    private IEnumerator playSuanfenAni(RETSuanfen sf, bool isHuangzhuang)
    {
        // In the Huangzhuang case the whole panel display is skipped and control goes straight to
        // the post-round messages below.
        if (!isHuangzhuang)
        {

            frmAniItween.Play(true);//打开窗口
            btnClose.gameObject.SetActive(false);
            // Set after the open call so that the first toggle after the reveal closes the window.
            currFrmState = false;   //设置当前状态

            flgHaveZhanji = false;
            foreach (Transform trans in aniItems)
            {
                trans.gameObject.SetActiveRecursively(false);
            }
            foreach (Majiang mj in handarr)
            {
                mj.Visible = false;
            }
            foreach (Majiang mj in cpgarr)
            {
                mj.Visible = false;
            }
            foreach (Majiang mj in buhuarr)
            {
                mj.Visible = false;
            }
            foreach (UILabel jiben in jibenfanshu)
            {
                jiben.text = string.Empty;
            }

            fendinglve.active = false;      //封顶率
            userName.text = string.Empty;       //玩家昵称
            jibenfen.text = string.Empty;       //基本分
            defen.text = string.Empty;          //得分

            Caifu.text = sf.Caifubeilv;

            // The winner index is only compared with 0 further down, where it chooses the sign and
            // colours of the score.
            byte idx = sf.WinnerIndex;
            
            // sf.hands needs at least handarr.Count entries; an entry of 0 leaves its slot hidden,
            // because all slots were hidden above.
            for (int i = 0; i < handarr.Count; ++i)
            {
                if (sf.hands[i] > 0)
                {
                    handarr[i].Visible = true;
                    handarr[i].PaiVal = sf.hands[i];
                    PaiArr.setLaiziFlgToPai(handarr[i]);
                }
            }

            for (int i = 0; i < buhuarr.Count; ++i)
            {
                if (sf.buhua[i] > 0)
                {
                    buhuarr[i].Visible = true;
                    buhuarr[i].PaiVal = sf.buhua[i];
                    PaiArr.setLaiziFlgToPai(buhuarr[i]);
                }
            }

            for (int i = 0; i < cpgarr.Count; ++i)
            {
                if (sf.cpg[i] > 0)
                {
                    cpgarr[i].Visible = true;
                    cpgarr[i].PaiVal = sf.cpg[i];
                    PaiArr.setLaiziFlgToPai(cpgarr[i]);
                }
            }

            // Each meld takes four consecutive cpg slots. For example, Anindex value 2 turns slots
            // 8, 9 and 10 over, while slot 11 stays face up.
            for (int i = 0; i < sf.Anindex.Count; ++i)
            {
                int meldStart = sf.Anindex[i] * 4;
                cpgarr[meldStart].TurnRound = true;
                cpgarr[meldStart + 1].TurnRound = true;
                cpgarr[meldStart + 2].TurnRound = true;
            }



            userName.text = sf.userNames;               //玩家昵称
            userName.bColor = blosenick;                //默认值  
            userName.eColor = elosenick;                //默认值  
            userName.bColor = bwinnick;
            userName.eColor = ewinnick;
            jibenfen.text = sf.jishu;                   //基本分
            jibenfen.bColor = bwinjiben;
            jibenfen.eColor = ewinjiben;

            for (int i = 0; i < sf.itemArr.Count; ++i)
            {
                // Rows whose fan is above 63 get the highlight colours. For example, fan 64 is
                // highlighted, fan 10 uses the plain colours, and fan 0 leaves the value label
                // blank.
                if (sf.itemArr[i].fan > 63)
                {
                    anilb0[i].text = sf.itemArr[i].name;
                    anilb0[i].bColor = bwinkaikou;
                    anilb0[i].eColor = ewinkaikou;
                    anilb1[i].text = sf.itemArr[i].fan + GameString.cnString.Sf_fan;
                    anilb1[i].bColor = bwinkaikou;
                    anilb1[i].eColor = ewinkaikou;
                }
                else
                {
                    anilb0[i].text = sf.itemArr[i].name;
                    anilb0[i].bColor = blosekaikou;
                    anilb0[i].eColor = elosekaikou;
                    if (sf.itemArr[i].fan > 0)
                    {
                        anilb1[i].text = sf.itemArr[i].fan + GameString.cnString.Sf_fan;
                        anilb1[i].bColor = blosekaikou;
                        anilb1[i].eColor = elosekaikou;
                    }
                    else
                    {
                        anilb1[i].text = string.Empty;                      
                    }
                }
                anilb0[i].transform.localScale = new UnityEngine.Vector3(22, 22, 0);
                anilb1[i].transform.localScale = new UnityEngine.Vector3(22, 22, 0);
                // Rows with an empty name get their text but stay hidden and add no delay; each
                // named row waits 0.5 s, so five named rows take 2.5 s.
                if (!sf.itemArr[i].name.Equals(string.Empty))
                {
                    aniItems[i].gameObject.SetActiveRecursively(true);
                    aniItems[i].animation.Play();
                    // Raises the playback speed of the uiSuanfen clip on this row to 4 after Play
                    // has started it.
                    aniItems[i].animation["uiSuanfen"].speed = 4;
                    yield return new WaitForSeconds(0.5f);
                }
            }

            // The item count selects one of the three labels. For example, 6 items give 6/6.5 =
            // 0.92, which is label 0; 7 items give 1.07, which is label 1; 13 items give 2.
            int index = (int)(sf.itemArr.Count / 6.5);
            jibenfanshu[index].text = sf.jibenfanshu + GameString.cnString.Sf_fan;
            jibenfanshu[index].bColor = bwinkaikou;
            jibenfanshu[index].eColor = ewinkaikou;
            // Summary rows use slots 18 and up with larger text; more than three entries, or
            // aniValues shorter than aniLabels, runs past the lists.
            for (int i = 0; i < sf.aniLabels.Count; ++i)
            {
                // Summary rows use the plain colours for names, the highlight colours for values,
                // and scale 35 instead of 22. They appear all at once, with no per-row wait.
                anilb0[i + 18].text = sf.aniLabels[i];
                anilb0[i + 18].bColor = blosekaikou;
                anilb0[i + 18].eColor = elosekaikou;
                anilb1[i + 18].text = sf.aniValues[i];
                anilb1[i + 18].bColor = bwinkaikou;
                anilb1[i + 18].eColor = ewinkaikou;
                anilb0[i + 18].transform.localScale = new UnityEngine.Vector3(35, 35, 0);
                anilb1[i + 18].transform.localScale = new UnityEngine.Vector3(35, 35, 0);
                if (!sf.aniLabels[i].Equals(string.Empty))
                {
                    aniItems[i + 18].gameObject.SetActiveRecursively(true);
                }
            }
            yield return new WaitForSeconds(0.5f);
            //输赢分数动画
            if (idx == 0)
            {
                // Counts up from 0 to defenlong[0] over roughly 0.3 s split across the digits; the
                // rolling runs in its own coroutine while this one goes on.
                StartCoroutine(numberAni(defen, 0, sf.defenlong[0], "+", 0.3f));
                defen.bColor = bwindefen;
                defen.eColor = ewindefen;
            }
            else
            {
                StartCoroutine(numberAni(defen, 0, sf.defenlong[0], "-", 0.3f));
                defen.bColor = blosedefen;
                defen.eColor = elosedefen;
            }

            // The one-second wait below gives the number roll time to finish before the cap marker
            // can appear.
            SoundHelper.Self.PlaySound("numAdd", SoundType.effectSound);//分数音效
            yield return new WaitForSeconds(1);//分数动画持续1秒
            if (sf.fendinglv == 1)
            {
                fendinglve.active = true;
            }
            // Keeps the results on screen for six seconds before the panel closes itself.
            yield return new WaitForSeconds(6);//用户可以看结果

            // Setting the flag before calling the handler lets the call go through. Because
            // currFrmState is false, it closes the window, and from then on the score event can
            // reopen it.
            flgHaveZhanji = true;
            btnClose.gameObject.SetActive(true);
            MessageLogic_event_Score(false);        //结算
        }

        // Runs for both the normal and the Huangzhuang case; teaching mode skips all messages and
        // goes straight to re-initialising the table.
        if (!GameRun.Self.TeachState)
        {
            if (Desk.IsInDesk())//桌子里
            {
                if (needSend4_100)
                {
                    GameMsg.Self.SendMsg_4_100();
                }
            }
            else
            {
                //------------------- 如果局结束不是解散 发 3_1 （解散时 不发）----------------------//
                if (MessageLogic.G_SuanFenOverState == 8)
                {                
                    MessageLogic.SendMsg_3_1(1, 0, 0);
                }
                else
                //-------------------------------------//
                {
                    // The operation panel is shown with argument 1 only when OnGameOver returns 0.
                    if (MessageLogic.OnGameOver() == 0)
                        UIMainOper.Self.ShowGameOper(1);
                }
                
            }

            // Called for both the desk and the non-desk branch, after their messages have been
            // sent.
            MessageLogic.OnSuanFenOver();//执行上下家都结算完成,设置开局状态
        }
        GameRun.Self.G_Init();//复制桌面扑克到抓牌堆，初始化动作处理状态和麻将状态
        // Brings the background sound back once the settlement sequence has finished.
        SoundHelper.Self.SetSmoothSound( SoundType.backSound,1, 100 );

        yield break;
    }



    /// <summary>
    /// 数字动画
    /// </summary>
    /// <param name="label">显示数字标签</param>
    /// <param name="beginNum">起始数字</param>
    /// <param name="endNum">终止数字</param>
    /// <param name="prefix">前缀</param>
    /// <param name="time">时间</param>
    /// <returns></returns>
    IEnumerator numberAni(UILabel label, long beginNum, long endNum, string prefix, float time)
    {
        // The leftmost digit rolls for this longer time instead of the per-digit share.
        float maxNumTime = 0.4f;        //终止数字的时间 (动画捕到正确数字的时间)
        bool playing = false;
        string beginStr = beginNum.ToString(); //起始数字
        string endStr = endNum.ToString(); //终止数字

        int beginLen = beginStr.Length; //起始数字 的size
        int endLen = endStr.Length;     //终止数字 的size

        string zeros = string.Empty;     //临时保存数字的串

        int maxLen;                     //最大的数字size
        // The shorter string is left-padded with zeros so the digits line up. For example, begin 0
        // and end 350 give beginStr "000" and endStr "350".
        if (beginLen > endLen)
        {
            maxLen = beginLen;
            for (int i = 0; i < maxLen - endLen; ++i)
                zeros += "0";
            endStr = zeros + endStr;
        }
        else
        {
            maxLen = endLen;
            for (int i = 0; i < maxLen - beginLen; ++i)
                zeros += "0";
            beginStr = zeros + beginStr;
        }

        if (maxLen > 0)
        {
            // The total time is shared across the digits; in the example, 0.3 s over 3 digits
            // gives 0.1 s per digit.
            time /= maxLen;             //平均切分时间
        }
        else                            //都等于0
        {
            time = 0.3f;                //剩一位数捕零的时间
        }

        int[] bEachNum = new int[maxLen]; //数组保存每一个数字
        int[] eEachNum = new int[maxLen]; //数组保存每一个数字


        for (int i = 0; i < maxLen; ++i)
        {
            // Each character becomes one digit, so the two arrays hold the start and end digit at
            // each position.
            bEachNum[i] = int.Parse(beginStr[i].ToString());
        }

        for (int i = 0; i < maxLen; ++i)
        {
            eEachNum[i] = int.Parse(endStr[i].ToString());
        }

        // Rolling starts at the rightmost digit and moves left, one digit per time slice.
        int currlen = maxLen - 1;

        // With equal start and end the label shows the end value at once, with no animation.
        if (beginNum != endNum) //数字相同的的时候不用动画
        {
            playing = true;
        }
        else
        {
            label.text = prefix + endNum.ToString();
        }
        float passTime = 0;     //当前时间

        float smoothval = 0f;   //相当于 passtime
        float midTime = Time.time;
        // When start equals end the loop still runs for time seconds without changing the label.
        while (passTime < time)
        {
            passTime = Time.time - midTime;   //当前时间  
            if (playing)
            {
                string numStr = string.Empty;               //动态数字
                smoothval = passTime / time;
                if (passTime < time)
                {
                    // Lerp runs from the start digit to the end digit plus 20 and wraps modulo 10,
                    // so the digit cycles about twice. For example, going from 0 to 5 sweeps
                    // through 0 to 25, and a 0 is shown as 1 while the digit is still rolling.
                    int digit = (int)Mathf.Lerp(bEachNum[currlen], eEachNum[currlen] + 20, smoothval);
                    digit %= 10;                            //取个位数                   
                    if (digit == 0)
                    {
                        digit = 1;                          //捕零要编一
                    }
                    // The rolling digit is put in only while the display string is built and is
                    // then restored, so that the next Lerp still starts from the original digit
                    // instead of feeding back on itself.
                    int savedDigit = bEachNum[currlen];
                    bEachNum[currlen] = digit;
                    for (int i = 0; i < bEachNum.Length; ++i)
                    {
                        numStr += bEachNum[i];
                    }
                    bEachNum[currlen] = savedDigit;

                }
                else
                {
                    // Once a digit's time is up it is locked to its end value and stays fixed
                    // while the digits to its left roll.
                    bEachNum[currlen] = eEachNum[currlen];      //捕到正确数字
                    currlen--;
                    if (currlen <= -1)
                    {
                        numStr = endNum.ToString();             //得到终止数值
                        playing = false;                        //停止动画
                    }
                    else
                    {
                        // The timer restarts for the next digit, so the while condition keeps the
                        // loop running.
                        passTime = 0;                           //下一位重新计时
                        midTime = Time.time;
                        for (int i = 0; i < bEachNum.Length; ++i)
                        {
                            numStr += bEachNum[i];
                        }
                    }
                    // Reaching index 0 means only the leftmost digit is left, and it gets
                    // maxNumTime instead of the per-digit share.
                    if (currlen == 0)
                    {
                        time = maxNumTime;                      //捕正确数字的持续时间
                    }
                }
                // Parsing drops the padding zeros, so "001" shows as 1 rather than 001.
                long showNum = long.Parse(numStr);
                label.text = prefix + showNum.ToString();

            }
            // Yielding a plain number makes the coroutine resume on the next frame, so the label
            // updates once per frame.
            yield return 2;                                     //持续捕结束
        }
        yield return 1;                                         //间隔
    }


    /// <summary>
    /// Applies one back-colour index to every tile slot in all three groups.
    /// </summary>
    public void SetBackColor(int index)
    {
        foreach (Majiang mj in handarr)
        { mj.BackColorIndex = index; }
        foreach (Majiang mj in cpgarr)
        { mj.BackColorIndex = index; }
        foreach (Majiang mj in buhuarr)
        { mj.BackColorIndex = index; }
    }
}
