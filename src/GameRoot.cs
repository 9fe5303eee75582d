using strange.extensions.context.impl;
using TabTale;
using UnityEngine;

/// <summary>
/// The first scene's root, where the game starts: creates the game's context, binds the root objects that
/// views inject, and tells the game that the first scene has loaded.
/// </summary>
public class GameRoot : MonoBehaviour
{
    private GameContext m_Context;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        m_Context = new GameContext(this);
        var binder = m_Context.injectionBinder;
        binder.Bind<GameMainController>().ToValue(GetComponent<GameMainController>());
        binder.Bind<StoreData>().ToValue(GetComponent<StoreData>());
        binder.Bind<CCCharacterManager>().ToValue(GetComponent<CCCharacterManager>());
        binder.Bind<GameSignal>().ToValue(GetComponent<GameSignal>());
        binder.Bind<GamePluginManager>().ToValue(GetComponent<GamePluginManager>());
    }

    void Start()
    {
        m_Context.injectionBinder.GetInstance<FirstSceneLoadedSignal>().Dispatch();
    }

    void OnDestroy()
    {
        m_Context.OnRemove();
    }
}
