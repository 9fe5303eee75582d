/// <summary>
/// Steps of the party scene in the order they run: the stage is designed, then the dance, the dance
/// is played and recorded, and the results follow (saved video, a video to vote on, the score,
/// the store offer and the prize).
/// </summary>
public enum DanceStep
{
    None = 0,

    Start,

    DesignStage,

    DesignDance,

    PlayDance,

    Finished,

    ViewVideo,

    ShowFinalScore,

    ShowStore,

    GetPride
}
