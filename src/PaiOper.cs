/// <summary>
/// A tile operation, also its byte on the wire. OPER_NULL (0) means none.
/// </summary>
public enum PaiOper : byte
{
    OPER_NULL = 0,
    // A draw from the wall: the tutorial says FAPAI, the table ZIMO.
    OPER_FAPAI = 1,
    OPER_ZIMO = 1,
    OPER_CHUPAI,
    OPER_CHI_L,
    OPER_CHI_M,
    OPER_CHI_R,
    OPER_PENG,
    OPER_MGANG,
    OPER_BGANG,
    OPER_AGANG,
    OPER_PIZI,
    OPER_LAIZIG,
    OPER_BUHUA,
    OPER_TING,
    OPER_JIABEI,
    OPER_HU,
    OPER_ZHAHU,
    OPER_HAIDILAO,
    OPER_GUO,
}

/// <summary>
/// Tile suits, in the order HandsPai sorts them.
/// </summary>
public enum PaiHuase
{
    None,
    Feng,
    Tiao,
    Wan,
    Tong,
    Hua,
}
