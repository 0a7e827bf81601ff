/*
 * Drives two seat badges and their info popups. Start finds the children user0/user1 (name label,
 * back sprite, collider) and frm0/frm1 (id, name, coin, quan, head, VIP sprite and five icons). It
 * hides every badge and popup and registers the first instance as Self. ShowUserInfo fills a badge
 * from Desk.Players, sizes its background to the text and fills the popup; HideUser reverses this.
 * Mouse-in and mouse-out handlers show or hide one popup, and sm_click_user toggles all of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIUserInfo : MonoBehaviour
{
    UILabel[] userNames = new UILabel[2];
    UISprite[] backImg = new UISprite[2];
    Collider[] enableCollider = new Collider[2];

    UILabel[] uInfo_Name = new UILabel[2];
    UILabel[] uInfo_Coin = new UILabel[2];
    UILabel[] uInfo_Quan = new UILabel[2];
    UISprite[] uInfo_Head = new UISprite[2];
    UISprite[] uInfo_Viplv = new UISprite[2];
    UILabel[] uInfo_id = new UILabel[2];
    List<UISprite>[] uInfo_Icon = new List<UISprite>[2];

    Transform[] frm = new Transform[2];

    private static UIUserInfo self = null;
    public static UIUserInfo Self
    {
        get { return UIUserInfo.self; }
    }

    void Start()
    {

        // Only the first instance becomes Self; a later one still runs but cannot be reached
        // through Self.
        if (self == null)
        {
            self = this;
        }
        for (int i = 0; i < 2; i++)
        {
            Transform trans = transform.FindChild("user" + i);
            userNames[i] = trans.FindChild("name").GetComponent<UILabel>();
            backImg[i] = trans.FindChild("back").GetComponent<UISprite>();
            // The seat's own collider; its enabled state also records whether the seat is shown,
            // which sm_click_user reads.
            enableCollider[i] = trans.collider;

            userNames[i].enabled = false;
            backImg[i].enabled = false;
            enableCollider[i].enabled = false;
        }

        for (byte idx = 0; idx < 2; ++idx)
        {
            frm[idx] = transform.FindChild("frm" + idx);
            uInfo_id[idx] = frm[idx].FindChild("lbid").GetComponent<UILabel>();
            uInfo_Name[idx] = frm[idx].FindChild("lbName").GetComponent<UILabel>();
            uInfo_Coin[idx] = frm[idx].FindChild("lbCoin").GetComponent<UILabel>();
            uInfo_Quan[idx] = frm[idx].FindChild("lbQuan").GetComponent<UILabel>();
            uInfo_Head[idx] = frm[idx].FindChild("headimg").GetComponent<UISprite>();
            uInfo_Viplv[idx] = frm[idx].FindChild("lvimg").GetComponent<UISprite>();

            uInfo_Icon[idx] = new List<UISprite>();
            for (int i = 0; i < 5; ++i)
            {
                UISprite sp = frm[idx].FindChild("lvico" + i).GetComponent<UISprite>();
                uInfo_Icon[idx].Add(sp);
            }
            // Every popup starts hidden until ShowFrm or sm_click_user opens it.
            HideFrm(idx);
        }
    }
    private void HideFrm(byte playerIndex)
    {
        frm[playerIndex].gameObject.SetActiveRecursively(false);
    }
    private void ShowFrm(byte playerIndex)
    {
        frm[playerIndex].gameObject.SetActiveRecursively(true);
    }


    public void Init()
    {


    }


    public void ShowUserInfo(byte playerIdx)
    {
        // NGUI color codes: the nickname in light grey and the coin in orange, each closed by [-].
        userNames[playerIdx].text = string.Format("[f0f0f0]{0}[-]   [f8AA00]{1}[-]", Desk.Players[playerIdx].shortNick, Desk.Players[playerIdx].GetCoin(Room.currRoomInfo.coinType));
        userNames[playerIdx].enabled = true;

        backImg[playerIdx].enabled = true;
        enableCollider[playerIdx].enabled = true;

        float x = 0;
        // Measures the label relative to its parent and widens the back sprite to the text width
        // plus 20, with the height fixed at 20. Example: a label 140 wide gives a scale of 160 x
        // 20.
        Bounds labelBounds = NGUIMath.CalculateRelativeWidgetBounds(userNames[playerIdx].transform.parent, userNames[playerIdx].transform);
        x += (labelBounds.size.x + 20);

        backImg[playerIdx].transform.localScale = new Vector3(x, 20, 1);

        showUserInfoFrm(playerIdx);
    }
    public void HideUser(byte playerIdx)
    {
        userNames[playerIdx].enabled = false;
        backImg[playerIdx].enabled = false;
        enableCollider[playerIdx].enabled = false;
        HideFrm(playerIdx);
        // Also closes popup 0 whenever it is open, so hiding seat 1 hides both popups.
        if (frm[0].gameObject.active)
        {
            HideFrm(0);
        }

    }
    private void showUserInfoFrm(byte playerIdx)
    {
        long coin = Desk.Players[playerIdx].m_Coin6;
        uInfo_id[playerIdx].text = string.Format("ID:{0}", Desk.Players[playerIdx].Uid);
        uInfo_Name[playerIdx].text = Desk.Players[playerIdx].shortNick;
        // Coin shows m_Coin0 and quan shows m_Coin5, while both VIP values come from m_Coin6.
        uInfo_Coin[playerIdx].text = Desk.Players[playerIdx].m_Coin0.ToString();
        uInfo_Quan[playerIdx].text = Desk.Players[playerIdx].m_Coin5.ToString();
        uInfo_Head[playerIdx].spriteName = Desk.Players[playerIdx].HeadImgName;
        // viplv picks the lv sprite. vipshu is GetVIPLevel modulo 5 plus 1; that many icons get
        // ico0 and the rest get ico6. Example: level 7 gives 7 % 5 + 1 = 3, so 3 icons are ico0
        // and 2 are ico6.
        int viplv = GameSDK.GetVipLevelByCoin6(coin);
        int vipshu = GameSDK.GetVIPLevel(coin) % 5 + 1;
        uInfo_Viplv[playerIdx].spriteName = "lv" + viplv;
        string curico = "ico0";
        for (int i = 0; i < vipshu; ++i)
        {
            uInfo_Icon[playerIdx][i].spriteName = curico;
        }
        for (int i = vipshu; i < 5; ++i)
        {
            uInfo_Icon[playerIdx][i].spriteName = "ico6";
        }

    }

    void sm_mousein_user0() { ShowFrm(0); }
    void sm_mousein_user1() { ShowFrm(1); }
    void sm_mousein_user2() { ShowFrm(2); }
    void sm_mousein_user3() { ShowFrm(3); }

    void sm_mouseout_user0() { HideFrm(0); }
    void sm_mouseout_user1() { HideFrm(1); }
    void sm_mouseout_user2() { HideFrm(2); }
    void sm_mouseout_user3() { HideFrm(3); }
    /// <summary>
    /// Toggles every frame: an open frame closes them all. It opens only the seats whose collider
    /// is enabled, which means the seats shown by ShowUserInfo.
    /// </summary>
    void sm_click_user()
    {
        if (frm[0].gameObject.active || frm[1].gameObject.active)
        {
            for (byte idx = 0; idx < 2; idx++)
            {
                HideFrm(idx);

            }
        }
        else
        {
            for (byte idx = 0; idx < 2; idx++)
            {
                if (enableCollider[idx].enabled)
                {
                    ShowFrm(idx);
                }
            }
        }





    }
}
