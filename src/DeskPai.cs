using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The wall: 144 face-down tiles in stacks of two, half under each KeyPoint. Tiles are taken from
/// the head forward and from the tail backward; the turned pizi lies face up at the tail end.
/// </summary>
public class DeskPai : PaiArr {

    private const int cnPaiNum = 144;
    private const int cnSidePaiNum = cnPaiNum / cnPlayerNum;

    private List<Majiang> AllPai = new List<Majiang>();
    private Vector3[] allPaiPos = new Vector3[cnSidePaiNum];
    private int headIndex = 0;
    private int tailIndex = cnPaiNum - 1;
    private byte laiziVal = 0;
    private Majiang laiziPai = null;

    // Use this for initialization
    void Start() {
        InitAllPos();
        for (int i = 0; i < cnPlayerNum; i++)
        {
            for (int k = 0; k < cnSidePaiNum; k++)
            {
                GameObject go = Instantiate(PrefPai) as GameObject;
                go.transform.parent = KeyPoint[i];
                go.transform.localRotation = Quaternion.identity;
                go.transform.localPosition = allPaiPos[k];

                Majiang majiang = go.GetComponent<Majiang>();
                majiang.LocalPos = majiang.transform.localPosition;
                majiang.TurnRound = true;
                majiang.Visible = false;
                AllPai.Add(majiang);
            }
        }
    }

    private void InitAllPos()
    {
        for (int k = 0; k < cnSidePaiNum; k++)
        {
            // Two tiles a stack: the even one on top.
            allPaiPos[k] = xoffset * (k / 2) + yoffset * (1 - k % 2);
            allPaiPos[k] += zoffset * Random.Range(-1f, 1f) * 0.03f;
        }
    }

    // Hides count shown tiles, walking from index by step around the wall; returns where it stopped.
    private int take(int index, int step, int count)
    {
        for (int n = 0; n < cnPaiNum && count > 0; n++)
        {
            Majiang mj = AllPai[index];
            index = (index + step + cnPaiNum) % cnPaiNum;
            if (mj.Visible)
            {
                mj.TurnRound = true;
                mj.Visible = false;
                count--;
            }
        }
        return index;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        headIndex = 0;
        tailIndex = cnPaiNum - 1;
        laiziVal = 0;
        laiziPai = null;
        foreach (var item in AllPai)
        {
            item.Init();
            item.TurnRound = true;
        }
    }

    /// <summary>
    /// 显示
    /// </summary>
    public void Show()
    {
        foreach (var item in AllPai)
        {
            item.Visible = true;
        }
    }

    /// <summary>
    /// 重连
    /// </summary>
    /// <param name="zhuangIdx">庄家索引</param>
    /// <param name="saizi">骰子索引</param>
    /// <param name="leftpai">桌子上剩余的牌数量</param>
    /// <param name="ganpai">杠牌数</param>
    /// <param name="laizi">赖子值</param>
    public void ReConnect(byte zhuangIdx, byte[] saizi, int leftpai, int ganpai, byte laizi)
    {
        Show();
        SetSaiziArr(zhuangIdx, saizi);
        // The face-up pizi stays shown beside the leftpai tiles still to draw.
        Fapai(cnPaiNum - leftpai - ganpai - (laizi != 0 ? 1 : 0), true);
        Fapai(ganpai, false);
        if (laizi != 0)
        {
            ShowLaizi(laizi);
        }
    }

    /// <summary>
    /// 翻出皮子，放在牌尾
    /// </summary>
    public void ShowLaizi(byte pizi)
    {
        laiziVal = pizi;
        UpdateLaiziPos(false);
    }
    /// <summary>
    /// 发牌
    /// </summary>
    /// <param name="ishead">麻将牌背发牌</param>
    public void Fapai(int num, bool ishead)
    {
        if (ishead)
            headIndex = take(headIndex, 1, num);
        else
            tailIndex = take(tailIndex, -1, num);
    }

    /// <summary>
    /// 发牌
    /// </summary>
    public void Fapai(int indx)
    {
        take((headIndex + indx) % cnPaiNum, 1, 1);
    }

    public void SetSaiziArr(byte zhuangIdx, byte[] saizi)
    {
        // The dice count round from the dealer's side to pick the side, and along it the stack
        // where the wall breaks; the tail is the tile before the head.
        int sum = saizi[0] + saizi[1];
        int side = (zhuangIdx + sum + 1) % cnPlayerNum;
        headIndex = side * cnSidePaiNum + (sum * 2) % cnSidePaiNum;
        tailIndex = (headIndex + cnPaiNum - 1) % cnPaiNum;
    }

    public void UpdateLaiziPos(bool playanim)
    {
        if (laiziVal == 0)
            return;
        if (laiziPai != null)
            laiziPai.TurnRound = true;
        // The last shown tile from the tail end.
        laiziPai = null;
        for (int n = 0, i = tailIndex; n < cnPaiNum; n++, i = (i + cnPaiNum - 1) % cnPaiNum)
        {
            if (AllPai[i].Visible)
            {
                laiziPai = AllPai[i];
                break;
            }
        }
        if (laiziPai != null)
        {
            laiziPai.PaiVal = laiziVal;
            laiziPai.TurnRound = false;
        }
    }

    /// <summary>
    /// 分发剩余桌牌
    /// </summary>
    public void SetLeftPai(List<byte> DeskPai) 
    {
        // The coroutine yields once and then ends.
        StartCoroutine(FenLeftPai(DeskPai));
    }


    private IEnumerator FenLeftPai(List<byte> DeskPai)
    {
     yield return 1;
    }


    /// <summary>
    /// 查找所有指定值的麻将
    /// </summary>
    /// <param name="val">麻将值</param>
    public void FindPaiChangecol(List<Majiang> bianse, byte val)
    {
        if (laiziPai != null && laiziPai.Visible && laiziPai.PaiVal == val)
        {
            bianse.Add(laiziPai);
        }
    }

    public void SetBackColor(int index)
    {
        foreach (var item in AllPai)
        {
            item.BackColorIndex = index;
        }
    }
}
