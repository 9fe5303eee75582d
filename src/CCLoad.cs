using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loading from Resources: prefabs instantiated under a parent, sprites and materials put on
/// images, and screen shots saved as PNG files. Names are Resources paths. A prefab that does not
/// load is logged and gives null, so callers check the result.
/// </summary>
public static class CCLoad
{
    #region Prefab
    public static TM Load<TM>(string name) where TM : Component
    {
        return GetLoadedComponent<TM>(LoadGameObject(name, (Transform)null, true), name);
    }

    public static TM Load<TM>(string name, Transform parent) where TM : Component
    {
        return GetLoadedComponent<TM>(LoadGameObject(name, parent, true), name);
    }

    public static TM LoadResource<TM>(string name, Transform parent, bool resetTransform) where TM : Component
    {
        return GetLoadedComponent<TM>(LoadGameObject(name, parent, resetTransform), name);
    }

    /// <summary>
    /// The prefab instantiated under the parent, keeping the prefab's own local position, rotation
    /// and scale.
    /// </summary>
    public static GameObject LoadGameObject(string name, Transform parent)
    {
        return LoadGameObject(name, parent, false);
    }

    /// <summary>
    /// The prefab instantiated under the parent (none for null); with resetTransform it sits at
    /// the parent's origin with no rotation and unit scale, otherwise it keeps the prefab's local
    /// values.
    /// </summary>
    public static GameObject LoadGameObject(string name, Transform parent, bool resetTransform)
    {
        GameObject obj = Instantiate(name);
        if (obj == null)
        {
            return null;
        }
        obj.transform.SetParent(parent, false);
        if (resetTransform)
        {
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localScale = Vector3.one;
        }
        return obj;
    }

    /// <summary>
    /// The prefab instantiated under the parent at the given local position.
    /// </summary>
    public static GameObject LoadGameObject(string name, Transform parent, Vector3 localPosition)
    {
        GameObject obj = LoadGameObject(name, parent, false);
        if (obj != null)
        {
            obj.transform.localPosition = localPosition;
        }
        return obj;
    }

    /// <summary>
    /// The prefab instantiated at the top of the scene, at the given world position.
    /// </summary>
    public static GameObject LoadGameObject(string name, Vector3 position)
    {
        GameObject obj = Instantiate(name);
        if (obj != null)
        {
            obj.transform.position = position;
        }
        return obj;
    }

    // The instance keeps the prefab's name, without Unity's "(Clone)".
    private static GameObject Instantiate(string name)
    {
        GameObject prefab = Resources.Load<GameObject>(name);
        if (prefab == null)
        {
            Debug.LogError("CCLoad: prefab not found: " + name);
            return null;
        }
        GameObject obj = Object.Instantiate<GameObject>(prefab);
        obj.name = prefab.name;
        return obj;
    }

    private static TM GetLoadedComponent<TM>(GameObject obj, string name) where TM : Component
    {
        if (obj == null)
        {
            return null;
        }
        TM component = obj.GetComponent<TM>();
        if (component == null)
        {
            Debug.LogError("CCLoad: prefab " + name + " has no " + typeof(TM).Name);
        }
        return component;
    }
    #endregion

    #region Sprite & Material
    public static Sprite LoadSprite(string spriteName)
    {
        Sprite sprite = Resources.Load<Sprite>(spriteName);
        if (sprite == null)
        {
            Debug.LogWarning("CCLoad: sprite not found: " + spriteName);
        }
        return sprite;
    }

    /// <summary>
    /// Puts the sprite on the image, sized to the sprite when nativeSize is set. A sprite that
    /// does not load leaves the image as it was.
    /// </summary>
    public static void SetSprite(this Image image, string spriteName, bool nativeSize = false)
    {
        image.SetSpriteWithRealPath(spriteName, nativeSize);
    }

    public static void SetSpriteWithRealPath(this Image image, string path, bool nativeSize)
    {
        Sprite sprite = LoadSprite(path);
        if (sprite == null)
        {
            return;
        }
        image.sprite = sprite;
        if (nativeSize)
        {
            image.SetNativeSize();
        }
    }

