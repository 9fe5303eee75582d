using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Touch tests against colliders: a ray from a camera through a screen point. The main camera is
/// used where none is given; the screen point defaults to the pointer (Input.mousePosition).
/// </summary>
public static class CCCollider
{
    private const float MaxDistance = float.MaxValue;

    #region One collider
    public static bool GetHitEnable(Collider collider, Vector3 screenPos)
    {
        return GetHitEnable(collider, screenPos, Camera.main);
    }

    public static bool GetHitEnable(Collider collider, Vector3 screenPos, Camera camera)
    {
        RaycastHit hit;
        return Raycast(camera, collider, screenPos, out hit);
    }

    public static bool IsTouchCollider(Camera camera, Collider collider)
    {
        return IsTouchCollider(camera, collider, Input.mousePosition);
    }

    public static bool IsTouchCollider(Camera camera, Collider collider, Vector3 screenPos)
    {
        return GetHitEnable(collider, screenPos, camera);
    }

    /// <summary>
    /// Where the ray from the main camera through screenPos meets the collider; a hit with no
    /// collider when it misses.
    /// </summary>
    public static RaycastHit GetColliderHit(Collider collider, Vector3 screenPos)
    {
        RaycastHit hit;
        Raycast(Camera.main, collider, screenPos, out hit);
        return hit;
    }

    private static bool Raycast(Camera camera, Collider collider, Vector3 screenPos, out RaycastHit hit)
    {
        hit = new RaycastHit();
        if (camera == null || collider == null)
        {
            return false;
        }
        Ray ray = camera.ScreenPointToRay(screenPos);
        return collider.Raycast(ray, out hit, MaxDistance);
    }
    #endregion

    #region Any collider
    /// <summary>
    /// The nearest collider under the pointer, seen from the main camera; a hit with no collider
    /// (and no transform) when nothing is there.
    /// </summary>
    public static RaycastHit GetTouchHit()
    {
        RaycastHit hit = new RaycastHit();
        Camera camera = Camera.main;
        if (camera == null)
        {
            return hit;
        }
        Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit);
        return hit;
    }

    /// <summary>
    /// The TM components on every collider under screenPos, nearest first, each once.
    /// </summary>
    public static List<TM> GetComponents<TM>(Camera camera, Vector3 screenPos) where TM : Component
    {
        List<TM> result = new List<TM>();
        if (camera == null)
        {
            return result;
        }
        RaycastHit[] hits = Physics.RaycastAll(camera.ScreenPointToRay(screenPos));
        System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
        foreach (RaycastHit hit in hits)
        {
            TM component = hit.collider.GetComponent<TM>();
            if (component != null && !result.Contains(component))
            {
                result.Add(component);
            }
        }
        return result;
    }
    #endregion
}
