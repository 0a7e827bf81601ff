using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Turns the two 64-bit pattern masks of a winning hand into a list of named items with point
/// values, and builds the score animation lines. FIX_* bits go in the "other" mask and HTY_* bits
/// in the "type" mask, so the same bit value can mean different patterns in each.
/// </summary>
public class RETSuanfen{
    /// <summary>
    /// Each constant is a single bit. FIX_* uses the top 21 bits (bit 63 down to bit 43) and HTY_*
    /// uses bit 63 down to bit 21. The decimal literals are those same powers of two, for example
    /// 576460752303423488 = 0x0800000000000000.
    /// </summary>
    public const ulong FIX_BXGHAI = 0x8000000000000000;
    public const ulong FIX_BWDAN = 0x4000000000000000;
    public const ulong FIX_FYSE = 0x2000000000000000;
    public const ulong FIX_TIANHU = 0x1000000000000000;
    public const ulong FIX_DIHU = 576460752303423488;
    public const ulong FIX_QINGYISE = 288230376151711744;
    public const ulong FIX_RENHU = 144115188075855872;
    public const ulong FIX_TIANTING = 72057594037927936;
    public const ulong FIX_DY5 = 36028797018963968;
    public const ulong FIX_XY5 = 18014398509481984;
    public const ulong FIX_HDLYUE = 9007199254740992;
    public const ulong FIX_HDMYU = 4503599627370496;
    public const ulong FIX_GANGKAI = 2251799813685248;
    public const ulong FIX_QIANGGANG = 1125899906842624;
    public const ulong FIX_JUEZHANG = 562949953421312;
    public const ulong FIX_MENQING = 281474976710656;
    public const ulong FIX_NO19F = 140737488355328;
    public const ulong FIX_TINGPAI = 70368744177664;
    public const ulong FIX_ZIMO = 35184372088832;
    public const ulong FIX_DIANPAO = 17592186044416;
    public const ulong FIX_HUA = 8796093022208;
    public const ulong HTY_DSXI = 0x8000000000000000;
    public const ulong HTY_DSYUAN = 0x4000000000000000;
    public const ulong HTY_JLBDEBF = 0x2000000000000000;
    public const ulong HTY_4GANG = 0x1000000000000000;
    public const ulong HTY_LQDUI = 576460752303423488;
    public const ulong HTY_XSXI = 288230376151711744;
    public const ulong HTY_XSYUAN = 144115188075855872;
    public const ulong HTY_4ANKE = 72057594037927936;
    public const ulong HTY_YSSLHUI = 36028797018963968;
    public const ulong HTY_YS4TSHUN = 18014398509481984;
    public const ulong HTY_YS4JGAO = 9007199254740992;
    public const ulong HTY_YS4BGAO = 4503599627370496;
    public const ulong HTY_3GANG = 2251799813685248;
    public const ulong HTY_HUN19 = 1125899906842624;
    public const ulong HTY_QDUI = 562949953421312;
    public const ulong HTY_YS3TSHUN = 281474976710656;
    public const ulong HTY_YS3JGAO = 140737488355328;
    public const ulong HTY_YS3BGAO = 70368744177664;
    public const ulong HTY_QINGLONG = 35184372088832;
    public const ulong HTY_3ANKE = 17592186044416;
    public const ulong HTY_3FENGKE = 8796093022208;
    public const ulong HTY_PPH = 0x40000000000;
    public const ulong HTY_HYSE = 0x20000000000;
    public const ulong HTY_QQREN = 0x10000000000;
    public const ulong HTY_2ANGANG = 0x8000000000;
    public const ulong HTY_2JIANKE = 0x4000000000;
    public const ulong HTY_BQREN = 0x2000000000;
    public const ulong HTY_QDYAO = 0x1000000000;
    public const ulong HTY_2MINGGANG = 0x800000000;
    public const ulong HTY_JIANKE = 0x400000000;
    public const ulong HTY_PINGHU = 0x200000000;
    public const ulong HTY_4GUI1 = 0x100000000;
    public const ulong HTY_2ANKE = 0x80000000;
    public const ulong HTY_ANGANG = 0x40000000;
    public const ulong HTY_YBGAO = 0x20000000;
    public const ulong HTY_LIANSHUN = 0x10000000;
    public const ulong HTY_LAOSFU = 0x8000000;
    public const ulong HTY_19KE = 0x4000000;
    public const ulong HTY_MINGGANG = 0x2000000;
    public const ulong HTY_BIANZHANG = 0x1000000;
    public const ulong HTY_KANZHGANG = 0x800000;
    public const ulong HTY_DDJIANG = 0x400000;
    public const ulong HTY_258 = 0x200000;

