using UnityEngine;

/// <summary>
/// Static forms of the one-axis position setters in CCTransformExtensions.
/// </summary>
public static class CCPosition
{
    public static void Set_Y(Transform transform, float y)
    {
        transform.Set_Y(y);
    }

    public static void SetLocal_X(Transform transform, float x)
    {
        transform.SetLocal_X(x);
    }

    public static void SetLocal_Y(Transform transform, float y)
    {
        transform.SetLocal_Y(y);
    }

    public static void SetLocal_Z(Transform transform, float z)
    {
        transform.SetLocal_Z(z);
    }
}
