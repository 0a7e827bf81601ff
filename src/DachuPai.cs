/*
 * Shows the tiles two players have discarded. Start builds 24 hidden tiles per player in two rows
 * of twelve. Chupai reveals the next tile at that player's DachuPoint and makes it the current
 * discard, shared statically through PaiArr. After that, either Mid2Desk moves it to its row slot,
 * or Hide takes it off the table and frees the slot. Both clear the current discard, so only the
 * first one called acts on a given tile. DachuIndex holds the next slot per player; Init resets it
 * and ReConnect rebuilds it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class DachuPai : PaiArr {

    #region 常量

    /// <summary>
    /// 显示行数
    /// </summary>
    private const int cnRowNum = 12;

    /// <summary>
    /// 显示列数
    /// </summary>
    private const int cnLineNum = 2;

    #endregion

    #region 公共字段
    /// <summary>
    /// 左下角的出牌容器
    /// </summary>
    public Transform[] DachuPoint;
    #endregion


    /// <summary>
    /// 存放打出的牌
    /// </summary>
    private List<Majiang>[] AllPai = new List<Majiang>[cnLineNum];

    /// <summary>
    /// 牌的位置
    /// </summary>
    private Vector3[] allPaiPos = new Vector3[cnLineNum * cnRowNum];

    /// <summary>
    /// 打牌位置索引
    /// </summary>
    private byte[] DachuIndex = new byte[cnLineNum];

    // Use this for initialization
    void Start () {
        for (int i = 0; i < cnLineNum; i++)
        {
            AllPai[i] = new List<Majiang>();
            DachuIndex[i] = 0;
        }
        InitAllPos();
        for (int i = 0; i < cnLineNum; i++)
        {
            // j picks one of two rows and k one of twelve columns, so each player gets 24 tiles,
            // sharing the same local positions under their own KeyPoint.
            for (int j = 0; j < cnLineNum; j++)
            {
                for (int k = 0; k < cnRowNum; k++)
                {
                    int local_index = j * cnRowNum + k;
                    GameObject go = Instantiate(PrefPai) as GameObject;
                    go.transform.parent = KeyPoint[i];
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.localPosition = allPaiPos[local_index];

                    Majiang majiang = go.GetComponent<Majiang>();
                    majiang.LocalPos = majiang.transform.localPosition;
                    majiang.Visible = false;
                    AllPai[i].Add(majiang);
                }
            }
        }
    }

    private void InitAllPos()
    {
        for (int i = 0; i < cnLineNum; i++)
        {
            for (int j = 0; j < cnRowNum; j++)
            {
                int index = i * cnRowNum + j;
                // Columns advance along xoffset and the second row sits one zoffset further on.
                // Index 13 is at xoffset + zoffset, plus a shift of up to 3% of zoffset drawn
                // once.
                allPaiPos[index] = xoffset * j + zoffset * i;
                allPaiPos[index] += zoffset * Random.Range(-1f, 1f) * 0.03f;
            }
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < cnLineNum; i++)
        {
            DachuIndex[i] = 0;
        }
        // Also clears the discard shared through PaiArr, so Mid2Desk, Hide and CpgPai's animation
        // find no current discard from the previous round.
        currDachupai = null;
        for (int i = 0; i < cnLineNum; i++)
        {
            foreach (var item in AllPai[i])
            {
                item.Init();
            }
        }
    }

    /// <summary>
    /// 重连
    /// </summary>
    /// <param name="DacPai">打出的牌索引</param>
    /// <param name="player">哪个玩家在出牌</param>
    public void ReConnect(List<byte>[] DacPai, byte player)
    {
        for (int i = 0; i < cnLineNum; i++)
        {
            // The player now discarding gets all but the last tile restored in place. The last
            // tile goes through Chupai, so it reappears at DachuPoint as the current discard and
            // the index ends at Count. This player's list must not be empty.
            if (player == i)
            {
                DachuIndex[i] = (byte)(DacPai[i].Count - 1);
                for (int j = 0; j < DacPai[i].Count - 1; j++)
                {
                    AllPai[i][j].Visible = true;
                    AllPai[i][j].PaiVal = DacPai[i][j];
                    PaiArr.setLaiziFlgToPai(AllPai[i][j]);
                }
                Chupai(player, DacPai[player][DacPai[i].Count - 1]);
            }
            else
            {
                // Every other player gets all tiles restored directly in their slots, with no
                // current-discard state.
                DachuIndex[i] = (byte)DacPai[i].Count;
                for (int j = 0; j < DacPai[i].Count; j++)
                {
                    AllPai[i][j].Visible = true;
                    AllPai[i][j].PaiVal = DacPai[i][j];
                    PaiArr.setLaiziFlgToPai(AllPai[i][j]);
                }
            }
        }
    }

    /// <summary>
    /// 出牌
    /// </summary>
    public void Chupai(byte playerIndex, byte val)
    {
        // Fills the slot at DachuIndex. For example, a player's fourth discard uses slot 3, the
        // first row's fourth column, and leaves the index at 4.
        AllPai[playerIndex][DachuIndex[playerIndex]].Visible = true;
        AllPai[playerIndex][DachuIndex[playerIndex]].PaiVal = val;
        // Position and scale are overridden from DachuPoint, so the tile sits away from its row
        // slot until Mid2Desk moves it back to LocalPos.
        AllPai[playerIndex][DachuIndex[playerIndex]].transform.position = DachuPoint[playerIndex].transform.position;
        AllPai[playerIndex][DachuIndex[playerIndex]].transform.localScale = DachuPoint[playerIndex].transform.localScale;

        currDachupai = AllPai[playerIndex][DachuIndex[playerIndex]];
        // Owner tells Hide which player's index to step back.
        currDachupai.Owner = playerIndex;
        EffectHelper.Self.ShowCurrDachu(currDachupai.transform);
        setLaiziFlgToPai(currDachupai);
        DachuIndex[playerIndex]++;
    }

    /// <summary>
    /// 效果移动到中间点
    /// </summary>
    public void Mid2Desk()
    {
        if (PaiArr.CurrDachupai != null)
        {
            // Moves the tile to its stored row position at unit scale over 0.4 seconds; the sound
            // waits 0.25 seconds.
            PaiArr.CurrDachupai.MoveTo(PaiArr.CurrDachupai.LocalPos, new Vector3(1, 1, 1), 0.4f);
            StartCoroutine(PlaySound());
        }
        // The current discard is cleared and the effect hidden even when there was no current
        // discard.
        currDachupai = null;
        EffectHelper.Self.HideCurrDachu();
    }

    private IEnumerator PlaySound()
    {
        yield return new WaitForSeconds(0.25f);
        SoundHelper.Self.PlaySound("dapai", SoundType.majiangSound);
    }

    /// <summary>
    /// 将打出的牌藏起来
    /// </summary>
    public void Hide()
    {
        if (PaiArr.CurrDachupai != null)
        {
            byte owner = PaiArr.CurrDachupai.Owner;
            // Stepping the owner's index back means that player's next Chupai reuses the slot just
            // emptied.
            DachuIndex[owner]--;
            if (DachuIndex[owner] < 0)
            {
                DachuIndex[owner] = 0;
            }
            // The tile is reset and hidden and the shared current discard is cleared, so a later
            // Mid2Desk finds nothing to move.
            PaiArr.CurrDachupai.ReColor();
            PaiArr.CurrDachupai.PaiVal = 0;
            PaiArr.CurrDachupai.Visible = false;
            PaiArr.currDachupai = null;
            EffectHelper.Self.HideCurrDachu();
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
            foreach (var item in AllPai[i])
            {
                if (item.Visible && item.PaiVal == val)
                {
                    bianse.Add(item);
                }
            }
        }
    }

    public void SetBackColor(int index)
    {
        for (int i = 0; i < cnLineNum; i++)
        {
            foreach (var item in AllPai[i])
            {
                item.BackColorIndex = index;
            }
        }
    }
}
