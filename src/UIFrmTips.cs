/*
 * Shows a one-line tip chosen by type and, when given a positive time, hides it again after that
 * many seconds; a zero or negative time leaves it up until HideTip.
 */
using UnityEngine;
using System.Collections;

public class UIFrmTips : MonoBehaviour
{
     
    UILabel lbTip;
    private static UIFrmTips self = null;
    public static UIFrmTips Self
    {
        get
        {
           
            return self;
        }
    }
    // Use this for initialization
    void Start()
    {
        if (self == null)
        {
            self = this;
        }
        lbTip = gameObject.transform.FindChild("lbTip").GetComponent<UILabel>();
        HideTip();
    }
    public void ShowTip(int type,float time)
    {
        gameObject.SetActiveRecursively(true);

        // Only types 1 and 2 set text; any other type shows whatever text the label already holds.
        if (type == 1)//牌墩结束
        {
            lbTip.text = GameString.cnString.Tp_paidui;
        }
        else if (type==2)
        {
            lbTip.text = GameString.cnString.Tp_likai;
        }

        // An earlier tip's timer must not hide this one.
        StopAllCoroutines();
        if (time > 0)
        {
            StartCoroutine(Hide(time));
        }
    }
    IEnumerator Hide(float tm)
    {
        yield return new WaitForSeconds(tm);
        HideTip();
    }
    public void HideTip()
    {
        gameObject.SetActiveRecursively(false);
    }
}
