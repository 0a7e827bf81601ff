using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This has the same public methods as the other tile areas. None of the bodies change any state,
/// and FindPaiChangecol adds nothing to bianse.
/// </summary>
public class DeskPai : PaiArr {

    // Use this for initialization
    void Start() {
        
    }

    private void InitAllPos()
    {
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
    }

    /// <summary>
    /// 显示
    /// </summary>
    public void Show()
    {
    }

    /// <summary>
    /// 重连
    /// </summary>
    /// <param name="zhuangIdx">庄家索引</param>
    /// <param name="saizi">骰子索引</param>
    /// <param name="leftpai">桌子上剩余的牌数量</param>
    /// <param name="ganpai">杠牌数</param>
    /// <param name="laizi">赖子值</param>
    public void ReConncet(byte zhuangIdx, byte[] saizi, int leftpai, int ganpai, byte laizi)
    {
    }
    /// <summary>
    /// 发牌
    /// </summary>
    /// <param name="ishead">麻将牌背发牌</param>
    public void Fapai(int num, bool ishead)
    {
    }

    /// <summary>
    /// 发牌
    /// </summary>
    public void Fapai(int indx)
    {
    }

    public void SetSaiziArr(byte zhuangIdx, byte[] saizi)
    {
    }

    public void UpdateLaiziPos(bool playanim)
    {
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
    }

    public void SetBackColor(int index)
    {
    }
}
