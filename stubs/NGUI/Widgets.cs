// Stand-in for the NGUI widgets, tweener and helpers (headless: nothing is drawn).
using System.Text.RegularExpressions;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    // The widget's size before its localScale.
    public virtual Vector2 relativeSize
    {
        get { return new Vector2(1, 1); }
    }
}

public class UILabel : UIWidget
{
    // Width of one printed character, in units of the label's localScale (its font size).
    const float GlyphWidth = 0.5f;

    public string text = "";
    public Color bColor = Color.white, eColor = Color.white;

    // NGUI colour codes such as [f0f0f0] and [-] are not printed.
    public override Vector2 relativeSize
    {
        get { return new Vector2(Regex.Replace(text, @"\[([0-9a-fA-F]{6}|-)\]", "").Length * GlyphWidth, 1); }
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UISlicedSprite : UISprite
{
}

public class UIFilledSprite : UISprite
{
    public float fillAmount = 1;
}

public class UIPanel : MonoBehaviour
{
}

public class UIImageButton : MonoBehaviour
{
}

// Headless, a tween ends at once: playing forward opens its window, backward closes it.
public class UITweener : MonoBehaviour
{
    // Headless, the tween ends at once: forward opens the window (scale one), back closes it
    // (scale zero); the window's object stays active, as with NGUI's scale tween.
    public void Play(bool forward)
    {
        transform.localScale = forward ? Vector3.one : Vector3.zero;
    }
}

public static class NGUIMath
{
    // The bounds of the active widgets under child, in root's local space.
    public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
    {
        Bounds b = new Bounds(Vector3.zero, Vector3.zero);
        bool first = true;
        foreach (UIWidget w in child.GetComponentsInChildren<UIWidget>())
        {
            Vector2 size = w.relativeSize;
            for (int i = 0; i < 4; i++)
            {
                Vector3 corner = new Vector3((i % 2 - 0.5f) * size.x, (i / 2 - 0.5f) * size.y, 0);
                Vector3 p = root.InverseTransformPoint(w.transform.TransformPoint(corner));
                if (first)
                {
                    b = new Bounds(p, Vector3.zero);
                    first = false;
                }
                b.Encapsulate(p);
            }
        }
        return b;
    }
}

public static class NGUITools
{
    // Both bounds are included.
    public static int RandomRange(int min, int max)
    {
        return min == max ? min : Random.Range(min, max + 1);
    }
}

// Stand-in for NGUI's button message: on its trigger (a click, the mouse coming over or going
// out), it sends the function name to the target, with this button as the argument.
public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
    }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;

    void OnClick()
    {
        if (trigger == Trigger.OnClick)
            target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }

    void OnHover(bool isOver)
    {
        if (trigger == (isOver ? Trigger.OnMouseOver : Trigger.OnMouseOut))
            target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
