/*
 * Shows a panel with a single Majiang tile, the current room name and a multiplier label. Start
 * finds those children by name and hides the panel, so SetLaizi, SetBeilv and the show methods
 * need Start to have run first.
 */
using UnityEngine;
using System.Collections;
using AssemblyCSharp;
using Assets.Script.Common;

public class UILaizi : MonoBehaviour
{

    UILabel lbbei;
    UILabel fanjianroom;

    private Majiang mj;
    Transform imgAni=null;

    private static UILaizi self = null;
    public static UILaizi Self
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
        lbbei = transform.FindChild("lbJiabei").GetComponent<UILabel>();
        mj = transform.FindChild("mjLaizi").GetComponent<Majiang>();
        fanjianroom = transform.FindChild("lbRoomName").GetComponent<UILabel>();
        imgAni=transform.FindChild("imgAni");
        Hide();
    }

    public void SetLaizi(byte val)
    {
        mj.PaiVal = val;
    }

    public void SetBeilv(int val)
    {
        lbbei.text = "X " + val;
    }

    /// <summary>
    /// Refreshes the room name and shows the panel, with the multiplier label and animation image
    /// kept hidden until ShowBeilv.
    /// </summary>
    public void ShowLaizi()
    {
        Getroom();
        gameObject.SetActiveRecursively(true);
        lbbei.gameObject.SetActiveRecursively(false);
        imgAni.gameObject.SetActiveRecursively(false);
        mj.Visible = false;
        mj.Visible = true;
    }
    void Getroom()
    {
        // The room name is left as it was when no current room type is returned.
        if (Room.GetCurrRoomType() != null)
        {
            fanjianroom.text = Room.GetCurrRoomType().RoomName;
        }
    }
    /// <summary>
    /// Unlike ShowLaizi, this keeps the room name and the multiplier label in whatever state they
    /// were in.
    /// </summary>
    public void ReShow()
    {
        gameObject.SetActiveRecursively(true);

        imgAni.gameObject.SetActiveRecursively(false);
        mj.Visible = false;
        mj.Visible = true;
       
    }
    public void Hide()
    {
        gameObject.SetActiveRecursively(false);
    }

    public void ShowBeilv()
    {
        StartCoroutine(showBeilv());
    }
    /// <summary>
    /// Leaves the multiplier label showing, but shows the animation image for only half a second.
    /// </summary>
    IEnumerator showBeilv()
    {
        SoundHelper.Self.PlaySound("btnChi", SoundType.uiSound);
        imgAni.gameObject.SetActiveRecursively(true);
        lbbei.gameObject.SetActiveRecursively(true);
        yield return new WaitForSeconds(0.5f);
        imgAni.gameObject.SetActiveRecursively(false);
    }
}
