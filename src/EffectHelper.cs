using UnityEngine;
using System.Collections;

public enum EffectNameIndex
{
    Huang,
    Fangpao,
    Zimo,
}

/// <summary>
/// Table effects: prefabs shown at a place for a time, the call effects of operations and the
/// marker over the current discard.
/// </summary>
public class EffectHelper : MonoBehaviour
{
    // Indexed by EffectNameIndex.
    public GameObject[] Effects;
    public GameObject OperEffect;
    // Where each player's call effect shows.
    public Transform[] OperPoint;
    public GameObject CurrDachu;

    private static EffectHelper self = null;
    public static EffectHelper Self
    {
        get { return self; }
    }

    void Start()
    {
        if (self == null)
            self = this;
        CurrDachu.SetActive(false);
    }

    public GameObject ShowEffect(EffectNameIndex index, Transform place, float time)
    {
        GameObject item = GameObject.Instantiate(Effects[(int)index]) as GameObject;
        item.transform.parent = place;
        item.transform.localPosition = Vector3.zero;
        GameObject.Destroy(item, time);
        return item;
    }

    // Only the called operations (chi, peng, kongs, ting, hu) have an effect.
    public void ShowOperEffect(byte playerIndex, PaiOper oper)
    {
        if ((oper >= PaiOper.OPER_CHI_L && oper <= PaiOper.OPER_AGANG) || oper == PaiOper.OPER_TING || oper == PaiOper.OPER_HU)
        {
            GameObject item = GameObject.Instantiate(OperEffect) as GameObject;
            item.name = oper.ToString();
            item.transform.parent = OperPoint[playerIndex];
            item.transform.localPosition = Vector3.zero;
            GameObject.Destroy(item, 1);
        }
    }

    public void ShowCurrDachu(Transform pai)
    {
        CurrDachu.SetActive(true);
        CurrDachu.transform.position = pai.position;
    }

    public void HideCurrDachu()
    {
        CurrDachu.SetActive(false);
    }
}
