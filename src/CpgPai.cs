/*
 * Shows two players' chi, peng and gang melds. Start gives every player four PlayerOper slots of
 * four tiles each, positioned by InitAllPos. ShowOper fills the first empty slot, or upgrades a
 * matching peng into an added kong. PlayerOper does the per-slot work: it sets tile values,
 * visibility and TurnRound, animates from the current discard held statically in PaiArr, tags
 * laizi tiles, and records the operation in its oper field, which is how CpgPai tells free slots
 * from used ones. ReConnect rebuilds state by replaying operations through ShowOper, and
 * SetLeftPai later fills in the values of player 1's concealed kongs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CpgPai : PaiArr {

    #region 常量
    /// <summary>
    /// 一个吃碰杠动作显示几张麻将
    /// </summary>
    private const int cnOperNum = 4;

    /// <summary>
    /// 玩家数
    /// </summary>
    private const int cnLineNum = 2;

    #endregion

    /// <summary>
    /// Extra gap between consecutive meld groups, equal to half a tile step.
    /// </summary>
    private readonly Vector3 Oper_width = 0.5f * xoffset;

    /// <summary>
    /// 吃碰杠麻将
    /// </summary>
    private List<PlayerOper>[] AllOper = new List<PlayerOper>[cnLineNum];

    /// <summary>
    /// 吃碰杠麻将的位置
    /// </summary>
    private Vector3[] allPaiPos = new Vector3[2 * 2 * cnOperNum];

    /// <summary>
    /// 麻将位置索引
    /// </summary>
    private List<int> PaiIndex = new List<int>();

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < AllOper.Length; i++)
        {
            AllOper[i] = new List<PlayerOper>();
        }
        InitAllPos();
        for (int i = 0; i < cnLineNum; i++)
        {
            for (int j = 0; j < cnOperNum; j++)
            {
                PlayerOper po = new PlayerOper();
                AllOper[i].Add(po);

                // Every slot gets four tiles, even for three-tile melds; the fourth stays hidden
                // until a gang.
                for (int k = 0; k < cnOperNum; k++)
                {
                    int local_index = j * cnOperNum + k;
                    GameObject go = Instantiate(PrefPai) as GameObject;
                    go.transform.parent = KeyPoint[i];
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.localPosition = allPaiPos[local_index];

                    Majiang majiang = go.GetComponent<Majiang>();
                    majiang.LocalPos = majiang.transform.localPosition;
                    AllOper[i][j].paiArr[k] = majiang;
                    AllOper[i][j].paiArr[k].Visible = false;
                }
                // Init marks the slot as free (OPER_NULL) before it is used.
                po.Init();
            }
        }
    }

    private void InitAllPos()
    {
        for (int i = 0; i < cnOperNum; i++)
        {
            for (int j = 0; j < cnOperNum; j++)
            {
                int index = i * cnOperNum + j;
                // The fourth tile of a group is placed at the second tile's already computed,
                // already shifted position, moved by minus yoffset.
                if (j == 3)
                {
                    allPaiPos[index] = allPaiPos[index - 2] - yoffset;
                }
                else
                {
                    // Group i starts 3.5 i tile steps along xoffset. For group 1, tiles 0 to 2
                    // land at 3.5, 4.5 and 5.5 xoffset.
                    allPaiPos[index] = xoffset * (i * 3 + j) + Oper_width * i;
                }
                // Random shift of up to 3% of zoffset, drawn once, so the layout stays fixed
                // afterwards.
                allPaiPos[index] += zoffset * Random.Range(-1f, 1f) * 0.03f;
            }
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        foreach (var item in AllOper)
        {
            foreach (var poitem in item)
            {
                poitem.Init();
            }
        }
    }

    /// <summary>
    /// 查找所有指定值的麻将
    /// </summary>
    /// <param name="val">麻将值</param>
    public void FindPaiChangecol(List<Majiang> bianse, byte val)
    {
        for (int i = 0; i < cnLineNum; i++)
        {
            for (int j = 0; j < cnOperNum; j++)
            {
                if (AllOper[i][j] != null)
                {
                    // Concealed kongs contribute tiles only while GameRun.Self.flgTingpaiqian0 is
                    // set; otherwise none of their four tiles is collected. Every other meld adds
                    // each visible tile whose value matches.
                    if (AllOper[i][j].oper == PaiOper.OPER_AGANG)
                    {
                        if (GameRun.Self.flgTingpaiqian0)
                        {
                            //如果是暗杠并且听牌前0刻，则4张全部变色
                            for (int x = 0; x < cnOperNum; x++)
                            {
                                if (AllOper[i][j].paiArr[x].Visible && AllOper[i][j].paiArr[x].PaiVal == val)
                                {
                                    bianse.Add(AllOper[i][j].paiArr[x]);
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int x = 0; x < cnOperNum; x++)
                        {
                            if (AllOper[i][j].paiArr[x].Visible && AllOper[i][j].paiArr[x].PaiVal == val)
                            {
                                bianse.Add(AllOper[i][j].paiArr[x]);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 显示一个截操作
    /// </summary>
    /// <param name="playerIndex">发出操作的玩家</param>
    /// <param name="oper">操作类型</param>
    /// <param name="val">对应的牌</param>
    public void ShowOper(byte playerIndex, PaiOper oper, byte val)
    {
        float anim_time = 0.3f;
        // New melds take the first slot whose oper is OPER_NULL. When all four slots are used, the
        // meld is not shown, though the sound still plays.
        if (oper == PaiOper.OPER_CHI_L || oper == PaiOper.OPER_CHI_M ||
            oper == PaiOper.OPER_CHI_R || oper == PaiOper.OPER_PENG ||
            oper == PaiOper.OPER_MGANG || oper == PaiOper.OPER_AGANG)
        {
            for (int i = 0; i < AllOper[playerIndex].Count; i++)
            {
                if (AllOper[playerIndex][i].oper == PaiOper.OPER_NULL)
                {
                    AllOper[playerIndex][i].ShowOper(playerIndex, oper, val, anim_time);
                    break;
                }
            }
        }
        else if (oper == PaiOper.OPER_BGANG)
        {
            // An added kong (OPER_BGANG) needs an existing peng of the same value, found by
            // checking its first tile. Without one, nothing changes on the table.
            for (int i = 0; i < AllOper[playerIndex].Count; i++)
            {
                if (AllOper[playerIndex][i].oper == PaiOper.OPER_PENG && AllOper[playerIndex][i].paiArr[0].PaiVal == val)
                {
                    AllOper[playerIndex][i].ShowOper(playerIndex, oper, val, anim_time);
                    // After the upgrade, PaiArr.CurrDachupai points at the newly shown fourth
                    // tile.
                    currDachupai = AllOper[playerIndex][i].paiArr[PlayerOper.cnOpersiteNum - 1];
                    break;
                }
            }
        }
        // Started for every oper; PlaySound stays silent for the kinds it does not list.
        StartCoroutine(PlaySound(oper, anim_time));
    }

    private IEnumerator PlaySound(PaiOper oper, float time)
    {
        if (oper == PaiOper.OPER_CHI_L || oper == PaiOper.OPER_CHI_M ||
           oper == PaiOper.OPER_CHI_R || oper == PaiOper.OPER_PENG ||
           oper == PaiOper.OPER_MGANG)
        {
            SoundHelper.Self.PlaySound("effChi", SoundType.effectSound);
            // With anim_time 0.3, the second sound follows the first after 0.25 seconds, just
            // before the 0.3-second tile move ends.
            yield return new WaitForSeconds(time - 0.05f);
            SoundHelper.Self.PlaySound("daopu", SoundType.majiangSound);
        }
        else if (oper == PaiOper.OPER_AGANG)
        {
            SoundHelper.Self.PlaySound("daopu", SoundType.majiangSound);
        }
        else if (oper == PaiOper.OPER_BGANG)
        {
            SoundHelper.Self.PlaySound("dapai", SoundType.majiangSound);  //播放补杠音效
        }
    }

    /// <summary>
    /// 重连
    /// </summary>
    /// <param name="operarr">动作的牌索引</param>
    /// <param name="opertype">动作类型</param>
    public void ReConnect(List<byte>[] operarr, List<PaiOper>[] opertype)
    {
        for (int i = 0; i < cnLineNum; i++)
        {
            for (int j = 0; j < opertype[i].Count; j++)
            {
                // Operations replay in list order through the full ShowOper path, animations and
                // sounds included. A BGANG entry therefore only lands if its peng came earlier in
                // the list, and operarr[i] must be at least as long as opertype[i].
                ShowOper((byte)i, opertype[i][j], operarr[i][j]);
            }
        }
    }

    /// <summary>
    /// 获取玩家碰杠相关麻将牌列表
    /// </summary>
    /// <param name="playerindex">玩家索引</param>
    public List<byte> GetPlayerPai(byte playerindex)
    {
        // Sixteen entries per player, four per slot in slot order, with 0 for a hidden tile. A
        // peng therefore appears as value, value, value, 0.
        List<byte> list = new List<byte>();
        foreach (var item in AllOper[playerindex])
        {
            for (int i = 0; i < cnOperNum; i++)
            {
                if (item.paiArr[i].Visible)
                {
                    list.Add(item.paiArr[i].PaiVal);
                }
                else
                {
                    list.Add(0);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Works only on player 1's slots and does nothing for an empty list. Values are used one per
    /// concealed-kong slot in slot order, so PlayeragangPai must list them in the order
    /// GetAngangIndex reports slots; extra values are ignored.
    /// </summary>
    public void SetLeftPai(List<byte> PlayeragangPai)
    {
        int PlayerindexAgangTotalnum = PlayeragangPai.Count;
        if (PlayerindexAgangTotalnum < 1)
        {
            return;
        }
        int revealed = 0;
        for (byte index = 0; index < cnOperNum; index++)
        {
            if (AllOper[1][index].oper == PaiOper.OPER_AGANG && revealed < PlayerindexAgangTotalnum)        //要是杠
            {
                for (byte k = 0; k < cnOperNum; k++)
                {
                    AllOper[1][index].paiArr[k].PaiVal = PlayeragangPai[revealed];
                    AllOper[1][index].paiArr[k].TurnRound = true;
                    // The fourth tile ends with TurnRound cleared while the first three keep it
                    // set, the same pattern ShowOper gives player 0's concealed kong.
                    if (k == (cnOperNum - 1))
                    {
                        AllOper[1][index].paiArr[k].TurnRound = false;
                    }
                }
                revealed++;
            }
        }
    }

    /// <summary>
    /// Returns the slot numbers, 0 to 3 in ascending order, that hold a concealed kong for the
    /// player.
    /// </summary>
    public List<byte> GetAngangIndex(byte playerIndex)
    {
        List<byte> angang = new List<byte>();
        for (byte slot = 0; slot < cnOperNum; slot++)
        {
            if (AllOper[playerIndex][slot].oper == PaiOper.OPER_AGANG)        //要是杠
            {
                angang.Add(slot);
            }
        }
        return angang;
    }

    public void SetBackColor(int index)
    {
        for (int i = 0; i < cnLineNum; i++)
        {
            for (int j = 0; j < cnOperNum; j++)
            {
                for (int k = 0; k < cnOperNum; k++)
                {
                    AllOper[i][j].paiArr[k].BackColorIndex = index;
                }
            }
        }
    }
}

/// <summary>
/// 玩家的吃碰杠
/// </summary>
public class PlayerOper
{
    /// <summary>
    /// Tiles per slot; three-tile melds leave the last one hidden.
    /// </summary>
    public const int cnOpersiteNum = 4;

    /// <summary>
    /// 操作类型
    /// </summary>
    public PaiOper oper;

    /// <summary>
    /// 吃碰杠等显示的牌
    /// </summary>
    public Majiang[] paiArr = new Majiang[cnOpersiteNum];

    /// <summary>
    /// Fills the tiles for one operation, then animates and marks laizi tiles. The oper field is
    /// written last, so CpgPai sees the slot as free until this method finishes.
    /// </summary>
    public void ShowOper(byte playerIndex, PaiOper oper, byte val, float time)
    {
        switch (oper)
        {
            case PaiOper.OPER_CHI_L:
                for (byte i = 0; i < cnOpersiteNum - 1; i++)
                {
                    paiArr[i].Visible = true;
                }
                // With val 5, the claimed tile sits in slot 0, giving 5, 6, 7.
                paiArr[0].PaiVal = val;
                paiArr[1].PaiVal = (byte)(val + 1);
                paiArr[2].PaiVal = (byte)(val + 2);
                break;
            case PaiOper.OPER_CHI_M:
                for (byte i = 0; i < cnOpersiteNum - 1; i++)
                {
                    paiArr[i].Visible = true;
                }
                // With val 5, this gives 6, 5, 7, with the claimed tile in the middle position.
                paiArr[0].PaiVal = (byte)(val + 1);
                paiArr[1].PaiVal = val;
                paiArr[2].PaiVal = (byte)(val + 2);
                break;
            case PaiOper.OPER_CHI_R:
                for (byte i = 0; i < cnOpersiteNum - 1; i++)
                {
                    paiArr[i].Visible = true;
                }
                // With val 5, this gives 7, 5, 6.
                paiArr[0].PaiVal = (byte)(val + 2);
                paiArr[1].PaiVal = val;
                paiArr[2].PaiVal = (byte)(val + 1);
                break;
            // Three tiles of val. Slot 3 keeps whatever Init left there until an added kong fills
            // it.
            case PaiOper.OPER_PENG:
                for (byte i = 0; i < cnOpersiteNum - 1; i++)
                {
                    paiArr[i].Visible = true;
                    paiArr[i].PaiVal = val;
                }
                break;
            case PaiOper.OPER_MGANG:
                for (byte i = 0; i < cnOpersiteNum; i++)
                {
                    paiArr[i].Visible = true;
                    paiArr[i].PaiVal = val;
                }
                break;
            // All four tiles get TurnRound. Only the fourth has it cleared, and only for player 0
            // or while GameRun.Self.flgTingpaiqian0 is set.
            case PaiOper.OPER_AGANG:
                for (byte i = 0; i < cnOpersiteNum; i++)
                {
                    paiArr[i].Visible = true;
                    paiArr[i].TurnRound = true;
                    paiArr[i].PaiVal = val;
                }
                if (playerIndex == 0 || GameRun.Self.flgTingpaiqian0)
                {
                    paiArr[3].TurnRound = false;
                }
                break;
            case PaiOper.OPER_BGANG:
                // Only the fourth tile changes; the three peng tiles keep their values and
                // visibility.
                paiArr[3].Visible = true;
                paiArr[3].PaiVal = val;
                break;
            default:
                break;
        }
        ShowOperAnim(time);
        // Laizi flags go to every visible tile. The exception is concealed kongs, where only
        // player 0's fourth tile is flagged; the call repeats on each of the four passes.
        for (byte i = 0; i < cnOpersiteNum; i++)
        {
            if (oper != PaiOper.OPER_AGANG)
            {
                if (paiArr[i].Visible)
                {
                    PaiArr.setLaiziFlgToPai(paiArr[i]);
                }
            }
            else if (playerIndex == 0)  //暗杠设置杠牌
            {
                PaiArr.setLaiziFlgToPai(paiArr[3]);
            }
        }
        this.oper = oper;
    }

    /// <summary>
    /// 显示动作动画
    /// </summary>
    private void ShowOperAnim(float time)
    {
        // Only the first visible tile whose value equals the current discard's moves, using the
        // discard's transform and its own, over time seconds. With no current discard, nothing
        // animates.
        if (PaiArr.CurrDachupai != null)
        {
            for (byte i = 0; i < cnOpersiteNum; i++)
            {
                if (paiArr[i].Visible && paiArr[i].PaiVal == PaiArr.CurrDachupai.PaiVal)
                {
                    paiArr[i].MoveTo(PaiArr.CurrDachupai.transform, paiArr[i].transform, time);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // Clearing the operation lets CpgPai.ShowOper treat the slot as free again.
        oper = PaiOper.OPER_NULL;
        foreach (var item in paiArr)
        {
            item.Init();
        }
    }
}