    /// <summary>
    /// Draws the image with the material at path (an image without a sprite shows the material's
    /// texture). A material that does not load leaves the image as it was.
    /// </summary>
    public static void SetMaterialWithRealPath(this Image image, string path, bool nativeSize)
    {
        Material material = Resources.Load<Material>(path);
        if (material == null)
        {
            Debug.LogWarning("CCLoad: material not found: " + path);
            return;
        }
        image.material = material;
        if (nativeSize)
        {
            image.SetNativeSize();
        }
    }
    #endregion

    #region Screen shot
    /// <summary>
    /// The part of the screen inside rect, as it shows now (call it at the end of a frame).
    /// </summary>
    public static Texture GetScreenShotWithRect(Rect rect)
    {
        RenderTexture.active = null;
        Texture2D texture = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        texture.ReadPixels(rect, 0, 0);
        texture.Apply();
        return texture;
    }

    /// <summary>
    /// The part inside rect of what the camera (the main camera for null) sees at screen size.
    /// </summary>
    public static Texture2D GetScreenShotWithRect(Rect rect, Camera camera, TextureFormat format)
    {
        return RenderCamera(camera, Screen.width, Screen.height, rect, format);
    }

    /// <summary>
    /// The camera's view (anti-aliasing aside, as GetScreenShotWithRect gives it) inside rect, in
    /// RGB24.
    /// </summary>
    public static Texture2D GetScreenShotWithRectaa(Rect rect, Camera camera)
    {
        return RenderCamera(camera, Screen.width, Screen.height, rect, TextureFormat.RGB24);
    }

    /// <summary>
    /// The whole view of the camera (the main camera for null), width pixels wide and as high as
    /// the screen's shape gives.
    /// </summary>
    public static Texture2D GetScreenShotWithWidth(int width, Camera camera, TextureFormat format)
    {
        int height = Mathf.CeilToInt(width * (float)Screen.height / Screen.width);
        return RenderCamera(camera, width, height, new Rect(0f, 0f, width, height), format);
    }

    private static Texture2D RenderCamera(Camera camera, int targetWidth, int targetHeight, Rect rect, TextureFormat format)
    {
        if (camera == null)
        {
            camera = Camera.main;
        }
        RenderTexture target = new RenderTexture(targetWidth, targetHeight, 24, RenderTextureFormat.ARGB32);
        RenderTexture lastTarget = camera.targetTexture;
        camera.targetTexture = target;
        camera.Render();

        RenderTexture.active = target;
        Texture2D texture = new Texture2D((int)rect.width, (int)rect.height, format, false);
        texture.ReadPixels(rect, 0, 0);
        texture.Apply();

        camera.targetTexture = lastTarget;
        RenderTexture.active = null;
        target.Release();
        Object.Destroy(target);
        return texture;
    }
    #endregion

    #region Save
    /// <summary>
    /// Writes the texture as "name.png" in the persistent data folder and returns the file's path.
    /// </summary>
    public static string SaveTexture(string name, Texture2D texture)
    {
        string path = Path.Combine(Application.persistentDataPath, name + ".png");
        WritePng(texture, path);
        return path;
    }

    /// <summary>
    /// Writes the texture as PNG under the given file name in the persistent data folder; nothing
    /// is written for a null texture.
    /// </summary>
    public static void SaveTextureToPersistentDataPath(Texture texture, string fileName)
    {
        if (texture == null)
        {
            Debug.LogWarning("CCLoad: no texture to save as " + fileName);
            return;
        }
        WritePng(texture, Path.Combine(Application.persistentDataPath, fileName));
    }

    // A render texture is read back into a Texture2D first.
    private static void WritePng(Texture texture, string path)
    {
        Texture2D texture2D = texture as Texture2D;
        bool readBack = texture2D == null;
        if (readBack)
        {
            RenderTexture renderTexture = texture as RenderTexture;
            if (renderTexture == null)
            {
                Debug.LogWarning("CCLoad: cannot save " + texture.name);
                return;
            }
            RenderTexture.active = renderTexture;
            texture2D = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.ARGB32, false);
            texture2D.ReadPixels(new Rect(0f, 0f, renderTexture.width, renderTexture.height), 0, 0);
            texture2D.Apply();
            RenderTexture.active = null;
        }
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, texture2D.EncodeToPNG());
        if (readBack)
        {
            Object.Destroy(texture2D);
        }
    }
    #endregion
}
