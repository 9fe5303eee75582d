/// <summary>
/// How the couple arrives at the prom. None means nothing chosen yet, which is the value
/// PartyEntranceData starts with.
/// </summary>
public enum TransportType
{
    None = 0,

    Airplane,

    Car,

    Gharry,

    Horse
}
