// Stand-in for the game's native Android bridge: no Android device here, so calls are logged and answer neutrally.
using UnityEngine;

public static class CocoCommonAndroid
{
    /// <summary>The device's locale, e.g. "zh_CN"; empty because there is no Android device.</summary>
    public static string GetCurrentLanguage()
    {
        Debug.Log("CocoCommonAndroid.GetCurrentLanguage: no Android device, answering an empty locale");
        return string.Empty;
    }
}