    /// <summary>
    /// These are keyed by single-bit masks. GetArr checks each key with AND, so a key holding more
    /// than one bit would match when any one of its bits is set.
    /// </summary>
    private Dictionary<ulong,int> hupaiotherFan = new Dictionary<ulong,int>();
    private Dictionary<ulong,string> hupaiotherName = new Dictionary<ulong,string>();
    private Dictionary<ulong,int> hupaitypeFan = new Dictionary<ulong,int>();
    private Dictionary<ulong,string> hupaitypeName = new Dictionary<ulong,string>();

    public List<sfItem> itemArr = new List<sfItem>();
    private bool isInit;
    public List<byte> hands;
    public List<byte> cpg;

    public List<byte> buhua;
    public string userNames;
    public string jishu;
    /// <summary>
    /// Two slots, one per player.
    /// </summary>
    public long[] defenlong = new long[2];
    public byte jiabei;
    public int jibenfanshu;
    public int chumen;
    public string defen;
    public byte fendinglv;
    public string Caifubeilv;
    public bool XiaoPihu;
    public bool Yinghu;
    public byte[] fengdingLv = new byte[2];
    public byte WinnerIndex;
    public int baohuIndex;

    public List<byte> Anindex = new List<byte>();

    public List<string> ani0 = new List<string>();
    public List<string> ani1 = new List<string>();

    /// <summary>
    /// The loop only replaces both lists with empty ones, so running it twice gives the same result
    /// as running it once.
    /// </summary>
    public RETSuanfen()
    {

        for (int i = 0; i < 2; i++)
        {
            ani0 = new List<string>();
            ani1 = new List<string>();
        }

    }

    /// <summary>
    /// Fills the "other" pattern tables. Dictionary.Add throws on a duplicate key, so this must run
    /// only once per instance; GetArr guards it with isInit. FIX_DIANPAO and FIX_HUA get no entry
    /// here, so those bits never produce an item.
    /// </summary>
    private void InitHUOther()
    {
        // 9223372036854775808u is bit 63 (0x8000000000000000), the same bit as FIX_BXGHAI. The
        // value 0x58 is 88 points.
        this.hupaiotherFan.Add(9223372036854775808u, 0x58);
        this.hupaiotherName.Add(9223372036854775808u, GameString.cnString.FIX_BXGHAI);
        this.hupaiotherFan.Add(4611686018427387904u, 0x58);
        this.hupaiotherName.Add(4611686018427387904u, GameString.cnString.FIX_BWDAN);
        this.hupaiotherFan.Add(0x2000000000000000, 0x40);
        this.hupaiotherName.Add(0x2000000000000000, GameString.cnString.FIX_FYSE);
        this.hupaiotherFan.Add(0x1000000000000000, 0x30);
        this.hupaiotherName.Add(0x1000000000000000, GameString.cnString.FIX_TIANHU);
        this.hupaiotherFan.Add(576460752303423488, 0x20);
        this.hupaiotherName.Add(576460752303423488, GameString.cnString.FIX_DIHU);
        this.hupaiotherFan.Add(288230376151711744, 0x18);
        this.hupaiotherName.Add(288230376151711744, GameString.cnString.FIX_QINGYISE);
        this.hupaiotherFan.Add(144115188075855872, 0x18);
        this.hupaiotherName.Add(144115188075855872, GameString.cnString.FIX_RENHU);
        this.hupaiotherFan.Add(72057594037927936, 0x10);
        this.hupaiotherName.Add(72057594037927936, GameString.cnString.FIX_TIANTING);
        this.hupaiotherFan.Add(36028797018963968, 12);
        this.hupaiotherName.Add(36028797018963968, GameString.cnString.FIX_DY5);
        this.hupaiotherFan.Add(18014398509481984, 12);
        this.hupaiotherName.Add(18014398509481984, GameString.cnString.FIX_XY5);
        this.hupaiotherFan.Add(9007199254740992, 8);
        this.hupaiotherName.Add(9007199254740992, GameString.cnString.FIX_HDLYUE);
        this.hupaiotherFan.Add(4503599627370496, 8);
        this.hupaiotherName.Add(4503599627370496, GameString.cnString.FIX_HDMYU);
        this.hupaiotherFan.Add(2251799813685248, 8);
        this.hupaiotherName.Add(2251799813685248, GameString.cnString.FIX_GANGKAI);
        this.hupaiotherFan.Add(1125899906842624, 8);
        this.hupaiotherName.Add(1125899906842624, GameString.cnString.FIX_QIANGGANG);
        this.hupaiotherFan.Add(562949953421312, 4);
        this.hupaiotherName.Add(562949953421312, GameString.cnString.FIX_JUEZHANG);
        this.hupaiotherFan.Add(281474976710656, 2);
        this.hupaiotherName.Add(281474976710656, GameString.cnString.FIX_MENQING);
        this.hupaiotherFan.Add(140737488355328, 2);
        this.hupaiotherName.Add(140737488355328, GameString.cnString.FIX_NO19F);
        this.hupaiotherFan.Add(70368744177664, 2);
        this.hupaiotherName.Add(70368744177664, GameString.cnString.FIX_TINGPAI);
        this.hupaiotherFan.Add(35184372088832, 2);
        this.hupaiotherName.Add(35184372088832, GameString.cnString.FIX_ZIMO);
    }

