/*
 * Keeps the flower-replacement tiles (补花区) for two players. Start builds eight hidden tiles per
 * player under that player's KeyPoint, placed by InitAllPos. ShowOper then reveals the tiles one
 * at a time, in order, as values arrive. BuhuaIndex holds the next slot to fill for each player;
 * Init resets it and ReConnect restores it along with the tiles. GetPlayerPai, FindPaiChangecol
 * and SetBackColor only read or restyle tiles that already exist, so Start must have run before
 * any of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuhuaPai : PaiArr {

    #region 常量
    /// <summary>
    /// 显示行数
    /// </summary>
    private const int cnRowNum = 4;

    /// <summary>
    /// 显示列数
    /// </summary>
    private const int cnLineNum = 2;

    #endregion

    /// <summary>
    /// 补花区的麻将（每个玩家一个）
    /// </summary>
    private List<Majiang>[] AllPai = new List<Majiang>[cnLineNum];

    /// <summary>
    /// 补花区麻将的位置
    /// </summary>
    private Vector3[] allPaiPos = new Vector3[cnLineNum * cnRowNum];

    /// <summary>
    /// 补花位置索引
    /// </summary>
    private byte[] BuhuaIndex = new byte[cnLineNum];


    void Start()
    {
        for (int i = 0; i < cnLineNum; i++)
        {
            AllPai[i] = new List<Majiang>();
            BuhuaIndex[i] = 0;
        }
        InitAllPos();
        // The j loop runs over cnLineNum, which is two rows, and k over four columns, giving eight
        // tiles per player. Both players use the same local positions, each under their own
        // KeyPoint.
        for (int i = 0; i < cnLineNum; i++)
        {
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
                // Columns run backwards along xoffset, and the second row steps back by zoffset.
                // Index 0 lands at 3 xoffset, index 3 at the origin, and index 4 at 3 xoffset
                // minus zoffset.
                allPaiPos[index] = xoffset * (cnRowNum - j - 1) - zoffset * i;
                // Adds a random shift of up to 3% of zoffset in either direction. It is drawn
                // once, in Start, so each slot keeps the same shifted position across rounds.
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
            BuhuaIndex[i] = 0;
        }
        for (int i = 0; i < cnLineNum; i++)
        {
            foreach (var item in AllPai[i])
            {
                item.Init();
            }
        }
    }

    /// <summary>
    /// 获取指定玩家最远处的麻将
    /// </summary>
    /// <param name="playerindex">玩家索引号</param>
    public Majiang GetFarPai(byte playerindex)
    {
        // Scans only slots 3 down to 0, the first row, and returns the highest-numbered visible
        // tile. If none is visible it returns slot 0, which is then a hidden tile.
        for (int i = cnRowNum - 1; i > -1; i--)
        {
            if (AllPai[playerindex][i].Visible)
            {
                return AllPai[playerindex][i];
            }
        }
        return AllPai[playerindex][0];
    }

    /// <summary>
    /// 获取玩家的补花麻将牌列表
    /// </summary>
    /// <param name="playerindex">玩家索引</param>
    public List<byte> GetPlayerPai(byte playerindex)
    {
        // Always returns eight entries, one per slot in order, with 0 standing for a hidden slot
        // so callers can keep track of positions.
        List<byte> list = new List<byte>();
        foreach (var item in AllPai[playerindex])
        {
            if (item.Visible)
            {
                list.Add(item.PaiVal);
            }
            else
            {
                list.Add(0);
            }
        }
        return list;
    }

    /// <summary>
    /// 显示动作
    /// </summary>
    public void ShowOper(byte playerIndex, PaiOper oper, byte val)
    {
        // The oper argument is not consulted. Once all eight slots are used, the call is ignored.
        if (BuhuaIndex[playerIndex] > AllPai[playerIndex].Count - 1)
        {
            return;
        }
        // If the slot at the index is already visible, nothing is revealed, no sound plays and the
        // index stays where it is.
        if (!AllPai[playerIndex][BuhuaIndex[playerIndex]].Visible)
        {
            SoundHelper.Self.PlaySound("gangpai", SoundType.effectSound);
            AllPai[playerIndex][BuhuaIndex[playerIndex]].Visible = true;
            AllPai[playerIndex][BuhuaIndex[playerIndex]].PaiVal = val;
            AllPai[playerIndex][BuhuaIndex[playerIndex]].Owner = playerIndex;
            setLaiziFlgToPai(AllPai[playerIndex][BuhuaIndex[playerIndex]]);
            BuhuaIndex[playerIndex]++;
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

    /// <summary>
    /// 重连
    /// </summary>
    /// <param name="buhua">每个玩家的补花牌</param>
    public void ReConnect(List<byte>[] buhua)
    {
        for (int i = 0; i < cnLineNum; i++)
        {
            // Each list may hold at most eight values, the number of tiles built per player. Slots
            // beyond the restored count are left as they were, and Owner is not set here as it is
            // in ShowOper.
            BuhuaIndex[i] = (byte)buhua[i].Count;
            for (int j = 0; j < buhua[i].Count; j++)
            {
                AllPai[i][j].Visible = true;
                AllPai[i][j].PaiVal = buhua[i][j];
                setLaiziFlgToPai(AllPai[i][j]);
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
