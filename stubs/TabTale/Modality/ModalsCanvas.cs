// Replacement for the publisher framework's ModalsCanvas (the canvas popups open on; the framework is not available here).
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The canvas that holds the open popups and the mask shown behind masked ones. Made on demand,
/// as "ModalsCanvas" under a "DialogCanvas" root that survives scene loads, beside the popups'
/// camera, "DialogCanvas Camera".
/// </summary>
public class ModalsCanvas : MonoBehaviour
{
    /// <summary>The mask's default colour: black at 164 of 255.</summary>
    private static readonly Color MaskColor = new Color(0f, 0f, 0f, 164f / 255f);

    public GameObject mask;

    internal static ModalsCanvas Create()
    {
        GameObject root = new GameObject("DialogCanvas");
        root.AddComponent<Canvas>();
        DontDestroyOnLoad(root);

        GameObject cameraObject = new GameObject("DialogCanvas Camera");
        cameraObject.transform.SetParent(root.transform, false);
        cameraObject.AddComponent<Camera>();

        GameObject canvasObject = new GameObject("ModalsCanvas");
        canvasObject.transform.SetParent(root.transform, false);
        ModalsCanvas canvas = canvasObject.AddComponent<ModalsCanvas>();

        GameObject maskObject = new GameObject("Mask");
        maskObject.transform.SetParent(canvasObject.transform, false);
        Image image = maskObject.AddComponent<Image>();
        image.color = MaskColor;
        maskObject.SetActive(false);
        canvas.mask = maskObject;
        return canvas;
    }
}
