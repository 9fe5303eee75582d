using UnityEngine;

/// <summary>
/// Tween shortcuts on LeanTween: each starts a tween on the object with the given ease and returns
/// at once; Stop cancels every tween running on the object.
/// </summary>
public static class CCAction
{
    public static void Move(GameObject gameObject, Vector3 to, float time, LeanTweenType ease)
    {
        LeanTween.move(gameObject, to, time).setEase(ease);
    }

    public static void MoveLocal(GameObject gameObject, Vector3 to, float time, LeanTweenType ease)
    {
        LeanTween.moveLocal(gameObject, to, time).setEase(ease);
    }

    public static void MoveLocalX(GameObject gameObject, float x, float time, LeanTweenType ease)
    {
        LeanTween.moveLocalX(gameObject, x, time).setEase(ease);
    }

    public static void MoveLocalY(GameObject gameObject, float y, float time, LeanTweenType ease = LeanTweenType.linear)
    {
        LeanTween.moveLocalY(gameObject, y, time).setEase(ease);
    }

    /// <summary>
    /// Turns the object to the given world euler angles.
    /// </summary>
    public static void RotateTo(GameObject gameObject, Vector3 eulerAngles, float time, LeanTweenType ease)
    {
        LeanTween.rotate(gameObject, eulerAngles, time).setEase(ease);
    }

    /// <summary>
    /// Turns only the world pitch (x) to the given angle, keeping y and z.
    /// </summary>
    public static void RotateToX(GameObject gameObject, float x, float time, LeanTweenType ease)
    {
        Vector3 angles = gameObject.transform.eulerAngles;
        angles.x = x;
        LeanTween.rotate(gameObject, angles, time).setEase(ease);
    }

    public static LTDescr ScaleTo(GameObject gameObject, Vector3 scale, float time, LeanTweenType ease)
    {
        return LeanTween.scale(gameObject, scale, time).setEase(ease);
    }

    public static void Stop(GameObject gameObject)
    {
        LeanTween.cancel(gameObject);
    }
}
