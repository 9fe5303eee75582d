using System.Collections.Generic;
using strange.extensions.command.impl;
using UnityEngine;

/// <summary>
/// Runs on GameUITouchDownAnimationSignal: the touched UI object grows to 1.1 times its resting
/// scale, as a CCButton does while pressed. The resting scale is remembered until the touch up
/// animation puts the object back.
/// </summary>
public class GameUITouchDownAnimationCommand : Command
{
    /// <summary>
    /// The press grows the object by this factor.
    /// </summary>
    public const float PressScale = 1.1f;

    public const float AnimationTime = 0.1f;

    /// <summary>
    /// Resting scale of every object pressed and not yet released.
    /// </summary>
    private static Dictionary<GameObject, Vector3> m_RestScales = new Dictionary<GameObject, Vector3>();

    [Inject]
    public GameObject target { get; set; }

    public override void Execute()
    {
        if (target == null)
        {
            return;
        }
        // A second press before the release keeps the first resting scale, so presses never
        // stack.
        Vector3 restScale = GetRestScale(target);
        m_RestScales[target] = restScale;
        LeanTween.cancel(target);
        LeanTween.scale(target, restScale * PressScale, AnimationTime).setEase(LeanTweenType.easeOutQuad);
    }

    /// <summary>
    /// The scale the object had before it was pressed; its current scale when it is not pressed.
    /// </summary>
    public static Vector3 GetRestScale(GameObject pObject)
    {
        Vector3 restScale;
        if (m_RestScales.TryGetValue(pObject, out restScale))
        {
            return restScale;
        }
        return pObject.transform.localScale;
    }

    /// <summary>
    /// Forgets the object's resting scale, once it is released.
    /// </summary>
    public static void Release(GameObject pObject)
    {
        m_RestScales.Remove(pObject);
    }
}
