/*
 * Models the local player's mahjong hand as counts indexed by tile value, plus claimed melds and
 * the laizi and pizi lists, and fills the shared static CurrOper with the operations the player
 * may take. AddPai and Oper move tiles in and out, and ReConnect rebuilds everything from a
 * snapshot after Init. CheckOper, CheckOperNoHu, CheckOperQG and CheckHaidinao each empty CurrOper
 * first, and the ones given a claimed tile count it in hand only while CheckHu runs. IsHu decides
 * a win on a copy of the counts by trying every pair and removing sets recursively in Sets, with
 * laizi filling gaps. Waits repeats that test for every possible extra tile.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The local player's rules: the hand model (tile counts by value, melds, wildcards) and the
/// options it offers in CurrOper, in the order chi, peng, kongs, ting, and HU last.
/// </summary>
public class MJHelper
{
    /// <summary>
    /// Static, so every instance and caller shares one list; options are appended in the order
    /// found, so a HU option always comes after the others.
    /// </summary>
    public static List<OPERRet> CurrOper = new List<OPERRet>();
    /// <summary>
    /// Set by CheckHu when a win is offered and sent to the server; cleared by Init and by the
    /// server's 0x40C reply in MessageLogic.
    /// </summary>
    public static bool IsAskingHu = false;
    public static bool flgIsZahu = false;

    // Tile values: 1-7 honours, 10-18, 21-29, 32-40 suits, 46-53 flowers.
    private const int cnPaiNum = 54;

    /// <summary>
    /// Concealed tiles only: hand[v] is how many of value v are held; index 0 stays unused because
    /// AddPai skips 0.
    /// </summary>
    private int[] hand = new int[cnPaiNum];
    /// <summary>
    /// Claimed sets; for a chi the stored Pai is the sequence's lowest tile, and an added kong
    /// turns its PENG entry into BGANG.
    /// </summary>
    private List<OPERRet> melds = new List<OPERRet>();
    private List<byte> laizi = new List<byte>();
    private List<byte> gang = new List<byte>();
    private bool ting = false;

    public void Init()
    {
        // New lists rather than Clear, because SetLaizi keeps the caller's own lists and clearing
        // them would empty those too.
        hand = new int[cnPaiNum];
        melds.Clear();
        laizi = new List<byte>();
        gang = new List<byte>();
        ting = false;
        CurrOper.Clear();
        IsAskingHu = false;
    }

    public void AddPai(List<byte> paiArr)
    {
        foreach (byte pai in paiArr)
        {
            AddPai(PaiOper.OPER_ZIMO, pai);
        }
    }

    public void AddPai(PaiOper oper, byte pai)
    {
        if (pai != 0)
        {
            hand[pai]++;
        }
    }

    public void SetLaizi(List<byte> laiziArr, List<byte> gangArr)
    {
        laizi = laiziArr;
        gang = gangArr;
    }

    public byte checkBuhua()
    {
        // Returns the lowest flower value held (46-53), or 0 when none is held.
        for (byte i = 46; i < cnPaiNum; i++)
        {
            if (hand[i] > 0)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// The local player's confirmed operation: the tiles HandsPai.HideOperPai hides leave the hand.
    /// </summary>
    public void Oper(PaiOper oper, byte pai)
    {
        // The claimed tile was never counted in hand, so a chi removes two tiles, PENG two and
        // MGANG three; AGANG removes all four concealed ones, TING and the single-tile cases one,
        // and Remove clamps at zero.
        switch (oper)
        {
            case PaiOper.OPER_CHI_L:
                Remove((byte)(pai + 1), 1);
                Remove((byte)(pai + 2), 1);
                break;
            // As CheckOper records it, pai is one below the claimed tile: claiming 12 arrives as
            // pai 11 and removes 11 and 13.
            case PaiOper.OPER_CHI_M:
                Remove(pai, 1);
                Remove((byte)(pai + 2), 1);
                break;
            case PaiOper.OPER_CHI_R:
                Remove(pai, 1);
                Remove((byte)(pai + 1), 1);
                break;
            case PaiOper.OPER_PENG:
                Remove(pai, 2);
                break;
            case PaiOper.OPER_MGANG:
                Remove(pai, 3);
                break;
            case PaiOper.OPER_AGANG:
                Remove(pai, 4);
                break;
            case PaiOper.OPER_TING:
                ting = true;
                Remove(pai, 1);
                break;
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_CHUPAI:
            case PaiOper.OPER_PIZI:
            case PaiOper.OPER_LAIZIG:
            case PaiOper.OPER_BUHUA:
                Remove(pai, 1);
                break;
        }
        if (oper >= PaiOper.OPER_CHI_L && oper <= PaiOper.OPER_AGANG)
        {
            AddMeld(oper, pai);
        }
    }

    public void ReConnect(List<byte> laiziArr, List<byte> piziArr, List<byte> paiArr, List<byte> cpgpai, List<PaiOper> cpgoper)
    {
        Init();
        SetLaizi(laiziArr, piziArr);
        AddPai(paiArr);
        for (int i = 0; i < cpgoper.Count; i++)
        {
            AddMeld(cpgoper[i], cpgpai[i]);
        }
    }

    /// <summary>
    /// The other player's discard: HU; unless ready or on the last tile also chi, peng and kong.
    /// </summary>
    public void CheckOper(Majiang dachu, bool haidilao, bool ready)
    {
        CurrOper.Clear();
        if (dachu == null || laizi.Contains(dachu.PaiVal))
        {
            return;
        }
        byte pai = dachu.PaiVal;
        if (!ready && !haidilao)
        {
            // With a discard of 17, CHI_L would need 18 and 19, but 19 lies outside the suit, so
            // Has refuses it; CHI_R would record 15.
            if (Has(pai, 1, 2))
            {
                CurrOper.Add(new OPERRet(PaiOper.OPER_CHI_L, pai));
            }
            if (Has(pai, -1, 1))
            {
                CurrOper.Add(new OPERRet(PaiOper.OPER_CHI_M, (byte)(pai - 1)));
            }
            if (Has(pai, -2, -1))
            {
                CurrOper.Add(new OPERRet(PaiOper.OPER_CHI_R, (byte)(pai - 2)));
            }
            if (hand[pai] >= 2)
            {
                CurrOper.Add(new OPERRet(PaiOper.OPER_PENG, pai));
            }
            if (hand[pai] >= 3)
            {
                CurrOper.Add(new OPERRet(PaiOper.OPER_MGANG, pai));
            }
        }
        // IsHu needs 3n+2 tiles, so the discard counts only for this test and is taken back out,
        // leaving hand unchanged.
        hand[pai]++;
        CheckHu(pai);
        hand[pai]--;
    }

    public void CheckOperZimo(byte pai, bool haidilao)
    {
        // CheckHu tests hand as it stands, so the drawn tile must already be counted; a hand of
        // 3n+1 tiles fails IsHu.
        CheckOperNoHu(haidilao, false);
        CheckHu(pai);
    }

    /// <summary>
    /// Kongs (none on the last tile) and ting, without HU.
    /// </summary>
    public void CheckOperNoHu(bool haidilao, bool ready)
    {
        CurrOper.Clear();
        if (!haidilao)
        {
            for (byte i = 1; i < cnPaiNum; i++)
            {
                if (hand[i] == 4)
                {
                    CurrOper.Add(new OPERRet(PaiOper.OPER_AGANG, i));
                }
            }
            foreach (OPERRet m in melds)
            {
                if (m.Oper == PaiOper.OPER_PENG && hand[m.Pai] > 0)
                {
                    CurrOper.Add(new OPERRet(PaiOper.OPER_BGANG, m.Pai));
                }
            }
            AddEach(PaiOper.OPER_PIZI, gang);
            AddEach(PaiOper.OPER_LAIZIG, laizi);
        }
        // No ting options while ready, after ting, or with the GameRun flag set; Tingpai then
        // keeps its earlier value.
        if (ready || ting || GameRun.Self.flgTingpaiqian0)
        {
            return;
        }
        List<byte> tingpai = new List<byte>();
        for (byte i = 1; i < cnPaiNum; i++)
        {
            // A held value is a ting choice when discarding it leaves at least one winning tile;
            // Waits works on a copy, so hand is untouched.
            if (hand[i] > 0 && Waits(hand, i).Count > 0)
            {
                tingpai.Add(i);
                CurrOper.Add(new OPERRet(PaiOper.OPER_TING, i));
            }
        }
        GameRun.Self.Tingpai = tingpai;
    }

    /// <summary>
    /// Robbing the other player's added kong.
    /// </summary>
    public void CheckOperQG(Majiang pai)
    {
        CurrOper.Clear();
        if (pai != null)
        {
            hand[pai.PaiVal]++;
            CheckHu(pai.PaiVal);
            hand[pai.PaiVal]--;
        }
    }

    public void CheckHaidinao(byte pai)
    {
        CurrOper.Clear();
        CheckHu(pai);
    }

    /// <summary>
    /// The waits after player 0 (the local hand) or player 1 (the other player's revealed hand)
    /// discards pai.
    /// </summary>
    public List<byte> uiHupai(int playerIndex, byte pai)
    {
        if (playerIndex == 0)
        {
            return Waits(hand, pai);
        }
        byte[] djpai = new byte[cnPaiNum];
        GameRun.Self.playerHandsPai.djtingpai(djpai);
        return Waits(Array.ConvertAll(djpai, b => (int)b), pai);
    }

    public List<byte> djhupai(List<byte> paiArr, byte last)
    {
        int[] c = new int[cnPaiNum];
        foreach (byte pai in paiArr)
        {
            c[pai]++;
        }
        return Waits(c, last);
    }

    private void Remove(byte pai, int num)
    {
        hand[pai] = Math.Max(0, hand[pai] - num);
    }

    private void AddMeld(PaiOper oper, byte pai)
    {
        if (oper != PaiOper.OPER_BGANG)
        {
            melds.Add(new OPERRet(oper, pai));
            return;
        }
        foreach (OPERRet m in melds)
        {
            if (m.Oper == PaiOper.OPER_PENG && m.Pai == pai)
            {
                m.Oper = PaiOper.OPER_BGANG;
            }
        }
    }

    private void AddEach(PaiOper oper, List<byte> arr)
    {
        foreach (byte pai in arr)
        {
            if (hand[pai] > 0 && !CurrOper.Exists(o => o.Oper == oper && o.Pai == pai))
            {
                CurrOper.Add(new OPERRet(oper, pai));
            }
        }
    }

    // The hand holds pai+a and pai+b of pai's suit.
    private bool Has(byte pai, int a, int b)
    {
        // lo is the lowest of the three values; comparing Suit(lo) with Suit(lo+2) keeps the
        // sequence in one suit, and by short-circuit keeps the hand indexes in range for honours
        // and low values.
        int lo = pai + Math.Min(a, 0);
        return Suit(lo) != 0 && Suit(lo) == Suit(lo + 2) && hand[pai + a] > 0 && hand[pai + b] > 0;
    }

    private void CheckHu(byte pai)
    {
        if (IsHu(hand))
        {
            CurrOper.Add(new OPERRet(PaiOper.OPER_HU, pai));
            IsAskingHu = true;
            GameMsg.Self.SendMsg_4_22(pai);
        }
    }

    /// <summary>
    /// The tiles that complete c, less one pai when c has 3n+2 tiles; ascending.
    /// </summary>
    private List<byte> Waits(int[] counts, byte pai)
    {
        int[] c = (int[])counts.Clone();
        int total = 0;
        for (int i = 1; i < cnPaiNum; i++)
        {
            total += c[i];
        }
        // With 3n+2 tiles one pai is set aside first, 14 becoming 13, and each candidate brings it
        // back to 14; a 13-tile hand is tested as is, and a 14-tile hand lacking pai keeps all 14,
        // so every 15-tile test fails.
        if (total % 3 == 2 && c[pai] > 0)
        {
            c[pai]--;
        }
        List<byte> ret = new List<byte>();
        // Candidates are honours 1-7 and suit tiles only, so flowers and the unused values between
        // suits never appear, and ret comes out ascending.
        for (byte i = 1; i <= 40; i++)
        {
            if (i <= 7 || Suit(i) != 0)
            {
                c[i]++;
                if (IsHu(c))
                {
                    ret.Add(i);
                }
                c[i]--;
            }
        }
        return ret;
    }

    /// <summary>
    /// 3n+2 tiles make n sets and a pair, or seven pairs; a laizi is any tile; a flower never wins.
    /// </summary>
    private bool IsHu(int[] counts)
    {
        int[] c = (int[])counts.Clone();
        int total = 0;
        for (int i = 1; i < cnPaiNum; i++)
        {
            total += c[i];
            if (i >= 46 && c[i] > 0)
            {
                return false;
            }
        }
        if (total % 3 != 2)
        {
            return false;
        }
        int w = 0;
        foreach (byte l in laizi)
        {
            w += c[l];
            c[l] = 0;
        }
        // 14 concealed tiles means no melds.
        int singles = 0;
        for (int i = 1; i < cnPaiNum; i++)
        {
            singles += c[i] % 2;
        }
        // Seven pairs: the 14 - w non-laizi tiles give singles the parity of w, so laizi left
        // after matching singles pair among themselves, and a count of 4 makes two pairs. Five
        // pairs, two singles and two laizi give singles 2 ≤ w 2, a win.
        if (total == 14 && singles <= w)
        {
            return true;
        }
        // Each held value in turn as the pair, a single topped up by one laizi; the rest must then
        // split into sets.
        for (int p = 1; p < cnPaiNum; p++)
        {
            int need = c[p] >= 2 ? 0 : 1;
            if (c[p] > 0 && need <= w)
            {
                int[] d = (int[])c.Clone();
                d[p] -= 2 - need;
                if (Sets(d, w - need))
                {
                    return true;
                }
            }
        }
        return w >= 2 && Sets(c, w - 2);
    }

    // The lowest tile goes into a triplet or a sequence; w laizi fill the missing tiles.
    private static bool Sets(int[] c, int w)
    {
        int i = 1;
        // The lowest held value i must belong to some set, so only sets containing it are tried;
        // each branch removes at least one i, so the recursion ends.
        while (i < cnPaiNum && c[i] == 0)
        {
            i++;
        }
        if (i == cnPaiNum)
        {
            return w % 3 == 0;
        }
        int k = Math.Min(c[i], 3);
        if (3 - k <= w)
        {
            int[] d = (int[])c.Clone();
            d[i] -= k;
            if (Sets(d, w - 3 + k))
            {
                return true;
            }
        }
        // Sequences starting at i-2, i-1 or i; tiles below i are zero there and cost laizi.
        // Example: c[10]=1, c[12]=1, w=1: the triplet needs 2 and fails, s=10 takes 10 and 12 with
        // a laizi for 11, and Sets(d, 0) returns true.
        for (int s = i - 2; s <= i; s++)
        {
            if (Suit(s) != 0 && Suit(s) == Suit(s + 2))
            {
                int[] d = (int[])c.Clone();
                int need = 0;
                for (int j = s; j < s + 3; j++)
                {
                    if (d[j] > 0)
                    {
                        d[j]--;
                    }
                    else
                    {
                        need++;
                    }
                }
                if (need <= w && Sets(d, w - need))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Honours, flowers and the gaps 8-9, 19-20 and 30-31 return 0, which stops any sequence from
    /// crossing a suit.
    /// </summary>
    private static int Suit(int pai)
    {
        if (pai >= 10 && pai <= 18)
        {
            return 1;
        }
        if (pai >= 21 && pai <= 29)
        {
            return 2;
        }
        return pai >= 32 && pai <= 40 ? 3 : 0;
    }
}
