using UnityEngine;
using System.Collections;

/// <summary>
/// A chat bubble: shows a message for a time.
/// </summary>
public class UIGameTip : MonoBehaviour
{
    public UILabel lbMsg;

    public void ShowTip(string msg, float time)
    {
        gameObject.SetActive(true);
        lbMsg.text = msg;
        StopAllCoroutines();
        StartCoroutine(hide(time));
    }

    IEnumerator hide(float time)
    {
        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);
    }
}
