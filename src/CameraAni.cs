using UnityEngine;

/// <summary>
/// The table camera's clips: a win swings it toward the winner's side ("huAni0", "huAni1").
/// </summary>
public class CameraAni : MonoBehaviour
{
    private static CameraAni self = null;
    public static CameraAni Self
    {
        get { return self; }
    }

    void Start()
    {
        if (self == null)
            self = this;
    }

    public void PlayHuAnim(byte winner)
    {
        animation.Play("huAni" + winner);
    }
}
