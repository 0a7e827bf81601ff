/*
 * Holds shared layout offsets, highlight colors and the tile most recently played, plus a helper
 * that lights a tile's glow when its value matches an entry in GameRun.Self.LaiziArr.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 定义牌的三维坐标位移变量
/// </summary>



public class PaiArr : MonoBehaviour
{
    public Transform[] KeyPoint;
    public GameObject PrefPai;//放置一张牌的预设；
    public const int cnPlayerNum = 2;
    public const bool flgInitRndPos = true;//初始牌堆位置随机打开与关闭
    public static readonly Vector3 xoffset = new Vector3(0.3f, 0, 0);
    public static readonly Vector3 yoffset = new Vector3(0, 0.22f, 0);
    public static readonly Vector3 zoffset = new Vector3(0, 0, 0.4f);

    public static readonly Color32 col_SamePai = new Color32(0, 231, 223, 255);
    public static readonly Color32 col_OperPai = new Color32(255, 245, 93, 255);
    public static readonly Color32 col_TingPai = new Color32(150, 150, 150, 255);
    public static readonly Color32 col2_TingPai = new Color32(125, 125, 125, 255);

    /// <summary>
    /// Protected so derived classes can set it; SoundHelper treats a non-null value as a played
    /// tile when choosing the hu call.
    /// </summary>
    protected static Majiang currDachupai = null;

    public static Majiang CurrDachupai
    {
        get { return PaiArr.currDachupai; }
    }
    public static void setLaiziFlgToPai(Majiang pai)
    {
        // Stops at the first match; a tile with no match keeps whatever glow state it already had.
        foreach (var laizi in GameRun.Self.LaiziArr)
        {
            if (pai.PaiVal == laizi)
            {
                pai.PlayShaoguang = true;
                break;
            }
        }
    }
}
