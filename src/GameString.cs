/*
 * Fills CnString's fields by reflection from a name=text resource. Each line is split at its first
 * '='; the trimmed left side names a public field, and the trimmed right side becomes that field's
 * value. Lines without '=' and names that match no field are skipped, so the resource may hold
 * extra entries, and any field it lacks keeps string.Empty. Callers read the texts through the
 * shared cnString instance after Init. Init parses only once it has succeeded, but a missing
 * resource leaves it unmarked, so a later call tries again.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// The texts of the UI, read from Resources/Chinese/chineseString (one name=text line each).
/// </summary>
public static class GameString
{
    public static CnString cnString = new CnString();
    static bool inited = false;

    public static void Init()
    {
        if (inited)
            return;
        TextAsset res = ResHelper.ChineseString();
        if (res == null)
            return;
        // Splitting on '\n' leaves a trailing '\r' on lines from a file with CRLF endings, but the
        // Trim on the value removes it.
        foreach (string line in res.text.Split('\n'))
        {
            // IndexOf finds the first '=', so a value may itself contain '=': the line Sf_fan=a=b
            // sets Sf_fan to a=b.
            int eq = line.IndexOf('=');
            if (eq < 0)
                continue;
            // Type.GetField with only a name matches public fields by exact case, so a line keyed
            // sf_fan sets nothing.
            FieldInfo f = typeof(CnString).GetField(line.Substring(0, eq).Trim());
            // A name that appears on several lines ends with the value of the last one.
            if (f != null)
                f.SetValue(cnString, line.Substring(eq + 1).Trim());
        }
        inited = true;
    }
}

/// <summary>
/// Each field's name is the key of its line in the resource, so renaming a field leaves its text at
/// string.Empty.
/// </summary>
public class CnString
{
    public string FIX_BAOPAI = string.Empty;
    public string FIX_BWDAN = string.Empty;
    public string FIX_BXGHAI = string.Empty;
    public string FIX_DIHU = string.Empty;
    public string FIX_DY5 = string.Empty;
    public string FIX_FYSE = string.Empty;
    public string FIX_GANGKAI = string.Empty;
    public string FIX_HDLYUE = string.Empty;
    public string FIX_HDMYU = string.Empty;
    public string FIX_HUA = string.Empty;
    public string FIX_JUEZHANG = string.Empty;
    public string FIX_MENQING = string.Empty;
    public string FIX_NO19F = string.Empty;
    public string FIX_QIANGGANG = string.Empty;
    public string FIX_QINGYISE = string.Empty;
    public string FIX_RENHU = string.Empty;
    public string FIX_TIANHU = string.Empty;
    public string FIX_TIANTING = string.Empty;
    public string FIX_TINGPAI = string.Empty;
    public string FIX_XY5 = string.Empty;
    public string FIX_ZIMO = string.Empty;
    public string HTY_19KE = string.Empty;
    public string HTY_258 = string.Empty;
    public string HTY_2ANGANG = string.Empty;
    public string HTY_2ANKE = string.Empty;
    public string HTY_2JIANKE = string.Empty;
    public string HTY_2MINGGANG = string.Empty;
    public string HTY_3ANKE = string.Empty;
    public string HTY_3FENGKE = string.Empty;
    public string HTY_3GANG = string.Empty;
    public string HTY_4ANKE = string.Empty;
    public string HTY_4GANG = string.Empty;
    public string HTY_4GUI1 = string.Empty;
    public string HTY_ANGANG = string.Empty;
    public string HTY_BIANZHANG = string.Empty;
    public string HTY_BQREN = string.Empty;
    public string HTY_DDJIANG = string.Empty;
    public string HTY_DSXI = string.Empty;
    public string HTY_DSYUAN = string.Empty;
    public string HTY_HUN19 = string.Empty;
    public string HTY_HYSE = string.Empty;
    public string HTY_JIANKE = string.Empty;
    public string HTY_JLBDEBF = string.Empty;
    public string HTY_KANZHGANG = string.Empty;
    public string HTY_LAOSFU = string.Empty;
    public string HTY_LIANSHUN = string.Empty;
    public string HTY_LQDUI = string.Empty;
    public string HTY_MINGGANG = string.Empty;
    public string HTY_PINGHU = string.Empty;
    public string HTY_PPH = string.Empty;
    public string HTY_QDUI = string.Empty;
    public string HTY_QDYAO = string.Empty;
    public string HTY_QINGLONG = string.Empty;
    public string HTY_QQREN = string.Empty;
    public string HTY_XSXI = string.Empty;
    public string HTY_XSYUAN = string.Empty;
    public string HTY_YBGAO = string.Empty;
    public string HTY_YS3BGAO = string.Empty;
    public string HTY_YS3JGAO = string.Empty;
    public string HTY_YS3TSHUN = string.Empty;
    public string HTY_YS4BGAO = string.Empty;
    public string HTY_YS4JGAO = string.Empty;
    public string HTY_YS4TSHUN = string.Empty;
    public string HTY_YSSLHUI = string.Empty;
    public string Hu_Coin = string.Empty;
    public string Hu_dafeiplay = string.Empty;
    public string Hu_fanshu = string.Empty;
    public string Hu_jiabei = string.Empty;
    public string Hu_weidaqihu = string.Empty;
    public string Sf_bei = string.Empty;
    public string Sf_dijin = string.Empty;
    public string Sf_djjb = string.Empty;
    public string Sf_fan = string.Empty;
    public string Sf_heji = string.Empty;
    public string Sf_jiabei = string.Empty;
    public string Tp_likai = string.Empty;
    public string Tp_paidui = string.Empty;
}

/// <summary>
/// coinScale[n] names the unit 10^n.
/// </summary>
public static class ConstString
{
    /// <summary>
    /// Nine entries cover the exponents 0 to 8.
    /// </summary>
    public static string[] coinScale = { "", "十", "百", "千", "万", "十万", "百万", "千万", "亿" };
}
