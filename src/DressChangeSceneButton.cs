/*
 * Scroll-drag button that runs the base click, then enters the serialized sceneID scene.
 */
using UnityEngine;

public class DressChangeSceneButton: CCScrollDragButton
{
    [SerializeField]
    private GameSceneID sceneID;

    protected override void OnButtonClick()
    {
        base.OnButtonClick();
        GameMainController.EnterScene(sceneID);
    }
}
