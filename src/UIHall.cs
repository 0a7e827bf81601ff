using UnityEngine;

/// <summary>
/// On the hall UI camera; the tutorial switches that camera off while it runs.
/// </summary>
public class UIHall : MonoBehaviour
{
    public static Camera static_hallUICamera;

    void Awake()
    {
        static_hallUICamera = GetComponent<Camera>();
    }
}
