/// <summary>
/// Whether a snapshot path is wanted for reading or for writing (CharacterSnapshotControl).
/// </summary>
public enum SnapShotPathModel
{
    Read = 0,

    Write
}
