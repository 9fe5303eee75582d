/// <summary>
/// The characters that can be dressed. Saved by name in the dress records, so members must not be
/// renamed. Girl is the bride, the main character.
/// </summary>
public enum GameCharacterID
{
    Girl = 0,

    Boy,

    Flowergirl,

    Pet,

    Puppy,

    Kitty,

    Bunny
}
