/*
 * Drives the table-top indicators. Seat markers switch to the dealer's version, a highlight bar
 * loops for the player now acting, and a two-digit count is drawn by shifting texture offsets.
 * Start stores the instance as a static singleton, and lastOperIndex remembers whose bar is
 * looping.
 */
using UnityEngine;

public class DeskShowOper : MonoBehaviour {
    /************************************场地头部以及头部光特效*********************************************/
    public Transform[] transSeat = new Transform[5];        //场地头部章与特效

    public Transform[] colorBar = new Transform[2];
    /************************************场地头部以及头部光特效 end*********************************************/

    public Renderer[] num_rect = new Renderer[2];            //剩余牌数量纹理

    /// <summary>
    /// 5 means no bar is looping yet; ShowOper only touches an old bar for indexes below 4.
    /// </summary>
    byte lastOperIndex = 5;
    /// <summary>
    /// Texture offsets indexed by digit, 0 to 9.
    /// </summary>
    float[] offset = new float[]{ 0.8785f, 0,             //数字纹理偏移
                                  0.0948f,   0.193f,   0.2895f,    0.388f,
                                  0.485f,     0.587f,   0.682f,     0.78f };

    // Use this for initialization
    void Start () {
        if (self == null)
        {
            self = this;
        }
        for (int i = 0; i < 2; i++)
        {
            transSeat[2 + i].gameObject.SetActiveRecursively(false);
        }
        num_rect[0].enabled = false;
        num_rect[1].enabled = false ;
	}
    private static DeskShowOper self = null;

    public static DeskShowOper Self
    {
        get { return DeskShowOper.self; }
    }

    public void Init()
    {
        lastOperIndex = 5;
        for (int i = 0; i < 2; i++)
        {
            colorBar[i].animation["currOperAni"].wrapMode = WrapMode.Once;
        }
        for (int i = 0; i < 2; i++)
        {
            transSeat[i].gameObject.SetActiveRecursively(true);
            transSeat[2 + i].gameObject.SetActiveRecursively(false);
        }
        num_rect[0].enabled = false;
        num_rect[1].enabled = false;
    }

    public void ShowSeat(byte zhuangindex)
    {
        byte mylocation = Desk.Players[0].Siteid; //true seat
        switch (mylocation)
        {
            case 1:
                transform.rotation =  Quaternion.Euler(270, 180, 0);
                break;
            case 2:
                transform.rotation = Quaternion.Euler(270, 0, 0);
                break;
        }
        // Seat markers pair up as index and index + 2: the dealer's plain marker is hidden and its
        // counterpart shown. Only Siteid 1 and 2 rotate the board; any other value keeps the
        // current rotation.
        transSeat[zhuangindex + 2].gameObject.SetActiveRecursively(true);
        transSeat[zhuangindex].gameObject.SetActiveRecursively(false);
    }
    public void ShowOper(byte playerIndex)
    {
        if (playerIndex != lastOperIndex)
        {
            if (lastOperIndex < 4)
            {
                // The previous bar switches to Once so it no longer loops.
                colorBar[lastOperIndex].animation["currOperAni"].wrapMode = WrapMode.Once;
            }
            // playerIndex must be 0 or 1, the two bars.
            colorBar[playerIndex].animation["currOperAni"].wrapMode = WrapMode.Loop;
            colorBar[playerIndex].animation.Play();
            lastOperIndex = playerIndex;
        }
    }

    /// <summary>
    /// 显示剩余牌数量
    /// </summary>
    public void ShowLeftPai(int num)
    {
        // The shown figure is one less than num. For example, 37 shows 36 using offset[3] and
        // offset[6], and num 1 shows 00. A num of 0, or of 101 and above, hides both digits.
        num--; 
        if (num < 0 || num > 99)//修改显示到99
        {
            num_rect[0].enabled = false;
            num_rect[1].enabled = false;
            return;
        }
        if (!num_rect[0].enabled)
        {
            num_rect[0].enabled = true;
            num_rect[1].enabled = true;
        }
        int numGew = num % 10;   //拿到个位数
        int numTen = num / 10;   //拿到十位数
        num_rect[0].material.mainTextureOffset = new Vector2(offset[numTen], 0);
        num_rect[1].material.mainTextureOffset = new Vector2(offset[numGew], 0);
    }
}
