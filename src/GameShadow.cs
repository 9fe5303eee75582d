using UnityEngine;

/// <summary>
/// A character's ground shadow ("character_shadow" prefab). Each frame it follows the followed
/// transform (the character, or a bone of it) plus RootOffset; without followY its height stays
/// at the character's own height, so it stays on the ground. OffsetY lifts it above the ground. It
/// goes when its character goes.
/// </summary>
public class GameShadow : MonoBehaviour
{
    private const string PrefabName = "character_shadow";

    private Transform m_Target;
    private Transform m_FollowTrans;

    public Vector3 RootOffset { get; set; }
    public float OffsetY { get; set; }
    public bool followY { get; set; }

    /// <summary>
    /// The shadow of target, placed under parent (the target's own parent, so it is not turned or
    /// scaled with the character).
    /// </summary>
    public static GameShadow Create(Transform target, Transform parent)
    {
        GameObject obj = CCLoad.LoadGameObject(PrefabName, parent, true);
        if (obj == null)
        {
            obj = new GameObject(PrefabName);
            obj.transform.SetParent(parent, false);
        }
        GameShadow shadow = obj.GetComponent<GameShadow>();
        if (shadow == null)
        {
            shadow = obj.AddComponent<GameShadow>();
        }
        shadow.m_Target = target;
        shadow.m_FollowTrans = target;
        shadow.Follow();
        return shadow;
    }

    public void SetScale(Vector3 scale)
    {
        transform.localScale = scale;
    }

    public void SetFollowRootTrans(Transform followTrans)
    {
        m_FollowTrans = followTrans;
    }

    public void ResetRootOffset()
    {
        RootOffset = Vector3.zero;
    }

    void LateUpdate()
    {
        if (m_Target == null)
        {
            Destroy(gameObject);
            return;
        }
        Follow();
    }

    private void Follow()
    {
        if (m_Target == null)
        {
            return;
        }
        Transform follow = m_FollowTrans != null ? m_FollowTrans : m_Target;
        Vector3 pos = follow.position + RootOffset;
        if (!followY)
        {
            pos.y = m_Target.position.y + RootOffset.y;
        }
        pos.y += OffsetY;
        transform.position = pos;
    }
}
