using UnityEngine;

/// <summary>
/// Layer设置
/// </summary>
public class LayerHelper {
    /// <summary>
    /// 2d UI Layer
    /// </summary>
    private static int Layer2d = LayerMask.NameToLayer("2d");  //获取层，参数是字符串

    /// <summary>
    /// 3d Layer
    /// </summary>
    private static int Layer3d = LayerMask.NameToLayer("3d");

    /// <summary>
    /// 设置到指定的Layer
    /// </summary>
    /// <param name="transform">目标</param>
    /// <param name="is2d">true为2d Layer</param>
    public static void SetLayer(Transform transform, bool is2d)
    {
        // Layers are looked up once, when the class is first used, by the names "2d" and "3d".
        int layer= Layer3d;
        if (is2d)
        {
            layer= Layer2d;
        }
        transform.gameObject.layer = layer;
        int children = transform.GetChildCount();
        if (children > 0)
        {
            for (int i = 0; i < children; i++)
            {
                // The recursion applies the layer to the whole subtree, not just the given object.
                SetLayer(transform.GetChild(i), is2d);
            }
        }
    }
}