    /// <summary>
    /// Fills the "type" pattern tables. It has the same single-call rule as InitHUOther. A value of
    /// 0 (HTY_4GUI1, HTY_19KE) still produces a listed item worth 0 points.
    /// </summary>
    private void InitHUTypr()
    {
        this.hupaitypeFan.Add(9223372036854775808u, 0x58);
        this.hupaitypeName.Add(9223372036854775808u, GameString.cnString.HTY_DSXI);
        this.hupaitypeFan.Add(4611686018427387904u, 0x58);
        this.hupaitypeName.Add(4611686018427387904u, GameString.cnString.HTY_DSYUAN);
        this.hupaitypeFan.Add(0x2000000000000000, 0x58);
        this.hupaitypeName.Add(0x2000000000000000, GameString.cnString.HTY_JLBDEBF);
        this.hupaitypeFan.Add(0x1000000000000000, 0x58);
        this.hupaitypeName.Add(0x1000000000000000, GameString.cnString.HTY_4GANG);
        this.hupaitypeFan.Add(576460752303423488, 0x58);
        this.hupaitypeName.Add(576460752303423488, GameString.cnString.HTY_LQDUI);
        this.hupaitypeFan.Add(288230376151711744, 0x40);
        this.hupaitypeName.Add(288230376151711744, GameString.cnString.HTY_XSXI);
        this.hupaitypeFan.Add(144115188075855872, 0x40);
        this.hupaitypeName.Add(144115188075855872, GameString.cnString.HTY_XSYUAN);
        this.hupaitypeFan.Add(72057594037927936, 0x40);
        this.hupaitypeName.Add(72057594037927936, GameString.cnString.HTY_4ANKE);
        this.hupaitypeFan.Add(36028797018963968, 0x40);
        this.hupaitypeName.Add(36028797018963968, GameString.cnString.HTY_YSSLHUI);
        this.hupaitypeFan.Add(18014398509481984, 0x30);
        this.hupaitypeName.Add(18014398509481984, GameString.cnString.HTY_YS4TSHUN);
        this.hupaitypeFan.Add(9007199254740992, 0x30);
        this.hupaitypeName.Add(9007199254740992, GameString.cnString.HTY_YS4JGAO);
        this.hupaitypeFan.Add(4503599627370496, 0x20);
        this.hupaitypeName.Add(4503599627370496, GameString.cnString.HTY_YS4BGAO);
        this.hupaitypeFan.Add(2251799813685248, 0x20);
        this.hupaitypeName.Add(2251799813685248, GameString.cnString.HTY_3GANG);
        this.hupaitypeFan.Add(1125899906842624, 0x20);
        this.hupaitypeName.Add(1125899906842624, GameString.cnString.HTY_HUN19);
        this.hupaitypeFan.Add(562949953421312, 0x18);
        this.hupaitypeName.Add(562949953421312, GameString.cnString.HTY_QDUI);
        this.hupaitypeFan.Add(281474976710656, 0x18);
        this.hupaitypeName.Add(281474976710656, GameString.cnString.HTY_YS3TSHUN);
        this.hupaitypeFan.Add(140737488355328, 0x18);
        this.hupaitypeName.Add(140737488355328, GameString.cnString.HTY_YS3JGAO);
        this.hupaitypeFan.Add(70368744177664, 0x10);
        this.hupaitypeName.Add(70368744177664, GameString.cnString.HTY_YS3BGAO);
        this.hupaitypeFan.Add(35184372088832, 0x10);
        this.hupaitypeName.Add(35184372088832, GameString.cnString.HTY_QINGLONG);
        this.hupaitypeFan.Add(17592186044416, 0x10);
        this.hupaitypeName.Add(17592186044416, GameString.cnString.HTY_3ANKE);
        this.hupaitypeFan.Add(8796093022208, 12);
        this.hupaitypeName.Add(8796093022208, GameString.cnString.HTY_3FENGKE);
        this.hupaitypeFan.Add(0x40000000000, 6);
        this.hupaitypeName.Add(0x40000000000, GameString.cnString.HTY_PPH);
        this.hupaitypeFan.Add(0x20000000000, 6);
        this.hupaitypeName.Add(0x20000000000, GameString.cnString.HTY_HYSE);
        this.hupaitypeFan.Add(0x10000000000, 6);
        this.hupaitypeName.Add(0x10000000000, GameString.cnString.HTY_QQREN);
        this.hupaitypeFan.Add(0x8000000000, 6);
        this.hupaitypeName.Add(0x8000000000, GameString.cnString.HTY_2ANGANG);
        this.hupaitypeFan.Add(0x4000000000, 6);
        this.hupaitypeName.Add(0x4000000000, GameString.cnString.HTY_2JIANKE);
        this.hupaitypeFan.Add(0x2000000000, 6);
        this.hupaitypeName.Add(0x2000000000, GameString.cnString.HTY_BQREN);
        this.hupaitypeFan.Add(0x1000000000, 4);
        this.hupaitypeName.Add(0x1000000000, GameString.cnString.HTY_QDYAO);
        this.hupaitypeFan.Add(0x800000000, 4);
        this.hupaitypeName.Add(0x800000000, GameString.cnString.HTY_2MINGGANG);
        this.hupaitypeFan.Add(0x400000000, 2);
        this.hupaitypeName.Add(0x400000000, GameString.cnString.HTY_JIANKE);
        this.hupaitypeFan.Add(0x200000000, 2);
        this.hupaitypeName.Add(0x200000000, GameString.cnString.HTY_PINGHU);
        this.hupaitypeFan.Add(0x100000000, 0);
        this.hupaitypeName.Add(0x100000000, GameString.cnString.HTY_4GUI1);
        this.hupaitypeFan.Add(0x80000000, 2);
        this.hupaitypeName.Add(0x80000000, GameString.cnString.HTY_2ANKE);
        this.hupaitypeFan.Add(0x40000000, 2);
        this.hupaitypeName.Add(0x40000000, GameString.cnString.HTY_ANGANG);
        this.hupaitypeFan.Add(0x20000000, 1);
        this.hupaitypeName.Add(0x20000000, GameString.cnString.HTY_YBGAO);
        this.hupaitypeFan.Add(0x10000000, 1);
        this.hupaitypeName.Add(0x10000000, GameString.cnString.HTY_LIANSHUN);
        this.hupaitypeFan.Add(0x8000000, 1);
        this.hupaitypeName.Add(0x8000000, GameString.cnString.HTY_LAOSFU);
        this.hupaitypeFan.Add(0x4000000, 0);
        this.hupaitypeName.Add(0x4000000, GameString.cnString.HTY_19KE);
        this.hupaitypeFan.Add(0x2000000, 1);
        this.hupaitypeName.Add(0x2000000, GameString.cnString.HTY_MINGGANG);
        this.hupaitypeFan.Add(0x1000000, 1);
        this.hupaitypeName.Add(0x1000000, GameString.cnString.HTY_BIANZHANG);
        this.hupaitypeFan.Add(0x800000, 1);
        this.hupaitypeName.Add(0x800000, GameString.cnString.HTY_KANZHGANG);
        this.hupaitypeFan.Add(0x400000, 1);
        this.hupaitypeName.Add(0x400000, GameString.cnString.HTY_DDJIANG);
        this.hupaitypeFan.Add(0x200000, 1);
        this.hupaitypeName.Add(0x200000, GameString.cnString.HTY_258);
    }

