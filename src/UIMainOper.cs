/*
 * Holds the four game buttons (begin, ready, leave, cancel auto) and shows one set of them by a
 * type code, but only while the login state is PLAYING; in any other state ShowGameOper hides them
 * all. Showing the ready/leave set also starts a ten-second UIDaojishi countdown with code 3. When
 * that countdown expires, it sends SendMsg_3_1(2, 0, 0) for a committed player and calls back
 * ShowGameOper(1). The click handlers send messages according to the seat-0 player state and then
 * hide the buttons.
 */
using UnityEngine;

public class UIMainOper : MonoBehaviour
{

    /// <summary>
    /// Indices are fixed by Start: 0 begin, 1 ready, 2 leave, 3 cancel auto.
    /// </summary>
    UIImageButton[] AllBtn = new UIImageButton[cnButtonNum];
    const int cnButtonNum = 4;
    private static UIMainOper self = null;
    public static UIMainOper Self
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
        AllBtn[0] = transform.FindChild("btnBegin").GetComponent<UIImageButton>();
        AllBtn[1] = transform.FindChild("btnReady").GetComponent<UIImageButton>();
        AllBtn[2] = transform.FindChild("btnLeave").GetComponent<UIImageButton>();
        AllBtn[3] = transform.FindChild("btnUnAuto").GetComponent<UIImageButton>();  
        foreach (UIImageButton btn in AllBtn)
        {

            btn.gameObject.SetActiveRecursively(false);
        }
      
    }

     
    //显示游戏操作按钮：1，开始，2，预备离开3，取消托管
    public void ShowGameOper(byte type)
    { 
        // Type codes other than 1 to 3 change nothing while playing.
        if (MessageLogic.m_LoginState == (byte)CStateType.PLAYING)
        {
            if (type == 1)//显示开始
            {
                AllBtn[0].gameObject.SetActiveRecursively(true);
                AllBtn[1].gameObject.SetActiveRecursively(false);
                AllBtn[2].gameObject.SetActiveRecursively(false);
                AllBtn[3].gameObject.SetActiveRecursively(false); 
            }
            else if (type == 2)//显示预备离开
            {
                AllBtn[0].gameObject.SetActiveRecursively(false);
                AllBtn[1].gameObject.SetActiveRecursively(true);
                AllBtn[2].gameObject.SetActiveRecursively(true);
                AllBtn[3].gameObject.SetActiveRecursively(false);
                UIDaojishi.Self.ShowOper(3,10);
            }
            else if (type == 3)
            {//显示取消托管
                AllBtn[0].gameObject.SetActiveRecursively(false);
                AllBtn[1].gameObject.SetActiveRecursively(false);
                AllBtn[2].gameObject.SetActiveRecursively(false);
                AllBtn[3].gameObject.SetActiveRecursively(true); 
            }
        }
        else
        {
            Hide();
        }
    }
    /// <summary>
    /// Besides hiding the buttons, clears auto state and stops any running countdown without its
    /// timeout action.
    /// </summary>
    public void Hide()
    {
        foreach (UIImageButton btn in AllBtn)
        {
            if (btn.gameObject.active)
            {
                btn.gameObject.SetActiveRecursively(false);
            }
        }
        UIDaojishi.Self.IsAutoState = false;
        UIDaojishi.Self.Hide();
    }

    void sm_Begin_Click()
    {
        if (MessageLogic.m_LoginState == (byte)CStateType.PLAYING)
        {
            // An uncommitted player sends SendMsg_3_1(1, 0, 0), a player in robot state sends
            // nothing, and any other state sends SendMsg_4_1(true).
            if (Desk.Players[0].State == PlayerState.unCommit)
            {
                MessageLogic.SendMsg_3_1(1, 0, 0);
            }
            else if(Desk.Players[0].State != PlayerState.robot){
                GameMsg.Self.SendMsg_4_1(true);
            }

        }
        Hide();
    }
    /// <summary>
    /// Sends the same messages as the begin button.
    /// </summary>
    void sm_Ready_Click()
    {
        if (MessageLogic.m_LoginState == (byte)CStateType.PLAYING)
        {
            if (Desk.Players[0].State == PlayerState.unCommit)
            {
                MessageLogic.SendMsg_3_1(1, 0, 0);
            }
            else if (Desk.Players[0].State != PlayerState.robot)
            {
                GameMsg.Self.SendMsg_4_1(true);
            }
        }
        Hide();
    }
    void sm_Leave_Click()
    {
        //提示退出
        if (MessageLogic.m_LoginState == (byte)CStateType.PLAYING)
        {
            // A committed player sends the code 2 message and then the code 1 message; an
            // uncommitted one sends only the code 1 message.
            if (Desk.Players[0].State != PlayerState.unCommit)
            {
                
                MessageLogic.SendMsg_3_1(2, 0, 0);//提交
                MessageLogic.SendMsg_3_1(1, 0, 0);
            }
            else
            {
                if (Desk.Players[0].State == PlayerState.unCommit)
                {
                    MessageLogic.SendMsg_3_1(1, 0, 0);

                }
            }
        }
        Hide();
    }
    /// <summary>
    /// Unlike Hide, this clears auto state but leaves any running countdown on screen.
    /// </summary>
    void sm_UnAuto_Click()
    {
        foreach (UIImageButton btn in AllBtn)
        {
            if (btn.gameObject.active)
            {
                btn.gameObject.SetActiveRecursively(false);
            }
        }
        UIDaojishi.Self.IsAutoState = false;
    }
}
