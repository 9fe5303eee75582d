/// <summary>
/// How a scene was entered, for the analytics scene state (CCBehavior.SetSceneState).
/// SceneEnterEventTypeExtensions.GetName gives the member's name; From_Other (0) is the default.
/// </summary>
public enum SceneEnterEventType
{
    From_Other = 0,

    From_Done_Click,

    From_Map_Click,

    From_WeddingAlbum_Click,

    From_WeddingScorePopUp_Click,

    From_Thought_Bubble_Click
}
