/*
 * Holds the transport picked for the party entrance in one lazily created shared instance, and
 * maps each transport to the name of the prefab that carries its entrance animation.
 */
using UnityEngine;

public class PartyEntranceData
{
    private static PartyEntranceData _this;

    public TransportType transport;

    public static PartyEntranceData Instance
    {
        get {
            if(_this == null) _this = new PartyEntranceData();
            return _this; 
        }
    }
}

public static class TransportTypeExtensions
{
    public static string GetPrefabsName(this TransportType category)
    {
        switch (category)
        {
            case TransportType.Airplane:  return "entrance_plane";
            case TransportType.Car:  return "entrance_car";
            case TransportType.Gharry: return "entrance_carriage";
            case TransportType.Horse: return "entrance_horse";

            // None, and any value not listed above, gives an empty name.
            default: return string.Empty;
        }
    }
}
