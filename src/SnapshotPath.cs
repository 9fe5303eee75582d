/// <summary>
/// Which snapshot file CharacterSnapshotControl reads or writes; Character is the bride's head
/// shot used as the map and rank icon.
/// </summary>
public enum SnapshotPath
{
    NONE = 0,

    Character
}
