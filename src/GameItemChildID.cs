/// <summary>
/// Part of a GameItemID's object that a collider stands for (GameItemIDColliderObject). No part is
/// declared in this build.
/// </summary>
public enum GameItemChildID
{
}
