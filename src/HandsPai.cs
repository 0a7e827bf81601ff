/*
 * Manages the hand tiles of every seat at a mahjong table, using a fixed pool of 14 tile objects
 * per seat that Start creates once and every round reuses. Whether a tile is visible decides
 * whether it is in the hand. Slot 0 holds a newly drawn tile at a separate position, and slots 1
 * to 13 hold the rest. Deal, draw, discard, claim, win and reconnect events show or hide slots and
 * write values, then call BubbleSort, which moves hidden tiles to the front and writes each tile's
 * slot to PaiXuhao. Seat 0's tiles are matched by value, and other seats are matched by value only
 * under flgTingpaiqian; otherwise they lose random visible slots. Start must run before any other
 * method, since only Start fills AllPai.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HandsPai : PaiArr
{
    /// <summary>
    /// Each seat owns exactly this many tile objects, one per slot, so every index into a hand list
    /// runs 0 to 13.
    /// </summary>
    const int cnPaiNum = 14;

    /// <summary>
    /// When true, Chupai and HideOperPai match other seats' tiles by value, and Qipai gives their
    /// draws a value; when false, those seats lose random visible tiles instead. Init resets it to
    /// false.
    /// </summary>
    public bool flgTingpaiqian = false;
    /// <summary>
    /// One list per seat, filled in Start, with list order equal to slot order. BubbleSort and the
    /// slot rotations reorder the lists in place, so a tile object's index can change while the
    /// object stays the same.
    /// </summary>
    List<Majiang>[] AllPai = new List<Majiang>[cnPlayerNum];
    /// <summary>
    /// Local slot positions shared by all seats; each seat's tiles are children of its own
    /// KeyPoint, so the same offsets lay out every hand.
    /// </summary>
    Vector3[] allPaiPos = new Vector3[cnPaiNum];

    public HandsPai()
    { }

    /// <summary>
    /// Seat 0's live tile list, read by the ting color helpers below.
    /// </summary>
    public List<Majiang> MyPaiArr
    {
        get { return AllPai[0]; }
    }

    /// <summary>
    /// A hand is due to discard when its visible tile count leaves remainder 2 after division by 3:
    /// 14, 11, 8, 5 or 2, e.g. 13 in hand plus one drawn.
    /// </summary>
    public bool CanChupai
    {
        get
        {
            return (GetHandsPaiIndex(0).Count % 3 == 2);
        }
    }

    public bool FlgTingpaiqian
    {
        get
        {
            return flgTingpaiqian;
        }
        set
        {
            flgTingpaiqian = value;
        }
    }

    /// <summary>
    /// Returns a fixed slot for each seat (3 for seat 0, 5 for seat 1, 4 for seat 2, 7 for any
    /// other index), whether that slot is visible or not.
    /// </summary>
    public Majiang GetFarPai(byte playerindex)
    {
        if (playerindex == 0)
        {
            return AllPai[playerindex][3];
        }
        else if (playerindex == 1)
        {
            return AllPai[playerindex][5];
        }
        else if (playerindex == 2)
        {
            return AllPai[playerindex][4];
        }
        else
        {
            return AllPai[playerindex][7];
        }
    }
    // Use this for initialization
    void Start()
    {
        // The lists must exist before the tile loop fills them; every other method indexes AllPai,
        // so none may run before Start.
        for (int i = 0; i < cnPlayerNum; i++)
        {
            AllPai[i] = new List<Majiang>();
        }
        InitAllPos();
        //生成公共的14个牌
        for (int j = 0; j < cnPlayerNum; j++)
        {
            for (int i = 0; i < cnPaiNum; i++)
            {
                // Tiles are created once and recycled through Init and visibility changes instead
                // of being destroyed between rounds.
                GameObject paiObj = (GameObject)Instantiate(PrefPai);
                paiObj.transform.parent = KeyPoint[j];
                //公共牌的位置偏移
                Majiang maj = paiObj.GetComponent<Majiang>();
                maj.transform.localPosition = allPaiPos[i];
                maj.transform.localRotation = Quaternion.identity;
                maj.LocalPos = allPaiPos[i];
                // Only seat 0's tiles get the clickable tag and the large stand animation that
                // Qipai plays after kong-style operations; their events stay off until
                // ReConnectEnable turns them on.
                if (j == 0)
                {
                    maj.EventsEnable = false;
                    maj.AddAni("mjStandAni");
                    maj.AddAni("mjStandBigAni");
                    maj.tag = "canclick";
                }
                else
                {
                    // Other seats get the stand, move and ting animations that Fapai, Sort, Qipai
                    // and tingpaiAnim play on them.
                    maj.AddAni("mjStandAni1");
                    maj.AddAni("mjMoveToAni");
                    maj.AddAni("mjTingpai");
                }

                maj.AddAni("mjDaopai");
                // Every slot starts hidden; dealing or drawing makes slots visible.
                maj.Visible = false;
                AllPai[j].Add(maj);
            }
        }

    }

    /// <summary>
    /// Slot i sits at (i - 14) offsets, so slots 1..13 lie at -13..-1. Slot 0 is moved to +0.5,
    /// which leaves a 1.5-offset gap that sets the drawn tile apart from slot 13.
    /// </summary>
    void InitAllPos()
    {
        for (int i = 0; i < cnPaiNum; i++)
        {
            allPaiPos[i] = (i - cnPaiNum) * PaiArr.xoffset;
            if (i == 0) 
            { 
                allPaiPos[i] = 0.5f * PaiArr.xoffset; 
            }
        }
    }


    #region 初始化设置

    /// <summary>
    /// Resets every tile of every seat for a new round: back to its base slot position, normal
    /// color and Tingpai on. This method itself does not set Visible.
    /// </summary>
    public void Init()
    {
        for (int j = 0; j < cnPlayerNum; j++)
        {
            for (int i = 0; i < cnPaiNum; i++)
            {
                AllPai[j][i].Init();
                AllPai[j][i].transform.localPosition = allPaiPos[i];
                AllPai[j][i].ReColor();
                AllPai[j][i].Tingpai = true;
            }
        }
        flgTingpaiqian = false;
    }
    #endregion
    #region 出牌动作

    /// <summary>
    /// Removes a discarded tile by hiding it. Seat 0, and any seat under flgTingpaiqian, loses the
    /// first visible tile of that value scanning from slot 0, and a value with no visible match
    /// hides nothing. Other seats lose one random visible slot without any value check.
    /// </summary>
    public void Chupai(byte playerIndex, byte val)
    {
        if (playerIndex == 0 || flgTingpaiqian)
        {
            for (int i = 0; i < AllPai[playerIndex].Count; i++)
            {
                if (AllPai[playerIndex][i].PaiVal == val && AllPai[playerIndex][i].Visible)
                {
                    AllPai[playerIndex][i].Visible = false;
                    break;
                }
            }
        }
        else
        {
            FindRndPaiHide(playerIndex, 1);
        }
    }

    /// <summary>
    /// Returns slot 0 when it is shown, otherwise slot 13, which after sorting holds the
    /// highest-ordered tile; no random choice is made.
    /// </summary>
    public Majiang GetMyHandRandomPai()
    {
        if (AllPai[0][0].Visible)
        {
            return AllPai[0][0];
        }
        else
        {
            return AllPai[0][cnPaiNum - 1];
        }
    }
    #endregion

    #region 起牌
    /// <summary>
    /// Places a new draw in slot 0. For seat 0 the value is written and the face turned 2D. For
    /// other seats the slot is shown, and only under flgTingpaiqian is it given its value and ting
    /// pose.
    /// </summary>
    public void Qipai(byte playerIndex, PaiOper oper, byte val)
    {

        if (playerIndex == 0)
        {
            AllPai[playerIndex][0].PaiVal = val;
            AllPai[playerIndex][0].To2D = true;
            // Replacement draws after the listed kong, pizi, laizi and flower operations play the
            // large stand animation at double speed.
            if (oper == PaiOper.OPER_MGANG || oper == PaiOper.OPER_BGANG || oper == PaiOper.OPER_AGANG || oper == PaiOper.OPER_PIZI || oper == PaiOper.OPER_LAIZIG || oper == PaiOper.OPER_BUHUA)
            {
                AllPai[playerIndex][0].animation["mjStandBigAni"].speed = 2f;
                AllPai[playerIndex][0].animation.Play("mjStandBigAni");
            }
            setLaiziFlgToPai(AllPai[playerIndex][0]);
        }
        else
        {
            // If slot 0 still shows an earlier draw, an unanimated sort first moves it into the
            // hand. Because BubbleSort pushes hidden tiles to the front, slot 0 becomes hidden
            // whenever any slot was hidden, and can then take the new tile.
            if (AllPai[playerIndex][0].Visible)
            {
                SortHandsPai(playerIndex, false);
            }
            AllPai[playerIndex][0].Visible = true;
            if (flgTingpaiqian)
            {
                AllPai[playerIndex][0].PaiVal = val;
                AllPai[playerIndex][0].To2D = true;
                setLaiziFlgToPai(AllPai[playerIndex][0]);
                AllPai[playerIndex][0].animation.Play("mjTingpai");
                // Setting time to 1 after Play starts the ting animation one second in.
                AllPai[playerIndex][0].animation["mjTingpai"].time = 1f;
            }
        }
    }
    #endregion

    #region 设置玩家手牌
    /// <summary>
    /// A list of 14 values fills slots 0..13; any shorter list starts at slot 1, so it can hold at
    /// most 13 values. Visibility is not changed here.
    /// </summary>
    public void SetPlayerHandsPai(byte playerIndex, List<byte> paiArr)
    {
        int startIdx = 1;
        if (paiArr.Count == cnPaiNum)
        {
            startIdx = 0;
        }
        foreach (byte val in paiArr)
        {
            AllPai[playerIndex][startIdx++].PaiVal = val;
        }
    }
    #endregion

    #region 设置玩家牌堆
    public void SetPlayerLeftPai(byte playerIndex, List<byte> pai, byte lastpai)
    {
        // A shown slot 0 holds the last tile; a hidden one stays hidden and GetPlayerPai fills it
        // from the discard. The visible slots 1-13 take the rest in order.
        List<byte> rest = new List<byte>(pai);
        if (AllPai[playerIndex][0].Visible)
        {
            // Remove drops only the first copy of lastpai, so a second tile of that value stays in
            // rest; working on a copy leaves the caller's list untouched.
            rest.Remove(lastpai);
            AllPai[playerIndex][0].PaiVal = lastpai;
        }
        int k = 0;
        // Example: slot 0 is shown, pai holds 5 values including lastpai, and 4 of slots 1..13 are
        // shown; the 4 remaining values go to those slots in ascending order. Values beyond the
        // visible slots are dropped.
        for (int i = 1; i < cnPaiNum && k < rest.Count; i++)
        {
            if (AllPai[playerIndex][i].Visible)
            {
                AllPai[playerIndex][i].PaiVal = rest[k++];
            }
        }
    }
    #endregion

    #region 播放发牌动作
    /// <summary>
    /// Plays the deal for num consecutive slots starting at index. A range that would pass slot 13,
    /// e.g. index 12 with num 4, is skipped entirely, sound included. Seat 0's tiles turn 2D and
    /// other seats' become visible, both with a stand animation at double speed.
    /// </summary>
    public void Fapai(byte playerIndex, int index, byte num)
    {
        if (index + num <= cnPaiNum)
        {
            for (int i = 0; i < num; i++)
            {
                if (playerIndex == 0)
                {
                    AllPai[playerIndex][index + i].To2D = true;
                    AllPai[playerIndex][index + i].animation["mjStandAni"].speed = 2f;
                    AllPai[playerIndex][index + i].animation.Play("mjStandAni");
                }
                else
                {
                    AllPai[playerIndex][index + i].Visible = true;
                    AllPai[playerIndex][index + i].animation["mjStandAni1"].speed = 2f;
                    AllPai[playerIndex][index + i].animation.Play("mjStandAni1");
                }
            }
            // One deal sound per call, not per tile.
            SoundHelper.Self.PlaySound("qipai", SoundType.deskSound);
        }
    }
    #endregion

    #region 获取玩家手牌数
    /// <summary>
    /// Returns the visible slot indices in ascending order; its Count is the number of tiles in
    /// hand, which CanChupai, Sort and FindRndPaiHide rely on.
    /// </summary>
    List<byte> GetHandsPaiIndex(byte playerIndex)
    {
        List<byte> tmpDestPos = new List<byte>();
        for (int i = 0; i < AllPai[playerIndex].Count; i++)
        {
            if (AllPai[playerIndex][i].Visible)
            {
                tmpDestPos.Add((byte)i);
            }
        }
        return tmpDestPos;
    }
    /// <summary>
    /// Hides num visible slots that are next to each other in the visible list, starting at a
    /// random position; nothing happens unless more than num tiles are visible.
    /// </summary>
    void FindRndPaiHide(byte playerIndex, byte num)
    {
        List<byte> destpos = GetHandsPaiIndex(playerIndex);
        if (destpos.Count > num)
        {
            // Example: with 10 visible and num 2, Random.Range(0, 100) gives 0..99, and modulo 8
            // gives a start of 0..7. The hidden pair therefore ends at most at the ninth visible
            // slot, and the last visible slot is never picked.
            int rnd = Random.Range(0, 100) % (destpos.Count - num);
            for (int i = 0; i < num; i++)
            {
                AllPai[playerIndex][destpos[rnd + i]].Visible = false;
            }
        }
    }
    #endregion


    #region 设置需要变色的关键牌
    /// <summary>
    /// Reapplies the laizi marking to every visible tile of the seat.
    /// </summary>
    public void SetLaiziFlg(byte playerindex)
    {
        foreach (Majiang maj in AllPai[playerindex])
        {
            if (maj.Visible)
            {
                setLaiziFlgToPai(maj);
            }
        }
    }
    #endregion


    #region 游戏结束后翻牌

    /// <summary>
    /// Builds 14 entries, one per slot, with 0 for each hidden slot. When slot 0 is hidden, its
    /// entry is taken from the current discard instead. Example: with slots 0 and 5 hidden, entry 0
    /// is the discard's value and entry 5 is 0.
    /// </summary>
    public List<byte> GetPlayerPai(byte playerindex)
    {
        List<byte> tmpPai = new List<byte>();
        foreach (Majiang maj in AllPai[playerindex])
        {
            if (maj.Visible)
            {
                tmpPai.Add(maj.PaiVal);
            }
            else
            {
                tmpPai.Add(0);
            }
        }
        if (!AllPai[playerindex][0].Visible)
        {
            tmpPai[0] = PaiArr.currDachupai.PaiVal;
        }
        return tmpPai;
    }
    #endregion
    #region 隐藏操作的牌
    /// <summary>
    /// Hides the hand tiles used by a claim or kong. Seat 0, and any seat under flgTingpaiqian,
    /// loses tiles found by value; other seats lose the same number of random adjacent visible
    /// slots. Counts are two for each chi and peng, three for MGANG, four for AGANG, and one for
    /// BGANG, PIZI, LAIZIG and BUHUA; other operations hide nothing.
    /// </summary>
    public void HideOperPai(byte playerIndex, PaiOper oper, byte val)
    {
        switch (oper)
        {
            // The three chi cases hide the run val, val+1, val+2 minus its first, middle or last
            // member respectively; e.g. CHI_M with val 3 hides a 3 and a 5.
            case PaiOper.OPER_CHI_L:
                if (playerIndex == 0 || flgTingpaiqian)
                {
                    FindAndHide((byte)(val + 1), playerIndex);
                    FindAndHide((byte)(val + 2), playerIndex);
                }
                else
                {
                    FindRndPaiHide(playerIndex, 2);
                }
                break;
            case PaiOper.OPER_CHI_M:
                if (playerIndex == 0 || flgTingpaiqian)
                {
                    FindAndHide(val, playerIndex);
                    FindAndHide((byte)(val + 2), playerIndex);
                }
                else
                {
                    FindRndPaiHide(playerIndex, 2);
                }
                break;
            case PaiOper.OPER_CHI_R:
                if (playerIndex == 0 || flgTingpaiqian)
                {
                    FindAndHide(val, playerIndex);
                    FindAndHide((byte)(val + 1), playerIndex);
                }
                else
                {
                    FindRndPaiHide(playerIndex, 2);
                }
                break;
            // Repeated FindAndHide calls each hide a different tile, because a hidden tile no
            // longer matches FindPai.
            case PaiOper.OPER_PENG:
                if (playerIndex == 0 || flgTingpaiqian)
                {
                    FindAndHide(val, playerIndex);
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    FindRndPaiHide(playerIndex, 2);
                }
                break;
            case PaiOper.OPER_MGANG:
                if (playerIndex == 0 || flgTingpaiqian)
                {
                    FindAndHide(val, playerIndex);
                    FindAndHide(val, playerIndex);
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    FindRndPaiHide(playerIndex, 3);
                }
                break;
            case PaiOper.OPER_AGANG:
                if (playerIndex == 0 || flgTingpaiqian)
                {
                    FindAndHide(val, playerIndex);
                    FindAndHide(val, playerIndex);
                    FindAndHide(val, playerIndex);
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    FindRndPaiHide(playerIndex, 4);
                }
                break;
            case PaiOper.OPER_BGANG:
                if (playerIndex == 0 || flgTingpaiqian)
                {
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    FindRndPaiHide(playerIndex, 1);
                }
                break;
            case PaiOper.OPER_PIZI:
                if (playerIndex == 0 || flgTingpaiqian)
                {
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    FindRndPaiHide(playerIndex, 1);
                }
                break;
            case PaiOper.OPER_LAIZIG:
                if (playerIndex == 0 || flgTingpaiqian)
                {
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    FindRndPaiHide(playerIndex, 1);
                }
                break;
            case PaiOper.OPER_BUHUA:
                if (playerIndex == 0 || flgTingpaiqian)
                {
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    FindRndPaiHide(playerIndex, 1);
                }
                break;
            default:

                break;
        }
    }


    /// <summary>
    /// Returns the first visible tile of that value in slot order, or null when none is visible.
    /// </summary>
    public Majiang FindPai(byte pai, byte playerIndex)
    {
        foreach (Majiang maj in AllPai[playerIndex])
        {
            if (maj.PaiVal == pai && maj.Visible)
            {
                return maj;
            }
        }
        return null;
    }

    /// <summary>
    /// Does nothing when no visible tile matches, so asking for more copies than are shown hides
    /// only the ones present.
    /// </summary>
    public void FindAndHide(byte pai, byte playerIndex)
    {
        Majiang maj = FindPai(pai, playerIndex);
        if (maj != null)
        {
            maj.Visible = false;
        }
    }
    #endregion

    /// <summary>
    /// Tints (change true) or restores seat 0's tiles taking part in an operation, choosing chi
    /// values as HideOperPai does. Peng and kongs use the counted overload for two, three or four
    /// copies. OPER_BUHUA and unlisted operations change nothing.
    /// </summary>
    public void FindOperPaiChangecol(byte val, PaiOper oper, bool change)
    {
        switch (oper)
        {
            case PaiOper.OPER_CHI_L:
                FindpaiChangecol((byte)(val + 1), change);
                FindpaiChangecol((byte)(val + 2), change);
                break;
            case PaiOper.OPER_CHI_M:
                FindpaiChangecol(val, change);
                FindpaiChangecol((byte)(val + 2), change);
                break;
            case PaiOper.OPER_CHI_R:
                FindpaiChangecol(val, change);
                FindpaiChangecol((byte)(val + 1), change);
                break;
            case PaiOper.OPER_PENG:
                FindpaiChangecol(change, val, 2);
                break;
            case PaiOper.OPER_MGANG:
                FindpaiChangecol(change, val, 3);
                break;
            case PaiOper.OPER_PIZI:
                FindpaiChangecol(val, change);
                break;
            case PaiOper.OPER_LAIZIG:
                FindpaiChangecol(val, change);
                break;
            case PaiOper.OPER_AGANG:
                FindpaiChangecol(change, val, 4);
                break;
            case PaiOper.OPER_BGANG:
                FindpaiChangecol(val, change);
                break;
            default:

                break;
        }
    }


    /// <summary>
    /// 鼠标移动到胡牌提示时，将对应的手牌变色。
    /// </summary>
    public void tingbtn_mousein(List<byte> tingpai)
    {
        // Tints every seat-0 tile whose value is in tingpai, hidden slots included; unlisted tiles
        // keep their current color, and FindPaiHuanyuan can undo the tint.
        foreach (Majiang maj in MyPaiArr)
        {
            foreach (byte tingVal in tingpai)
            {
                if (maj.PaiVal == tingVal)
                {
                    maj.ChangeColor(col_OperPai);
                }
            }
        }
    }

    /// <summary>
    /// Appends every visible tile of that value from seats 0 and 1, seat 0 first, to the caller's
    /// list; the list is not cleared, so repeated calls accumulate.
    /// </summary>
    public void FindPaiChangecol(byte playindex, List<Majiang> bianse, byte val)
    {
        foreach (Majiang maj in AllPai[0])
        {
            if (maj.Visible && maj.PaiVal == val)
            {
                bianse.Add(maj);
            }
        }

        foreach (Majiang maj in AllPai[1])
        {
            if (maj.Visible && maj.PaiVal == val)
            {
                bianse.Add(maj);
            }
        }
    }

    /// <summary>
    /// Acts on one tile only: the first visible seat-0 tile of the value.
    /// </summary>
    public void FindpaiChangecol(byte val, bool change)
    {
        Majiang maj = FindPai(val, 0);
        // No visible tile of that value: the tiles were hidden by the operation.
        if (maj == null)
        {
            return;
        }
        if (change)
        {
            maj.ChangeColor(col_OperPai);
        }
        else
        {
            maj.ReColor();
        }
    }

    /// <summary>
    /// Restores every seat-0 tile whose material color equals col_OperPai, visible or not, which
    /// undoes the operation and hover tints.
    /// </summary>
    public void FindPaiHuanyuan()
    {
        for (int i = 0; i < AllPai[0].Count; i++)
        {
            if (AllPai[0][i].PaiRender.material.color == col_OperPai)
            {
                AllPai[0][i].ReColor();
            }
        }
    }

    /// <summary>
    /// Tints or restores the first count visible seat-0 tiles of the value, in slot order; when
    /// fewer copies are visible, only those are touched.
    /// </summary>
    public void FindpaiChangecol(bool change, byte val, byte count)
    {
        int i = 0;
        foreach (Majiang maj in AllPai[0])
        {
            if (i >= count)
            {
                break;
            }
            if (maj.PaiVal == val && maj.Visible)
            {
                if (change)
                {
                    i++;
                    maj.ChangeColor(col_OperPai);
                }
                else
                {
                    i++;
                    maj.ReColor();
                }
            }
        }
    }

    #region 理牌
    /// <summary>
    /// Orders a hand and moves the tiles to their slot positions. Other seats with animation go
    /// through the Sort coroutine, and any seat without animation is sorted and moved at once. Seat
    /// 0 with animation is sorted, and when its count is discard-ready its last tile becomes the
    /// draw slot.
    /// </summary>
    public void SortHandsPai(byte playerIndex, bool needAni)
    {
        if (needAni && playerIndex != 0)
        {
            StartCoroutine(Sort(playerIndex));
        }
        else if (!needAni)
        {
            BubbleSort(playerIndex);
            for (int i = 0; i < cnPaiNum; i++)
            {
                AllPai[playerIndex][i].MoveTo(allPaiPos[i]);
            }
        }
        else if (needAni && playerIndex == 0)
        {
            BubbleSort(playerIndex);
            if (GetHandsPaiIndex(playerIndex).Count % 3 == 2)
            {
                // Inserting the slot-13 tile at the front and dropping the duplicate at the end
                // rotates the list by one. With 14 visible tiles, for example, the highest-ordered
                // one moves to slot 0 at the draw position.
                AllPai[playerIndex].Insert(0, AllPai[playerIndex][cnPaiNum - 1]);
                AllPai[playerIndex].RemoveAt(AllPai[playerIndex].Count - 1);
            }
            for (int i = 0; i < cnPaiNum; i++)
            {
                AllPai[playerIndex][i].MoveTo(allPaiPos[i]);
            }
        }
    }
    /// <summary>
    /// Animated sort for other seats. With a drawn tile in slot 0, it lifts that tile, slides it
    /// into the hand, lets every tile settle into its sorted slot and lowers the drawn tile again.
    /// Without a draw, it sorts and moves all tiles over 0.3 seconds.
    /// </summary>
    IEnumerator Sort(byte playerIndex)
    {
        if (AllPai[playerIndex][0].Visible)
        {
            Majiang drawnPai = AllPai[playerIndex][0];
            if (!flgTingpaiqian)
            {
                List<byte> destpos = GetHandsPaiIndex(playerIndex);
                int rnd = Random.Range(0, 100) % destpos.Count;
                // Places the drawn tile among the visible tiles, which sit at the end of the array
                // after sorting: with 10 visible tiles, targetIdx falls in 4..13.
                int targetIdx = cnPaiNum - destpos.Count + rnd;
                // Insert followed by RemoveAt(0) drops the original slot-0 reference and shifts
                // the tiles before targetIdx down one. BubbleSort then reorders everything, so the
                // tile's final slot may differ from targetIdx.
                AllPai[playerIndex].Insert(targetIdx, drawnPai);
                AllPai[playerIndex].RemoveAt(0);
                BubbleSort(playerIndex);
                // ClampForever holds the lifted pose until the reverse play at the end.
                drawnPai.animation["mjMoveToAni"].wrapMode = WrapMode.ClampForever;
                drawnPai.animation["mjMoveToAni"].speed = 1.5f;
                drawnPai.animation.Play("mjMoveToAni");
                yield return new WaitForSeconds(0.1f);
                drawnPai.MoveTo(allPaiPos[targetIdx], 0.3f);
            }
            else
            {
                BubbleSort(playerIndex);
                drawnPai.animation["mjMoveToAni"].wrapMode = WrapMode.ClampForever;
                drawnPai.animation["mjMoveToAni"].speed = 1.5f;
                drawnPai.animation.Play("mjMoveToAni");
                yield return new WaitForSeconds(0.1f);
                // Under flgTingpaiqian the tile slides straight to its sorted slot, which
                // BubbleSort just stored in PaiXuhao.
                drawnPai.MoveTo(allPaiPos[drawnPai.PaiXuhao], 0.3f);
            }
            // Waits for the 0.3-second slide before the other tiles settle, and later for their
            // 0.1-second move before lowering.
            yield return new WaitForSeconds(0.3f);
            for (int i = 0; i < cnPaiNum; i++)
            {
                AllPai[playerIndex][i].MoveTo(allPaiPos[i], 0.1f);
            }
            yield return new WaitForSeconds(0.1f);
            drawnPai.animation["mjMoveToAni"].wrapMode = WrapMode.Default;
            // A negative speed started at normalizedTime 1 plays the lift backwards, returning the
            // tile to its standing pose.
            drawnPai.animation["mjMoveToAni"].speed = -1.5f;
            drawnPai.animation["mjMoveToAni"].normalizedTime = 1f;
            drawnPai.animation.Play("mjMoveToAni");
        }
        else
        {
            BubbleSort(playerIndex);
            for (int i = 0; i < cnPaiNum; i++)
            {
                AllPai[playerIndex][i].MoveTo(allPaiPos[i], 0.3f);
            }
        }
    }

    /// <summary>
    /// Bubble sort working from the end: hidden tiles move to the front, and within each group
    /// tiles are ordered by Huase, then PaiVal. Swaps happen only on strict order, so equal tiles
    /// keep their order. Example: [visible Huase 1 val 3, hidden, visible Huase 0 val 7] becomes
    /// [hidden, Huase 0 val 7, Huase 1 val 3].
    /// </summary>
    void BubbleSort(byte playerIndex)
    {
        int count = AllPai[playerIndex].Count - 1;
        // Lists of zero or one tile skip the loop, but PaiXuhao is still renumbered below.
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                for (int j = count; j > i; j--)
                {
                    if (AllPai[playerIndex][j].Visible != AllPai[playerIndex][j - 1].Visible)
                    {
                        if (AllPai[playerIndex][j - 1].Visible)
                        {
                            Majiang tmp = AllPai[playerIndex][j];
                            AllPai[playerIndex][j] = AllPai[playerIndex][j - 1];
                            AllPai[playerIndex][j - 1] = tmp;
                        }
                    }
                    else if (AllPai[playerIndex][j].Huase == AllPai[playerIndex][j - 1].Huase)
                    {
                        if (AllPai[playerIndex][j].PaiVal < AllPai[playerIndex][j - 1].PaiVal)
                        {
                            Majiang tmp = AllPai[playerIndex][j];
                            AllPai[playerIndex][j] = AllPai[playerIndex][j - 1];
                            AllPai[playerIndex][j - 1] = tmp;
                        }
                    }
                    else if (AllPai[playerIndex][j].Huase < AllPai[playerIndex][j - 1].Huase)
                    {
                        Majiang tmp = AllPai[playerIndex][j];
                        AllPai[playerIndex][j] = AllPai[playerIndex][j - 1];
                        AllPai[playerIndex][j - 1] = tmp;
                    }
                }
            }
        }
        // PaiXuhao records each tile's slot after sorting, which Sort reads as the target under
        // flgTingpaiqian.
        byte tmpIndex = 0;
        foreach (Majiang maj in AllPai[playerIndex])
        {
            maj.PaiXuhao = tmpIndex++;
        }
    }
    #endregion

    #region 玩家胡牌
    /// <summary>
    /// Shows a win. With a current discard, it plays the discard-win sound and effect on that
    /// discard. Otherwise, slot 0 takes hupaival and falls with mjDaopai, along with the self-draw
    /// sound and effect.
    /// </summary>
    public void PlayerHu(byte playerIndex, List<byte>[] PlayerHandpai, byte hupaival)
    {
        if (PaiArr.CurrDachupai != null)
        {
            SoundHelper.Self.PlaySound("effDianpao", SoundType.majiangSound);
            EffectHelper.Self.ShowEffect(EffectNameIndex.Fangpao, PaiArr.CurrDachupai.transform, 0.5f);
        }
        else
        {
            if (playerIndex == 1)
            {
                // For seat 1, one copy of the winning value is removed from the caller's
                // PlayerHandpai[1], changing that list. The rest is spread over seat 1's visible
                // slots 1..13 in slot order, and surplus values are ignored.
                for (int j = 0; j < PlayerHandpai[1].Count; j++)
                {
                    if (PlayerHandpai[1][j] == hupaival)
                    {
                        PlayerHandpai[1].RemoveAt(j);
                        break;
                    }
                }
                int cnt = 0;
                for (int i = 1; i < AllPai[1].Count; i++)
                {
                    if (AllPai[1][i].Visible && cnt < PlayerHandpai[1].Count)
                    {
                        AllPai[playerIndex][i].PlayShaoguang = false;
                        AllPai[playerIndex][i].PaiVal = PlayerHandpai[1][cnt++];
                        setLaiziFlgToPai(AllPai[playerIndex][i]);
                    }
                }
            }
            AllPai[playerIndex][0].PaiVal = hupaival;
            setLaiziFlgToPai(AllPai[playerIndex][0]);
            AllPai[playerIndex][0].animation.Play("mjDaopai");
            SoundHelper.Self.PlaySound("effHu", SoundType.majiangSound);
            EffectHelper.Self.ShowEffect(EffectNameIndex.Zimo, AllPai[playerIndex][0].transform, 10);
        }
    }

    /// <summary>
    /// Writes values into seat 1's visible slots in ascending order. Values beyond the visible
    /// count are ignored, and visible slots beyond the value count keep their old values.
    /// </summary>
    public void SetLeftPai(List<byte> PlayerHandpai)
    {
        int chengkasize = PlayerHandpai.Count;
        List<byte> destpos = GetHandsPaiIndex(1);
        int size = destpos.Count;
        for (int i = 0; i < chengkasize; i++)
        {
            if (i < size)
            {
                AllPai[1][destpos[i]].PaiVal = PlayerHandpai[i];
            }
        }
    }
    #endregion
    #region 显示听牌状态
    /// <summary>
    /// Starts the coroutine that shows or hides seat 1's tile faces.
    /// </summary>
    public void SetTurnRound(bool xianshi, bool anim)
    {
        StartCoroutine(tingpaiAnim(xianshi, anim));
    }

    /// <summary>
    /// For each visible seat-1 slot: when showing, the ting animation plays at triple speed from
    /// one second in, and the face turns 2D with its laizi mark; when hiding, the tile turns back
    /// to 3D.
    /// </summary>
    IEnumerator tingpaiAnim(bool xianshi, bool anim)
    {
        anim = false;
        for (int i = 0; i < cnPaiNum; i++)
        {
            if (AllPai[1][i].Visible)
            {
                if (xianshi)
                {
                    AllPai[1][i].animation["mjTingpai"].speed = 3f;
                    AllPai[1][i].animation.Play("mjTingpai");
                    AllPai[1][i].animation["mjTingpai"].time = 1f;
                    if (anim)
                        yield return new WaitForSeconds(0.1f);
                    AllPai[1][i].To2D = true;
                    setLaiziFlgToPai(AllPai[1][i]);
                }
                else
                {
                    AllPai[1][i].To3D = true;
                }
            }
        }
        yield return 1;
    }
    #endregion
    #region 输赢后牌面

    /// <summary>
    /// Lays down the seat's visible slots 1..13; slot 0 is left out, since PlayerHu plays mjDaopai
    /// on it.
    /// </summary>
    public void playhuDaoPaiAnim(byte player)
    {
        for (int i = 1; i < cnPaiNum; i++)
        {
            if (AllPai[player][i].Visible)
            {
                AllPai[player][i].animation.Play("mjDaopai");
            }
        }
        StartCoroutine(PlaydaopaiSound());
    }
    /// <summary>
    /// Lays down every visible tile, slot 0 included, of all seats except the given one.
    /// </summary>
    public void PlayDaoPaiAnim(byte player)
    {
        for (byte i = 0; i < cnPlayerNum; i++)
        {
            if (i != player)
            {
                for (int j = 0; j < cnPaiNum; j++)
                {
                    if (AllPai[i][j].Visible)
                    {
                        AllPai[i][j].animation.Play("mjDaopai");
                    }
                }
            }
        }
        StartCoroutine(PlaydaopaiSound());
    }

    /// <summary>
    /// Plays the laying-down sound 0.1 seconds after the animations start.
    /// </summary>
    IEnumerator PlaydaopaiSound()
    {
        yield return new WaitForSeconds(0.1f);
        SoundHelper.Self.PlaySound("daopai", SoundType.majiangSound);
    }
    #endregion

    #region 重新摸牌
    /// <summary>
    /// Rebuilds the hands after a reconnect. hands gives each other seat's tile count, at most 14;
    /// mypai holds seat 0's values, and lastpai its drawn tile, with 0 meaning none.
    /// </summary>
    public void ReConnect(byte[] hands, List<byte> mypai, byte lastpai)
    {
        // One copy of lastpai is removed from the caller's mypai, changing that list, so the drawn
        // tile is not also placed in slots 1..13.
        if (lastpai != 0)
            mypai.Remove(lastpai);
        for (byte i = 1; i < cnPlayerNum; i++)
        {
            // The first hands[i] slots are shown without values, and the unanimated sort then
            // moves them to the end of the list.
            for (byte j = 0; j < hands[i]; j++)
            {
                AllPai[i][j].Visible = true;
            }
            SortHandsPai(i, false);
        }
        // Values fill slots 1 onward, so mypai must hold at most 13 values after lastpai is
        // removed.
        for (int i = 0; i < mypai.Count; i++)
        {
            AllPai[0][i + 1].PaiVal = mypai[i];
            AllPai[0][i + 1].To2D = true;
            setLaiziFlgToPai(AllPai[0][i + 1]);
        }
        // Sorting before slot 0 is written keeps the drawn tile out of the ordering, as in a
        // normal draw.
        SortHandsPai(0, false);
        if (lastpai != 0)
        {
            AllPai[0][0].PaiVal = lastpai;
            AllPai[0][0].To2D = true;
            setLaiziFlgToPai(AllPai[0][0]);
        }
        // Seat 0's tile events were turned off in Start; this call turns them back on.
        ReConnectEnable();
    }

    void ReConnectEnable()
    {
        foreach (Majiang maj in AllPai[0])
        {
            maj.EventsEnable = true;
        }
    }
    #endregion
    #region 所有的牌背景颜色设置
    /// <summary>
    /// Applies the same back color index to every tile of every seat.
    /// </summary>
    public void SetBackColor(int index)
    {
        for (byte i = 0; i < cnPlayerNum; i++)
        {
            foreach (Majiang maj in AllPai[i])
            {
                maj.BackColorIndex = index;
            }
        }
    }
    #endregion


    /// <summary>
    /// 听牌提示变色
    /// </summary>
    public void Tingpaiclick(List<byte> tingpai)
    {
        // Seat-0 tiles whose value is not in tingpai get col_TingPai, and listed ones are
        // restored. Example: tingpai {2, 5} tints every tile except the 2s and 5s, hidden slots
        // included.
        foreach (Majiang maj in MyPaiArr)
        {
            bool notListed = true;
            foreach (byte tingVal in tingpai)
            {
                if (maj.PaiVal == tingVal)
                {
                    notListed = false;
                }
            }
            if (notListed)
            {
                maj.ChangeColor(col_TingPai);
            }
            else
            {
                maj.ReColor();
            }
        }
    }

    /// <summary>
    /// 是否亮牌、停牌
    /// </summary>
    public void tingpai(byte playerindex, bool istingpaicgong)
    {
        // On success, visible tiles are tinted col2_TingPai, have Tingpai set false and are
        // deselected; otherwise they are restored with Tingpai true. Hidden tiles are restored in
        // both cases.
        for (int i = 0; i < AllPai[playerindex].Count; i++)
        {
            if (AllPai[playerindex][i].Visible)
            {
                if (istingpaicgong)
                {
                    AllPai[playerindex][i].ChangeColor(col2_TingPai);
                    AllPai[playerindex][i].Tingpai = false;
                    AllPai[playerindex][i].IsSelected = false;
                }
                else
                {
                    AllPai[playerindex][i].ReColor();
                    AllPai[playerindex][i].Tingpai = true;
                }
            }
            else
            {
                AllPai[playerindex][i].ReColor();
                AllPai[playerindex][i].Tingpai = true;
            }
        }
    }

    /// <summary>
    /// 听牌验证牌数量
    /// </summary>
    public void djtingpai(byte[] handspai)
    {
        // Turns the caller's array into a count per tile value of seat 1's visible tiles; the
        // array is cleared first and must be longer than the highest tile value. Example: two
        // visible 5s leave handspai[5] == 2.
        for (int i = 0; i < handspai.Length; i++)
        {
            handspai[i] = 0;
        }
        foreach (Majiang maj in AllPai[1])
        {
            if (maj.Visible)
            {
                handspai[maj.PaiVal]++;
            }
        }
    }

    /// <summary>
    /// Returns the live list, so a caller's changes alter that seat's hand directly.
    /// </summary>
    public List<Majiang> GetMyHandsPaiArr(int idx)
    {
        return AllPai[idx];
    }


    /// <summary>
    /// Turns every visible tile of every seat back to 3D with normal color, and turns off its
    /// events.
    /// </summary>
    public void allpai3d()
    {
        foreach (List<Majiang> hand in AllPai)
        {
            foreach (Majiang maj in hand)
            {
                if (maj.Visible)
                {
                    maj.ReColor();
                    maj.EventsEnable = false;
                    maj.To3D = true;
                }
            }
        }
    }

    /// <summary>
    /// Builds new per-seat lists of visible tile values, skipping slots whose value is 0.
    /// </summary>
    public List<byte>[] Getplayhandpai()
    {
        List<byte>[] PlayerHandpai = new List<byte>[cnPlayerNum];
        for (int i = 0; i < cnPlayerNum; i++)
        {
            PlayerHandpai[i] = new List<byte>();
            foreach (Majiang maj in AllPai[i])
            {
                if (maj.Visible && maj.PaiVal > 0)//修改过的不能=0
                    PlayerHandpai[i].Add(maj.PaiVal);
            }
        }
        return PlayerHandpai;
    }

    /// <summary>
    /// Clears the ChaHu flag on every tile of every seat, visible or not.
    /// </summary>
    public void CloseChahu()
    {
        foreach (List<Majiang> hand in AllPai)
        {
            foreach (Majiang maj in hand)
            {
                maj.ChaHu = false;
            }
        }
    }
}
