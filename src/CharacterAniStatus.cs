/// <summary>
/// Animation status of a character (CCSceneAnimationData.mStatus). No status is declared in this
/// build.
/// </summary>
public enum CharacterAniStatus
{
}