    /// <summary>
    /// Appends one sfItem for each set bit with a table entry into the list the caller passes in.
    /// The list is not cleared, so a reused list gathers duplicates. Zero masks add nothing. Bits
    /// with no table entry are ignored.
    /// </summary>
    public void GetArr(List<sfItem> itemArr, ulong ahutype, ulong ahuother)
    {
        if (!this.isInit)
        {
            this.InitHUOther();
            this.InitHUTypr();
            this.isInit = true;
        }
        // This is reset here and only computed again by AddStringAnim, which must therefore run
        // after GetArr.
        this.jibenfanshu = 0;
        foreach (ulong num in hupaiotherFan.Keys)
        {
            if ((num & ahuother) != ((ulong)0L))
            {
                sfItem item = new sfItem();
                item.name = this.hupaiotherName[num];
                item.fan = this.hupaiotherFan[num];
                itemArr.Add(item);
            }
        }
        foreach (ulong num2 in this.hupaitypeFan.Keys)
        {
            if ((num2 & ahutype) != ((ulong)0L))
            {
                sfItem item2 = new sfItem();
                item2.name = this.hupaitypeName[num2];
                item2.fan = this.hupaitypeFan[num2];
                itemArr.Add(item2);
            }
        }

        // Sorts by points in descending order. List.Sort is not stable, so items with equal points
        // may come out in any order.
        itemArr.Sort((sfItem it1, sfItem it2) => { return it2.fan - it1.fan; });       
    }

