/// <summary>
/// GameMainController.SceneStaus: Ready while a scene switch is loading, Play once the scene runs.
/// </summary>
public enum SceneStatus
{
    Ready = 0,

    Play
}
