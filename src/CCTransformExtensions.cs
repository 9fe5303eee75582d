using UnityEngine;

/// <summary>
/// Shortcuts for changing one axis of a transform's position, and for the size of a RectTransform.
/// Sizes are set through sizeDelta, which is the size for the fixed-size (non-stretched) elements
/// the game resizes.
/// </summary>
public static class CCTransformExtensions
{
    #region Position
    public static void Set_X(this Transform self, float x)
    {
        Vector3 pos = self.position;
        pos.x = x;
        self.position = pos;
    }

    public static void Set_Y(this Transform self, float y)
    {
        Vector3 pos = self.position;
        pos.y = y;
        self.position = pos;
    }

    public static void SetLocal_X(this Transform self, float x)
    {
        Vector3 pos = self.localPosition;
        pos.x = x;
        self.localPosition = pos;
    }

    public static void SetLocal_Y(this Transform self, float y)
    {
        Vector3 pos = self.localPosition;
        pos.y = y;
        self.localPosition = pos;
    }

    public static void SetLocal_Z(this Transform self, float z)
    {
        Vector3 pos = self.localPosition;
        pos.z = z;
        self.localPosition = pos;
    }

    public static void AddLocal(this Transform self, Vector3 offset)
    {
        self.localPosition = self.localPosition + offset;
    }

    public static void AddLocal_Y(this Transform self, float y)
    {
        Vector3 pos = self.localPosition;
        pos.y += y;
        self.localPosition = pos;
    }
    #endregion

    #region Hierarchy
    /// <summary>
    /// Finds a child by name: direct children only, or the whole hierarchy below (depth first)
    /// when recursive. Returns null when there is none.
    /// </summary>
    public static Transform FindNode(this Transform self, string name, bool recursive)
    {
        for (int i = 0; i < self.childCount; i++)
        {
            Transform child = self.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
        }
        if (!recursive)
        {
            return null;
        }
        for (int i = 0; i < self.childCount; i++)
        {
            Transform found = self.GetChild(i).FindNode(name, true);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
    #endregion

    #region RectTransform size
    public static float GetWidth(this RectTransform self)
    {
        return self.rect.width;
    }

    public static float GetHeight(this RectTransform self)
    {
        return self.rect.height;
    }

    public static void SetWidth(this RectTransform self, float width)
    {
        self.sizeDelta = new Vector2(width, self.sizeDelta.y);
    }

    public static void SetHeight(this RectTransform self, float height)
    {
        self.sizeDelta = new Vector2(self.sizeDelta.x, height);
    }

    public static void SetSize(this RectTransform self, Vector2 size)
    {
        self.sizeDelta = size;
    }
    #endregion
}
