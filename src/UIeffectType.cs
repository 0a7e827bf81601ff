/// <summary>
/// Indexes UIeffectHelper.uieffectobject.
/// </summary>
public enum UIeffectType
{
    JiaB,
    TingP,
    LongW,
}
