/*
 * Loads tile textures from Resources into a static cache on first use and hands them out by tile
 * value. Normal-map textures are stored under the value plus 100. Also picks random tile values
 * for testing and loads a text asset of Chinese strings.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ResHelper : MonoBehaviour
{
    private static Dictionary<byte, Texture> MjRes = new Dictionary<byte, Texture>();
    private static bool mjInited = false;
    private static readonly byte[] mjKeys = {
            1,2,3,4,5,6,7,10,11,12,13,14,15,16,17,18,
            21,22,23,24,25,26,27,28,29,32,33,34,35,36,37,38,39,40,
	        46,47,48,49,50,51,52,53
    };

    /// <summary>
    /// 初始化Mijiang_Res
    /// </summary>
    private static void InitMjRes()
    {
        if (!mjInited)
        {
            
            foreach (byte mjKey in mjKeys)
            {
                string path = mjKey.ToString();
                // Normal maps share the table under key+100; the largest key, 53, becomes 153, so
                // the byte never wraps. Key 12 stores files 12 and 12n under 12 and 112.
                byte normalKey = (byte)(mjKey + 100);
                MjRes.Add(mjKey, Resources.Load("mjTexture/" + path) as Texture);
                path = path + "n";
                MjRes.Add(normalKey, Resources.Load("mjTexture/" + path) as Texture);
            }
            mjInited = true;
        }       
    }

    /// <summary>
    /// 随机取得一张牌Res
    /// </summary>
    /// <returns></returns>
    public static byte TestRandomPai()
    {
        // The remainder of a draw in [0, 10000) by the key count always gives an index inside the
        // table.
        int randIndex = UnityEngine.Random.Range(0, 10000) % mjKeys.Length;
        return mjKeys[randIndex];
    }

    /// <summary>
    /// 获取麻将的材质资源
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    public static Texture GetMJRes(byte val, bool isNormal)
    {
        InitMjRes();
        // Byte addition wraps silently, so a value above 155 lands on a low key; a key not in the
        // table returns null.
        if (isNormal)
            val += 100;
        if (MjRes.ContainsKey(val))
        {
            return MjRes[val];
        }
        return null;
    }
    /// <summary>
    /// 获取中文文字集合  Chinese/chineseString
    /// </summary>
    /// <returns></returns>
    public static TextAsset ChineseString()
    {
        TextAsset ret = Resources.Load("Chinese/chineseString") as TextAsset;
        if (ret == null)
        {
            Debug.LogError(" load Chinese/chineseString  false");
        }
        return ret;

    }

}
