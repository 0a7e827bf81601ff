/// <summary>
/// Pairs a tile operation with the tile value it applies to.
/// </summary>
public class OPERRet
{
    public PaiOper Oper;
    public byte Pai;

    public OPERRet(PaiOper oper, byte pai)
    {
        Oper = oper;
        Pai = pai;
    }
}
