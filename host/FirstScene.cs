// Plays Unity's part in opening the first scene: the root object with the start and root components.
using System.Reflection;
using UnityEngine;

public static class FirstScene
{
    /// <summary>
    /// Builds the first scene's root as Unity's scene loading would: every component first, their serialized
    /// references next, then activation, which wakes them (GameRoot first, which creates the context).
    /// </summary>
    public static GameObject Open()
    {
        var root = new GameObject("GameRoot");
        root.SetActive(false);
        root.AddComponent<GameRoot>();
        var main = root.AddComponent<GameMainController>();
        root.AddComponent<GameSignal>();
        root.AddComponent<StoreData>();
        root.AddComponent<CCCharacterManager>();
        root.AddComponent<GamePluginManager>();
        SetSerialized(main, "m_ScreenMask", Child<ScreenMaskControl>(root, "ScreenMask"));
        var gestures = Child<FingerGestures>(root, "FingerGestures");
        gestures.gameObject.AddComponent<GameGestureListener>();
        SetSerialized(main, "m_FingerGestures", gestures);
        SetSerialized(main, "m_Interstitial", Child<CCInterstitialControl>(root, "Interstitial"));
        root.SetActive(true);
        return root;
    }

    private static T Child<T>(GameObject root, string name) where T : Component
    {
        var child = new GameObject(name);
        child.transform.SetParent(root.transform);
        return child.AddComponent<T>();
    }

    private static void SetSerialized(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
