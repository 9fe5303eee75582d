using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LitJson;
using strange.extensions.context.impl;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers: conversions between the 3D scene, the screen and the UI canvas, colours, times,
/// textures and sprites, enum parsing, and the injected instance of a type.
/// </summary>
public static class CCTool
{
    #region Instance
    /// <summary>
    /// The instance the game's context gives for TM, as an [Inject] member would get it. Before
    /// any context exists there is none and the default is returned.
    /// </summary>
    public static TM GetInstance<TM>()
    {
        CrossContext context = Context.firstContext as CrossContext;
        if (context == null)
        {
            return default(TM);
        }
        return context.injectionBinder.GetInstance<TM>();
    }
    #endregion

    #region Position
    /// <summary>
    /// Where a 3D scene point shows on the UI canvas: through the main camera to the screen, then
    /// through the UI camera onto the canvas plane.
    /// </summary>
    public static Vector3 GetSceneToUIWorldPos(Vector3 position)
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(position);
        return GetScreenToUIWorldPos(new Vector2(screenPos.x, screenPos.y));
    }

    /// <summary>
    /// The point on the UI canvas plane under a screen position.
    /// </summary>
    public static Vector3 GetScreenToUIWorldPos(Vector2 position)
    {
        Camera uiCamera = GameMainController.UICamera;
        float distance = GetCanvasDistance(uiCamera);
        return uiCamera.ScreenToWorldPoint(new Vector3(position.x, position.y, distance));
    }

    /// <summary>
    /// The screen position of a point on the UI canvas.
    /// </summary>
    public static Vector3 GetUIToScreenPos(Vector3 position)
    {
        return GameMainController.UICamera.WorldToScreenPoint(position);
    }

    // Distance from the UI camera to the canvas plane, along the camera's view.
    private static float GetCanvasDistance(Camera uiCamera)
    {
        GameObject canvas = GameMainController.Canvas_UI;
        if (canvas == null)
        {
            return 0f;
        }
        return uiCamera.WorldToScreenPoint(canvas.transform.position).z;
    }
    #endregion

    #region Color
    public static Color Color255To1(int r, int g, int b, int a)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    /// <summary>
    /// Writes a colour as "r,g,b,a" (invariant culture), the form StringToColor reads.
    /// </summary>
    public static JsonData ColorToString(Color color)
    {
        string text = string.Join(",", new string[]
        {
            color.r.ToString("R", CultureInfo.InvariantCulture),
            color.g.ToString("R", CultureInfo.InvariantCulture),
            color.b.ToString("R", CultureInfo.InvariantCulture),
            color.a.ToString("R", CultureInfo.InvariantCulture),
        });
        return new JsonData(text);
    }

    /// <summary>
    /// Reads "r,g,b,a" as ColorToString writes it, also inside "RGBA(...)" as Color.ToString
    /// gives it; alpha may be left out. Anything unreadable gives white.
    /// </summary>
    public static Color StringToColor(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return Color.white;
        }
        string body = text.Trim();
        int open = body.IndexOf('(');
        if (open >= 0)
        {
            body = body.Substring(open + 1).TrimEnd(')');
        }
        string[] parts = body.Split(',');
        if (parts.Length < 3)
        {
            return Color.white;
        }
        float[] values = new float[] { 1f, 1f, 1f, 1f };
        for (int i = 0; i < parts.Length && i < 4; i++)
        {
            if (!float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
            {
                return Color.white;
            }
        }
        return new Color(values[0], values[1], values[2], values[3]);
    }

    /// <summary>
    /// Sets the image's alpha from 0 to 255, keeping its colour.
    /// </summary>
    public static void SetImageAlpha(Image image, int alpha)
    {
        Color color = image.color;
        color.a = alpha / 255f;
        image.color = color;
    }
    #endregion

    #region Time
    /// <summary>
    /// The current local time down to the millisecond, as digits only, for unique file names.
    /// </summary>
    public static string GetTime()
    {
        return DateTime.Now.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The time a recording is saved, in the same form as GetTime, to name its preview image.
    /// </summary>
    public static string RecordCurTime()
    {
        return GetTime();
    }
    #endregion

    #region Animation
    /// <summary>
    /// Length in seconds of the named clip of the object's Animation; 0 when there is no such clip.
    /// </summary>
    public static float GetAnimLength(GameObject gameObject, string name)
    {
        Animation animation = gameObject.GetComponent<Animation>();
        if (animation == null)
        {
            return 0f;
        }
        AnimationClip clip = animation.GetClip(name);
        if (clip == null)
        {
            return 0f;
        }
        return clip.length;
    }
    #endregion

    #region Texture & Sprite
    public static Sprite TextureToSprite(Texture2D texture)
    {
        return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Shows the PNG file at path on the image at the given size. Returns false, leaving the image
    /// as it was, when the file is missing or not an image.
    /// </summary>
    public static bool SetImageSprite(Image image, string path, Vector2 size)
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
        {
            return false;
        }
        Texture2D texture = new Texture2D(2, 2);
        if (!texture.LoadImage(File.ReadAllBytes(path)))
        {
            UnityEngine.Object.Destroy(texture);
            return false;
        }
        image.sprite = TextureToSprite(texture);
        image.GetComponent<RectTransform>().sizeDelta = size;
        return true;
    }

    /// <summary>
    /// The uv rect that shows the texture filling the rect without stretching: the centre part of
    /// the texture's longer side is kept. A texture taller than the rect keeps its full width.
    /// </summary>
    public static Rect AutoAdaptImage(RectTransform rt, Texture tex)
    {
        Rect uvRect = new Rect(0f, 0f, 1f, 1f);
        float rectWidth = rt.GetWidth();
        float rectHeight = rt.GetHeight();
        if (tex == null || tex.width <= 0 || tex.height <= 0 || rectWidth <= 0f || rectHeight <= 0f)
        {
            return uvRect;
        }
        float texAspect = (float)tex.height / tex.width;
        float rectAspect = rectHeight / rectWidth;
        if (texAspect > rectAspect)
        {
            // Taller than the rect: full width, a centred band of the height.
            float height = rectAspect / texAspect;
            uvRect = new Rect(0f, (1f - height) / 2f, 1f, height);
        }
        else
        {
            // Wider than the rect: full height, a centred band of the width.
            float width = texAspect / rectAspect;
            uvRect = new Rect((1f - width) / 2f, 0f, width, 1f);
        }
        return uvRect;
    }
    #endregion

    #region Extensions
    /// <summary>
    /// The enum member of TM named by the text; names match ignoring case.
    /// </summary>
    public static TM GetEnmu<TM>(this string self) where TM : struct
    {
        return (TM)Enum.Parse(typeof(TM), self.Trim(), true);
    }

    /// <summary>
    /// The JSON value as text: a string as it is, any other value in its JSON form, null as empty.
    /// </summary>
    public static string GetString(this JsonData self)
    {
        if (self == null)
        {
            return string.Empty;
        }
        if (self.IsString)
        {
            return (string)self;
        }
        return self.ToJson();
    }

    /// <summary>
    /// A random entry of the list; the default value when the list is empty.
    /// </summary>
    public static TE GetRandomItem<TE>(this List<TE> self)
    {
        if (self == null || self.Count == 0)
        {
            return default(TE);
        }
        return self[UnityEngine.Random.Range(0, self.Count)];
    }

    public static void SetInfo(this GridLayoutGroup self, GridInfo info)
    {
        self.padding = info.padding;
        self.cellSize = info.cellSize;
        self.spacing = info.spacing;
    }
    #endregion
}
