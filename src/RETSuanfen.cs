/*
 * Turns two 64-bit win masks into a list of named scoring entries with fan values, and builds the
 * multiplier strings shown alongside a result. GetArr fills four lookup tables on its first call.
 * It then appends one sfItem for every table bit set in the matching mask and sorts the list by
 * fan, highest first. AddStringAnim adds the baopainum and jiabei multipliers and the total as
 * parallel label/value strings, may append a flower entry, and derives jibenfanshu from chumen. Of
 * the public fields, only jiabei, chumen, jibenfanshu, itemArr and the two ani lists are used
 * here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class RETSuanfen{
    /// <summary>
    /// Each constant is a single bit. FIX_* uses the top 21 bits (bit 63 down to bit 43) and HTY_*
    /// uses bit 63 down to bit 21.
    /// </summary>
    public const ulong FIX_BXGHAI = 0x8000000000000000;
    public const ulong FIX_BWDAN = 0x4000000000000000;
    public const ulong FIX_FYSE = 0x2000000000000000;
    public const ulong FIX_TIANHU = 0x1000000000000000;
    public const ulong FIX_DIHU = 0x800000000000000;
    public const ulong FIX_QINGYISE = 0x400000000000000;
    public const ulong FIX_RENHU = 0x200000000000000;
    public const ulong FIX_TIANTING = 0x100000000000000;
    public const ulong FIX_DY5 = 0x80000000000000;
    public const ulong FIX_XY5 = 0x40000000000000;
    public const ulong FIX_HDLYUE = 0x20000000000000;
    public const ulong FIX_HDMYU = 0x10000000000000;
    public const ulong FIX_GANGKAI = 0x8000000000000;
    public const ulong FIX_QIANGGANG = 0x4000000000000;
    public const ulong FIX_JUEZHANG = 0x2000000000000;
    public const ulong FIX_MENQING = 0x1000000000000;
    public const ulong FIX_NO19F = 0x800000000000;
    public const ulong FIX_TINGPAI = 0x400000000000;
    public const ulong FIX_ZIMO = 0x200000000000;
    /// <summary>
    /// FIX_DIANPAO and FIX_HUA get no table entry in InitHUOther, so GetArr ignores these bits. A
    /// flower entry reaches itemArr only through AddStringAnim's buhuanum.
    /// </summary>
    public const ulong FIX_DIANPAO = 0x100000000000;
    public const ulong FIX_HUA = 0x80000000000;
    /// <summary>
    /// HTY_* values reuse the same bit positions as FIX_*, so a bit means nothing until you know
    /// which mask it came from. GetArr checks FIX_* only against ahuother and HTY_* only against
    /// ahutype.
    /// </summary>
    public const ulong HTY_DSXI = 0x8000000000000000;
    public const ulong HTY_DSYUAN = 0x4000000000000000;
    public const ulong HTY_JLBDEBF = 0x2000000000000000;
    public const ulong HTY_4GANG = 0x1000000000000000;
    public const ulong HTY_LQDUI = 0x800000000000000;
    public const ulong HTY_XSXI = 0x400000000000000;
    public const ulong HTY_XSYUAN = 0x200000000000000;
    public const ulong HTY_4ANKE = 0x100000000000000;
    public const ulong HTY_YSSLHUI = 0x80000000000000;
    public const ulong HTY_YS4TSHUN = 0x40000000000000;
    public const ulong HTY_YS4JGAO = 0x20000000000000;
    public const ulong HTY_YS4BGAO = 0x10000000000000;
    public const ulong HTY_3GANG = 0x8000000000000;
    public const ulong HTY_HUN19 = 0x4000000000000;
    public const ulong HTY_QDUI = 0x2000000000000;
    public const ulong HTY_YS3TSHUN = 0x1000000000000;
    public const ulong HTY_YS3JGAO = 0x800000000000;
    public const ulong HTY_YS3BGAO = 0x400000000000;
    public const ulong HTY_QINGLONG = 0x200000000000;
    public const ulong HTY_3ANKE = 0x100000000000;
    public const ulong HTY_3FENGKE = 0x80000000000;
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
    /// Paired tables keyed by the same single-bit constant: the Fan table gives the points and the
    /// Name table gives the display string. FIX_* keys live in the hupaiother pair and HTY_* keys
    /// in the hupaitype pair. Because the two groups share bit values, they could not share one
    /// dictionary.
    /// </summary>
    private Dictionary<ulong,int> hupaiotherFan = new Dictionary<ulong,int>();
    private Dictionary<ulong,string> hupaiotherName = new Dictionary<ulong,string>();
    private Dictionary<ulong,int> hupaitypeFan = new Dictionary<ulong,int>();
    private Dictionary<ulong,string> hupaitypeName = new Dictionary<ulong,string>();

    /// <summary>
    /// Target of AddStringAnim's flower entry. GetArr fills the list passed to it instead, which
    /// need not be this one.
    /// </summary>
    public List<sfItem> itemArr = new List<sfItem>();
    /// <summary>
    /// Guards the one-time table fill. Dictionary.Add throws on a key already present, so running
    /// the Init methods twice on one instance would fail.
    /// </summary>
    private bool isInit;
    public List<byte> hands;
    public List<byte> cpg;

    public List<byte> buhua;
    public string userNames;
    public string jishu;
    public long[] defenlong = new long[2];
    /// <summary>
    /// An exponent, not a factor: the multiplier used is 2 to this power.
    /// </summary>
    public byte jiabei;
    /// <summary>
    /// Reset to 0 by GetArr and set by AddStringAnim to chumen with both multipliers divided out.
    /// </summary>
    public int jibenfanshu;
    /// <summary>
    /// The total shown in the third value; AddStringAnim divides it by the two multipliers to get
    /// jibenfanshu.
    /// </summary>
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

    public List<string> aniLabels = new List<string>();
    public List<string> aniValues = new List<string>();

    /// <summary>
    /// Only gives both animation lists fresh empty instances; the loop's second pass replaces the
    /// lists from the first pass. The fan tables stay empty until GetArr's first call.
    /// </summary>
    public RETSuanfen()
    {

        for (int i = 0; i < 2; i++)
        {
            aniLabels = new List<string>();
            aniValues = new List<string>();
        }

    }

    /// <summary>
    /// Registers each FIX_* bit that GetArr can report, with its fan value and display string from
    /// GameString.cnString. Every key must be distinct or Add throws, which is why GetArr runs this
    /// once per instance.
    /// </summary>
    private void InitHUOther()
    {
        this.hupaiotherFan.Add(FIX_BXGHAI, 88);
        this.hupaiotherName.Add(FIX_BXGHAI, GameString.cnString.FIX_BXGHAI);
        this.hupaiotherFan.Add(FIX_BWDAN, 88);
        this.hupaiotherName.Add(FIX_BWDAN, GameString.cnString.FIX_BWDAN);
        this.hupaiotherFan.Add(FIX_FYSE, 64);
        this.hupaiotherName.Add(FIX_FYSE, GameString.cnString.FIX_FYSE);
        this.hupaiotherFan.Add(FIX_TIANHU, 48);
        this.hupaiotherName.Add(FIX_TIANHU, GameString.cnString.FIX_TIANHU);
        this.hupaiotherFan.Add(FIX_DIHU, 32);
        this.hupaiotherName.Add(FIX_DIHU, GameString.cnString.FIX_DIHU);
        this.hupaiotherFan.Add(FIX_QINGYISE, 24);
        this.hupaiotherName.Add(FIX_QINGYISE, GameString.cnString.FIX_QINGYISE);
        this.hupaiotherFan.Add(FIX_RENHU, 24);
        this.hupaiotherName.Add(FIX_RENHU, GameString.cnString.FIX_RENHU);
        this.hupaiotherFan.Add(FIX_TIANTING, 16);
        this.hupaiotherName.Add(FIX_TIANTING, GameString.cnString.FIX_TIANTING);
        this.hupaiotherFan.Add(FIX_DY5, 12);
        this.hupaiotherName.Add(FIX_DY5, GameString.cnString.FIX_DY5);
        this.hupaiotherFan.Add(FIX_XY5, 12);
        this.hupaiotherName.Add(FIX_XY5, GameString.cnString.FIX_XY5);
        this.hupaiotherFan.Add(FIX_HDLYUE, 8);
        this.hupaiotherName.Add(FIX_HDLYUE, GameString.cnString.FIX_HDLYUE);
        this.hupaiotherFan.Add(FIX_HDMYU, 8);
        this.hupaiotherName.Add(FIX_HDMYU, GameString.cnString.FIX_HDMYU);
        this.hupaiotherFan.Add(FIX_GANGKAI, 8);
        this.hupaiotherName.Add(FIX_GANGKAI, GameString.cnString.FIX_GANGKAI);
        this.hupaiotherFan.Add(FIX_QIANGGANG, 8);
        this.hupaiotherName.Add(FIX_QIANGGANG, GameString.cnString.FIX_QIANGGANG);
        this.hupaiotherFan.Add(FIX_JUEZHANG, 4);
        this.hupaiotherName.Add(FIX_JUEZHANG, GameString.cnString.FIX_JUEZHANG);
        this.hupaiotherFan.Add(FIX_MENQING, 2);
        this.hupaiotherName.Add(FIX_MENQING, GameString.cnString.FIX_MENQING);
        this.hupaiotherFan.Add(FIX_NO19F, 2);
        this.hupaiotherName.Add(FIX_NO19F, GameString.cnString.FIX_NO19F);
        this.hupaiotherFan.Add(FIX_TINGPAI, 2);
        this.hupaiotherName.Add(FIX_TINGPAI, GameString.cnString.FIX_TINGPAI);
        this.hupaiotherFan.Add(FIX_ZIMO, 2);
        this.hupaiotherName.Add(FIX_ZIMO, GameString.cnString.FIX_ZIMO);
    }

    /// <summary>
    /// The same pairing for HTY_* bits, with fan values from 88 down to 1. HTY_4GUI1 and HTY_19KE
    /// are stored with 0 fan, so when set they still produce an entry, which sorts after all
    /// others.
    /// </summary>
    private void InitHUType()
    {
        this.hupaitypeFan.Add(HTY_DSXI, 88);
        this.hupaitypeName.Add(HTY_DSXI, GameString.cnString.HTY_DSXI);
        this.hupaitypeFan.Add(HTY_DSYUAN, 88);
        this.hupaitypeName.Add(HTY_DSYUAN, GameString.cnString.HTY_DSYUAN);
        this.hupaitypeFan.Add(HTY_JLBDEBF, 88);
        this.hupaitypeName.Add(HTY_JLBDEBF, GameString.cnString.HTY_JLBDEBF);
        this.hupaitypeFan.Add(HTY_4GANG, 88);
        this.hupaitypeName.Add(HTY_4GANG, GameString.cnString.HTY_4GANG);
        this.hupaitypeFan.Add(HTY_LQDUI, 88);
        this.hupaitypeName.Add(HTY_LQDUI, GameString.cnString.HTY_LQDUI);
        this.hupaitypeFan.Add(HTY_XSXI, 64);
        this.hupaitypeName.Add(HTY_XSXI, GameString.cnString.HTY_XSXI);
        this.hupaitypeFan.Add(HTY_XSYUAN, 64);
        this.hupaitypeName.Add(HTY_XSYUAN, GameString.cnString.HTY_XSYUAN);
        this.hupaitypeFan.Add(HTY_4ANKE, 64);
        this.hupaitypeName.Add(HTY_4ANKE, GameString.cnString.HTY_4ANKE);
        this.hupaitypeFan.Add(HTY_YSSLHUI, 64);
        this.hupaitypeName.Add(HTY_YSSLHUI, GameString.cnString.HTY_YSSLHUI);
        this.hupaitypeFan.Add(HTY_YS4TSHUN, 48);
        this.hupaitypeName.Add(HTY_YS4TSHUN, GameString.cnString.HTY_YS4TSHUN);
        this.hupaitypeFan.Add(HTY_YS4JGAO, 48);
        this.hupaitypeName.Add(HTY_YS4JGAO, GameString.cnString.HTY_YS4JGAO);
        this.hupaitypeFan.Add(HTY_YS4BGAO, 32);
        this.hupaitypeName.Add(HTY_YS4BGAO, GameString.cnString.HTY_YS4BGAO);
        this.hupaitypeFan.Add(HTY_3GANG, 32);
        this.hupaitypeName.Add(HTY_3GANG, GameString.cnString.HTY_3GANG);
        this.hupaitypeFan.Add(HTY_HUN19, 32);
        this.hupaitypeName.Add(HTY_HUN19, GameString.cnString.HTY_HUN19);
        this.hupaitypeFan.Add(HTY_QDUI, 24);
        this.hupaitypeName.Add(HTY_QDUI, GameString.cnString.HTY_QDUI);
        this.hupaitypeFan.Add(HTY_YS3TSHUN, 24);
        this.hupaitypeName.Add(HTY_YS3TSHUN, GameString.cnString.HTY_YS3TSHUN);
        this.hupaitypeFan.Add(HTY_YS3JGAO, 24);
        this.hupaitypeName.Add(HTY_YS3JGAO, GameString.cnString.HTY_YS3JGAO);
        this.hupaitypeFan.Add(HTY_YS3BGAO, 16);
        this.hupaitypeName.Add(HTY_YS3BGAO, GameString.cnString.HTY_YS3BGAO);
        this.hupaitypeFan.Add(HTY_QINGLONG, 16);
        this.hupaitypeName.Add(HTY_QINGLONG, GameString.cnString.HTY_QINGLONG);
        this.hupaitypeFan.Add(HTY_3ANKE, 16);
        this.hupaitypeName.Add(HTY_3ANKE, GameString.cnString.HTY_3ANKE);
        this.hupaitypeFan.Add(HTY_3FENGKE, 12);
        this.hupaitypeName.Add(HTY_3FENGKE, GameString.cnString.HTY_3FENGKE);
        this.hupaitypeFan.Add(HTY_PPH, 6);
        this.hupaitypeName.Add(HTY_PPH, GameString.cnString.HTY_PPH);
        this.hupaitypeFan.Add(HTY_HYSE, 6);
        this.hupaitypeName.Add(HTY_HYSE, GameString.cnString.HTY_HYSE);
        this.hupaitypeFan.Add(HTY_QQREN, 6);
        this.hupaitypeName.Add(HTY_QQREN, GameString.cnString.HTY_QQREN);
        this.hupaitypeFan.Add(HTY_2ANGANG, 6);
        this.hupaitypeName.Add(HTY_2ANGANG, GameString.cnString.HTY_2ANGANG);
        this.hupaitypeFan.Add(HTY_2JIANKE, 6);
        this.hupaitypeName.Add(HTY_2JIANKE, GameString.cnString.HTY_2JIANKE);
        this.hupaitypeFan.Add(HTY_BQREN, 6);
        this.hupaitypeName.Add(HTY_BQREN, GameString.cnString.HTY_BQREN);
        this.hupaitypeFan.Add(HTY_QDYAO, 4);
        this.hupaitypeName.Add(HTY_QDYAO, GameString.cnString.HTY_QDYAO);
        this.hupaitypeFan.Add(HTY_2MINGGANG, 4);
        this.hupaitypeName.Add(HTY_2MINGGANG, GameString.cnString.HTY_2MINGGANG);
        this.hupaitypeFan.Add(HTY_JIANKE, 2);
        this.hupaitypeName.Add(HTY_JIANKE, GameString.cnString.HTY_JIANKE);
        this.hupaitypeFan.Add(HTY_PINGHU, 2);
        this.hupaitypeName.Add(HTY_PINGHU, GameString.cnString.HTY_PINGHU);
        this.hupaitypeFan.Add(HTY_4GUI1, 0);
        this.hupaitypeName.Add(HTY_4GUI1, GameString.cnString.HTY_4GUI1);
        this.hupaitypeFan.Add(HTY_2ANKE, 2);
        this.hupaitypeName.Add(HTY_2ANKE, GameString.cnString.HTY_2ANKE);
        this.hupaitypeFan.Add(HTY_ANGANG, 2);
        this.hupaitypeName.Add(HTY_ANGANG, GameString.cnString.HTY_ANGANG);
        this.hupaitypeFan.Add(HTY_YBGAO, 1);
        this.hupaitypeName.Add(HTY_YBGAO, GameString.cnString.HTY_YBGAO);
        this.hupaitypeFan.Add(HTY_LIANSHUN, 1);
        this.hupaitypeName.Add(HTY_LIANSHUN, GameString.cnString.HTY_LIANSHUN);
        this.hupaitypeFan.Add(HTY_LAOSFU, 1);
        this.hupaitypeName.Add(HTY_LAOSFU, GameString.cnString.HTY_LAOSFU);
        this.hupaitypeFan.Add(HTY_19KE, 0);
        this.hupaitypeName.Add(HTY_19KE, GameString.cnString.HTY_19KE);
        this.hupaitypeFan.Add(HTY_MINGGANG, 1);
        this.hupaitypeName.Add(HTY_MINGGANG, GameString.cnString.HTY_MINGGANG);
        this.hupaitypeFan.Add(HTY_BIANZHANG, 1);
        this.hupaitypeName.Add(HTY_BIANZHANG, GameString.cnString.HTY_BIANZHANG);
        this.hupaitypeFan.Add(HTY_KANZHGANG, 1);
        this.hupaitypeName.Add(HTY_KANZHGANG, GameString.cnString.HTY_KANZHGANG);
        this.hupaitypeFan.Add(HTY_DDJIANG, 1);
        this.hupaitypeName.Add(HTY_DDJIANG, GameString.cnString.HTY_DDJIANG);
        this.hupaitypeFan.Add(HTY_258, 1);
        this.hupaitypeName.Add(HTY_258, GameString.cnString.HTY_258);
    }

    /// <summary>
    /// Appends to the caller's list without clearing it, so entries from an earlier call stay. The
    /// parameter hides the field of the same name.
    /// </summary>
    public void GetArr(List<sfItem> itemArr, ulong ahutype, ulong ahuother)
    {
        if (!this.isInit)
        {
            this.InitHUOther();
            this.InitHUType();
            this.isInit = true;
        }
        // Clears the base fan so a value left by an earlier AddStringAnim does not carry into a
        // new result; AddStringAnim recomputes it.
        this.jibenfanshu = 0;
        // Each key is one bit, so each matching set bit in ahuother yields exactly one item.
        // Example: ahuother = FIX_ZIMO | FIX_MENQING adds two items of 2 fan each.
        foreach (ulong bit in hupaiotherFan.Keys)
        {
            if ((bit & ahuother) != 0)
            {
                sfItem item = new sfItem();
                item.name = this.hupaiotherName[bit];
                item.fan = this.hupaiotherFan[bit];
                itemArr.Add(item);
            }
        }
        // The same test against ahutype. Example: ahutype = HTY_QDUI together with the two items
        // above gives 24, 2, 2 after the sort below.
        foreach (ulong bit in this.hupaitypeFan.Keys)
        {
            if ((bit & ahutype) != 0)
            {
                sfItem item = new sfItem();
                item.name = this.hupaitypeName[bit];
                item.fan = this.hupaitypeFan[bit];
                itemArr.Add(item);
            }
        }

        // Sorts by fan, highest first; subtraction cannot overflow with fan values from 0 to 88.
        // List.Sort is not stable and Dictionary key order is not specified, so items with equal
        // fan may come out in any order.
        itemArr.Sort((sfItem it1, sfItem it2) => { return it2.fan - it1.fan; });       
    }

    /// <summary>
    /// Adds three label/value pairs in parallel: aniLabels[i] is a label and aniValues[i] is its
    /// value, so both lists must stay the same length and order. baopainum and jiabei are exponents
    /// of 2; for example jiabei 3 gives "x8".
    /// </summary>
    public void AddStringAnim(int buhuanum, int baopainum)
    {      
        // This order must match the three values added below: FIX_BAOPAI goes with the baopainum
        // factor, Sf_jiabei with the jiabei factor, and Sf_heji with chumen.
        this.aniLabels.Add(GameString.cnString.FIX_BAOPAI);
        this.aniLabels.Add(GameString.cnString.Sf_jiabei);
        this.aniLabels.Add(GameString.cnString.Sf_heji);
            
        // Example: baopainum 0 gives "x1" and baopainum 2 gives "x4".
        this.aniValues.Add("x" + ((int)Mathf.Pow(2f, baopainum)));
        this.aniValues.Add("x" + ((int)Mathf.Pow(2f, this.jiabei)));
        // chumen followed by the Sf_fan suffix, for example 48 and then the suffix.
        this.aniValues.Add(this.chumen + GameString.cnString.Sf_fan); 
               
        if (buhuanum > 0 && buhuanum < 8)   //补花翻数在1~7之间显示
        {
            // Appended after any sort done by GetArr, so the flower entry sits at the end of
            // itemArr whatever its fan.
            sfItem item = new sfItem();
            item.name = GameString.cnString.FIX_HUA;
            item.fan = buhuanum;
            this.itemArr.Add(item);
        }
        // Integer division by the same two factors as the strings above. Example: chumen 48,
        // baopainum 1, jiabei 2 gives 48 / (2 * 4) = 6. chumen 50 also gives 6, because the
        // remainder is dropped.
        this.jibenfanshu = this.chumen / (((int)Mathf.Pow(2F, baopainum)) * ((int)Mathf.Pow(2F, jiabei)));
    }


}
/// <summary>
/// One scoring line: a display name and its fan. GetArr sorts lists of these by fan, highest first.
/// </summary>
public class sfItem {
    public string name;
    public int fan;
}
