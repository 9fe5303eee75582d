/// <summary>
/// A scene's choice of character animations: what plays next when the current clip ends, and the
/// reaction to a touch on a body part (null for no reaction).
/// </summary>
public interface ISceneAnimationData
{
    CCAnimationData GetNextAnimData();

    CCAnimationData GetTouchData(CharacterPart part);
}
