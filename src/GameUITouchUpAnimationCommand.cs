using strange.extensions.command.impl;
using UnityEngine;

/// <summary>
/// Runs on GameUITouchUpAnimationSignal: the released UI object shrinks back to the resting scale
/// it had before GameUITouchDownAnimationCommand grew it.
/// </summary>
public class GameUITouchUpAnimationCommand : Command
{
    [Inject]
    public GameObject target { get; set; }

    public override void Execute()
    {
        if (target == null)
        {
            return;
        }
        Vector3 restScale = GameUITouchDownAnimationCommand.GetRestScale(target);
        GameUITouchDownAnimationCommand.Release(target);
        LeanTween.cancel(target);
        LeanTween.scale(target, restScale, GameUITouchDownAnimationCommand.AnimationTime).setEase(LeanTweenType.easeOutBack);
    }
}
