/*
 * Represents one mahjong tile object. Setting PaiVal derives Huase from the value and swaps the
 * face texture and bump map through ResHelper. Boolean setters (TurnRound, IsSelected, Visible,
 * To2D/To3D, PlayShaoguang) drive the face transform, active state, layer and glow. Press and
 * hover messages are forwarded to the G_ methods, which rebroadcast them on static events shared
 * by every tile, gated by EventsEnable, tingpai and uiEventsEnable. LocalPos keeps the first
 * position it is given, and Init returns the tile there in a reset state. MoveTo overloads either
 * snap at once or run per-frame coroutines that interpolate position, scale and rotation.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Signature for every tile event; handlers receive the tile that raised it.
/// </summary>
public delegate void paiEvents(Majiang pai);

public class Majiang : MonoBehaviour
{
    public Renderer PaiRender;//牌子前面的材质
    private byte paiVal, owner;//牌值
    public PaiHuase Huase = PaiHuase.None;
    private byte paiXuhao;
    public GameObject Shaoguang;//显示牌的光效
    public bool EventsEnable = false;//点击事件开关
    public MeshFilter currMesh;
    public bool uiEventsEnable = false;
    private int backColorIndex = 0;
    private bool visible = false;
    private bool bInit = false;
    private Vector3 initPos;
    /// <summary>
    /// Starts true; while false, the game-side events in the G_ methods stop firing but the UI-side
    /// events can still fire.
    /// </summary>
    private bool tingpai = true;
    private bool chahu = false;
    /// <summary>
    /// 点击事件让外部游戏调用
    /// </summary>
    public static event paiEvents paiClick;
    public static event paiEvents uipaiClick;
    public byte Owner
    {
        get { return owner; }
        set { owner = value; }
    }

    public byte PaiXuhao
    {
        get { return paiXuhao; }
        set { paiXuhao = value; }
    }

    public bool Tingpai
    {
        set { tingpai = value; }
    }
    public static event paiEvents paiMouseIn;
    public static event paiEvents uipaiMouseIn;
    public static event paiEvents paiMouseOut;
    public static event paiEvents uipaiMouseOut;

    /// <summary>
    /// 牌值属性
    /// </summary>
    public byte PaiVal
    {
        get
        {
            return paiVal;
        }
        // Assigning re-derives Huase and reloads both textures; GetMJRes returns null for an
        // unknown value, which leaves the material without that texture.
        set
        {
            paiVal = value;
            updateHuase();
            PaiRender.material.mainTexture = ResHelper.GetMJRes(value, false);
            PaiRender.material.SetTexture("_BumpMap", ResHelper.GetMJRes(value, true));
        }
    }
    public int BackColorIndex
    {
        set
        {
            // The field starts at 0, so setting 0 before any other value keeps the existing mesh;
            // only a change swaps it.
            if(backColorIndex != value)
            {
                currMesh.mesh = ChangeCol.GetMesh(value);
                backColorIndex = value;
            }
        }
    }
    /// <summary>
    /// 更新牌的花色
    /// </summary>
    private void updateHuase()
    {
        // Thresholds are tested in order, so each suit covers a range: 12 fails <8, passes <19 and
        // gives Tiao, while 45 falls through to Hua.
        if (paiVal < 8) Huase = PaiHuase.Feng;
        else if (paiVal < 19) Huase = PaiHuase.Tiao;
        else if (paiVal < 30) Huase = PaiHuase.Wan;
        else if (paiVal < 41) Huase = PaiHuase.Tong;
        else Huase = PaiHuase.Hua;
    }

    public bool TurnRound
    {
        set
        {
            // The false rotation is the same one Init applies, so a reset tile has the
            // TurnRound=false orientation.
            if(value)
                PaiRender.transform.localRotation = Quaternion.Euler(0, 0, -90);
            else
                PaiRender.transform.localRotation = Quaternion.Euler(0, -180, 90);
        }
    }

    public bool IsSelected
    {
        set
        {
            // Selection lifts only the face renderer by -0.06 on local z; clearing does nothing
            // while ChaHu is set, so a ChaHu tile stays raised.
            if (value)
                PaiRender.transform.localPosition = new Vector3(0, 0, -0.06f);
            else if(!ChaHu)
                PaiRender.transform.localPosition = Vector3.zero;
        }
    }
    public bool Visible
    {
        get { return visible; }
        set
        {
            visible = value;
            // Active state is touched only on a change. Hiding clears selection first and
            // deactivates all children, while showing activates only this object and the face
            // renderer.
            if(gameObject.active != value)
            {
                if (value)
                {
                    gameObject.active = value;
                    PaiRender.gameObject.active = value;
                }
                else
                {
                    IsSelected = false;
                    gameObject.SetActiveRecursively(value);
                }
            }
        }
    }
    public bool To2D
    {
        set
        {
            // Only true acts: it shows the tile and moves it to the 2D layer; false is ignored,
            // and To3D is the way back.
            if (value)
            {
                Visible = value;
                LayerHelper.SetLayer(this.transform, true);
            }
        }
    }
    public bool To3D
    {
        set
        {
            if (value)
            {
                Visible = value;
                LayerHelper.SetLayer(this.transform, false);
            }
        }
    }

    public Vector3 LocalPos
    {
        get
        {
            return initPos;
        }
        set
        {
            // Only the first assignment is kept, so later repositioning doesn't change where Init
            // returns the tile.
            if (!bInit)
            {
                bInit = true;
                initPos = value;
            }
        }
    }
    public bool PlayShaoguang
    {
        set
        {
            // Compares the glow object's own active flag so the recursive activation runs only on
            // a change.
            if (Shaoguang.active != value)
            {
                Shaoguang.SetActiveRecursively(value);
            }
        }
    }
    /// <summary>
    /// 查胡显示flag
    /// </summary>
    public bool ChaHu
    {
        get { return chahu; }
        set
        {
            // The flag is set before IsSelected because lowering reads ChaHu. Clearing it first is
            // what lets the face drop back.
            chahu = value;
            if (value)
                this.IsSelected = true;
            else
                this.IsSelected = false;
        }
    }

    public void Init()
    {
        // Restores the tile for reuse: first LocalPos, unit scale, parent's rotation, animation
        // stopped, face rotated and positioned as unselected, game events off.
        transform.localPosition = initPos;
        transform.localScale = new Vector3(1, 1, 1);
        transform.rotation = transform.parent.rotation;

        animation.Stop();
        PaiRender.transform.localRotation = Quaternion.Euler(0, -180, 90);
        PaiRender.transform.localPosition = Vector3.zero;

        EventsEnable = false;
        
        // To3D=true makes the tile visible while resetting its layer, then Visible=false hides it,
        // so the net result is a hidden tile on the 3D layer.
        To3D = true;
        // Writes the field rather than PaiVal, so the old textures stay on the material until the
        // next PaiVal assignment.
        paiVal = 0;
        Visible = false;
        Huase = PaiHuase.None;
    }

    public void ChangeColor(Color32 col)
    {
        PaiRender.material.color = col;
    }

    public void ReColor()
    {
        PaiRender.material.color = new Color32(244, 244, 244, 1);
    }

    public void AddAni(string name)
    {
        // A clip is added once per name; later calls with the same name reuse it.
        if (animation[name] == null)
        {
            animation.AddClip(MJAniRes.Self.GetAni(name), name);
        }
    }

    void OnPress(bool isPressed)
    {
        // Only the press-down raises a click; the release is ignored.
        if (isPressed)
        {
            G_OnMouseDown();
        }
    }
    void OnHover(bool isOver)
    {
        if (isOver)
            G_OnMouseEnter();
        else
            G_OnMouseExit();
    }

    public void G_OnMouseDown()
    {
        // Game handlers need both tingpai and EventsEnable, UI handlers only uiEventsEnable, so
        // one press can raise both events.
        if (tingpai && EventsEnable && paiClick != null)
            paiClick(this);
        if (uiEventsEnable && uipaiClick != null)
            uipaiClick(this);
    }
    public void G_OnMouseEnter()
    {
        if (tingpai && EventsEnable && paiMouseIn != null)
            paiMouseIn(this);
        if (uiEventsEnable && uipaiMouseIn != null)
            uipaiMouseIn(this);
    }
    public void G_OnMouseExit()
    {
        if (tingpai && EventsEnable && paiMouseOut != null)
            paiMouseOut(this);
        if (uiEventsEnable && uipaiMouseOut != null)
            uipaiMouseOut(this);
    }

    public void MoveTo(Vector3 pos, float time = 0)
    {
        // Coroutines don't run on an inactive object, so a hidden tile, or a time of 0, jumps
        // straight to pos.
        if (time > 0 && gameObject.active)
            StartCoroutine(move(pos, time));
        else
            transform.localPosition = pos;
    }

    IEnumerator move(Vector3 endPos, float time)
    {
        float val = 0;
        float smoothval = 0;
        float bTime = Time.time;

        Vector3 begPos = transform.localPosition;
        // Elapsed time is measured from the start; with time 0.5, a frame at 0.25 s puts the tile
        // halfway, and the last frame's fraction above 1 is clamped by Vector3.Lerp so it ends
        // exactly at endPos.
        while (val < time)
        {
            val = Time.time - bTime;
            smoothval = val / time;
            transform.localPosition = Vector3.Lerp(begPos, endPos, smoothval);
            // Yielding a non-null value waits one frame.
            yield return 2;
        }

    }
    public void MoveTo(Vector3 pos, Vector3 scale, float time)
    {
        if (time > 0 && gameObject.active)
            StartCoroutine(moveScale(pos, scale, time));
        else
        {
            transform.localPosition = pos;
            transform.localScale = scale;
        }
    }

    IEnumerator moveScale(Vector3 endPos, Vector3 endScale, float time)
    {
        float val = 0;
        float smoothval = 0;
        float bTime = Time.time;

        Vector3 begPos = transform.localPosition;
        Vector3 begScale = transform.localScale;
        while (val < time)
        {
            val = Time.time - bTime;
            smoothval = val / time;
            transform.localPosition = Vector3.Lerp(transform.localPosition, endPos, smoothval);
            transform.localScale = Vector3.Lerp(transform.localScale, endScale, smoothval);
            yield return 2;
        }

    }

    public void MoveTo(Transform fromTrans, Transform toTrans, float time)
    {
        if(time > 0 && gameObject.active)
            StartCoroutine(moveTrans(fromTrans, toTrans, time));
        else
        {
            // The snap copies world position and rotation but local scale from toTrans.
            transform.position = toTrans.position;
            transform.rotation = toTrans.rotation;
            transform.localScale = toTrans.localScale;
        }
    }

    IEnumerator moveTrans(Transform fromTrans, Transform toTrans, float time)
    {
        float val = 0;
        float smoothval = 0;
        float bTime = Time.time;

        // Both endpoints are sampled once at the start, so moving either transform during the
        // tween has no effect on it.
        Vector3 fpos = fromTrans.position;
        Vector3 tpos = toTrans.position;
        Vector3 fscale = fromTrans.localScale;
        Vector3 tscale = toTrans.localScale;
        Quaternion fquat = fromTrans.rotation;
        Quaternion tquat = toTrans.rotation;

        while (val < time)
        {
            val = Time.time - bTime;
            smoothval = val / time;
            transform.position = Vector3.Lerp(fpos, tpos, smoothval);
            transform.rotation = Quaternion.Slerp(fquat, tquat, smoothval);
            transform.localScale = Vector3.Lerp(fscale, tscale, smoothval);
            yield return 2;
        }
    }

}
