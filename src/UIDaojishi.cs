/*
 * Shows a filling countdown with a five-to-one number readout and, if it runs out, performs an
 * action chosen by the operation code it was started with. ShowOper starts one run and is ignored
 * while flgAni is set. Hide clears flgAni, which both hides the widget and makes the running
 * coroutine exit without the timeout action. Two timeouts in a row outside auto state switch to
 * auto state, after which each run lasts one second.
 */
using UnityEngine;
using AssemblyCSharp;

using System.Collections.Generic;
using System.Collections;

public class UIDaojishi : MonoBehaviour
{
    public UIFilledSprite cover;
    public UILabel zi;
    /// <summary>
    /// True while a countdown runs; ShowOper, ShowOperAddTime and Hide all key off it.
    /// </summary>
    bool flgAni = false;
    float ExpAniTime = 1f;
    bool isAutoState = false;
    /// <summary>
    /// Counts timeouts since auto state was last set or cleared; the setter resets it to 0.
    /// </summary>
    int Daojishi2Auto = 0;
    public bool IsAutoState
    {
        set
        {
            Daojishi2Auto = 0;
            isAutoState = value;
        }
    }
    public byte currOperType;
    // Use this for initialization
    private static UIDaojishi self = null;
    public static UIDaojishi Self
    {
        get
        {
            return self;
        }
    }
    void Start()
    {
        if (self == null)
        {
            self = this;
        }

        gameObject.SetActiveRecursively(false);
    }
    public void ShowOper(byte oper,float tm)
    {
        if (!flgAni)
        {
            gameObject.SetActiveRecursively(true);
            zi.gameObject.SetActiveRecursively(false);
            flgAni = true;
            ExpAniTime = tm;
            currOperType = oper;
            StartCoroutine(playAni(oper));
        }
    }
    public void ShowOperAddTime(float tm)
    {
        if (flgAni)
        {
            ExpAniTime += tm;
        }
    }
    public void Hide()
    {
        if (flgAni)
        {
            gameObject.SetActiveRecursively(false);
            flgAni=false;
        }
    }

    /// <summary>
    /// In auto state each countdown ends after one second, whatever ExpAniTime is.
    /// </summary>
    float getExpAnitime()
    {
        if (isAutoState)
        {
            return 1;
        }
        return ExpAniTime;
    }
    IEnumerator playAni(byte oper)
    {
        float begTime = Time.time;
        float elapsed=0;
        float progress=0;
        int lastTime=0;
        while (elapsed < getExpAnitime()&&flgAni)
        {
            elapsed = Time.time - begTime;
            progress = elapsed / ExpAniTime;
            // Seconds left, rounded up by the +1 before truncation. With ExpAniTime 10 and elapsed
            // 5.2, 10 - 5.2 + 1 = 5.8 gives 5, the first value under 6 and so the first one shown.
            int leftTime = (int)(ExpAniTime - elapsed + 1f);
            cover.fillAmount = progress;
            if (leftTime < 6)
            {
                // Plays the number animation and tick sound once per whole second rather than
                // every frame.
                if (leftTime != lastTime)
                {
                    zi.text = leftTime.ToString();
                    zi.gameObject.SetActiveRecursively(true);
                    zi.gameObject.animation.Play();
                    SoundHelper.Self.PlaySound("second", SoundType.uiSound);
                    lastTime = leftTime;
                }
            }
           
            yield return 3;
        }
        // Skipped when Hide ran during the countdown, so a hidden countdown triggers no action.
        if (flgAni)
        {
            switch (oper)
            {
                case 1:
                    UIOperHelper.Self.DaojishiOver();
                    GameRun.Self.playerHandsPai.FindPaiHuanyuan();
                    break;
                case 2:
                    GameRun.Self.DaojishiOver();
                    GameRun.Self.playerHandsPai.FindPaiHuanyuan();
                    break;
                case 3:
                    if (Desk.Players[0].State != PlayerState.unCommit)
                    {
                        MessageLogic.SendMsg_3_1(2, 0, 0);
                    }
                    UIMainOper.Self.ShowGameOper(1);
                    break;
                case 4:
                    UIOperHelper.Self.DaojishiHu();
                    GameRun.Self.playerHandsPai.FindPaiHuanyuan();
                    break;
                 
            }
            if (!isAutoState)
            {
                Daojishi2Auto++;
                // Fires on the second timeout in a row. The counter reaches 2, auto state is set,
                // which resets the counter, and the cancel-auto button is shown.
                if (Daojishi2Auto > 1)
                {
                    IsAutoState = true;
                    UIMainOper.Self.ShowGameOper(3);
                }
            }
            Hide();

        }
    }

}