    /// <summary>
    /// Adds three label/value pairs in parallel: ani0[i] is a label and ani1[i] is its value, so
    /// both lists must stay the same length and order. baopainum and jiabei are exponents of 2; for
    /// example jiabei 3 gives "x8".
    /// </summary>
    public void AddStringAnim(int buhuanum, int baopainum)
    {      
        this.ani0.Add(GameString.cnString.FIX_BAOPAI);
        this.ani0.Add(GameString.cnString.Sf_jiabei);
        this.ani0.Add(GameString.cnString.Sf_heji);
            
        this.ani1.Add("x" + ((int)Mathf.Pow(2f, baopainum)));
        this.ani1.Add("x" + ((int)Mathf.Pow(2f, this.jiabei)));
        this.ani1.Add(this.chumen + GameString.cnString.Sf_fan); 
               
        // Flower points are listed only in the range 1..7. 0 adds nothing, and 8 or more is left
        // off the list. The item goes into this.itemArr, which is not necessarily the list GetArr
        // filled, and it is added after that list was sorted.
        if (buhuanum > 0 && buhuanum < 8)   //补花翻数在1~7之间显示
        {
            sfItem item = new sfItem();
            item.name = GameString.cnString.FIX_HUA;
            item.fan = buhuanum;
            this.itemArr.Add(item);
        }
        // Base points are the total with both doublings divided out. For example, chumen 48,
        // baopainum 1 and jiabei 2 give 48/(2*4)=6. This is integer division, so any remainder is
        // dropped. For exponents of 31 or more the int cast of the power no longer holds the exact
        // value.
        this.jibenfanshu = this.chumen / (((int)Mathf.Pow(2F, (float)baopainum)) * ((int)Mathf.Pow(2F, (float)jiabei)));
    }


}
/// <summary>
/// One listed scoring line: a display name and its points.
/// </summary>
public class sfItem {
    public string name;
    public int fan;
}
