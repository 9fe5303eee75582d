/*
 * Picks the colliders under a screen point through the main camera and looks for the first whose
 * MakeupClearColliderTag region equals the one requested. IsTouchCollider checks the current mouse
 * position and returns only true or false. GetTouchCollider takes an explicit screen position and
 * returns the matching tag component, or null when none matches.
 */
using System.Collections.Generic;
using UnityEngine;

///<summary>
/// Makeup 卸妆区域检测，判断触摸点是否落在指定部位的碰撞体上
///</summary>
public class MakeupClearControl : MonoBehaviour 
{
    
    public bool IsTouchCollider(MakeupClearTag tag)
    {
        List<MakeupClearColliderTag> result = CCCollider.GetComponents<MakeupClearColliderTag>(Camera.main, Input.mousePosition);

        foreach (var item in result)
        {
            if (item.ColliderTag == tag)
                return true;
        }
        return false;
    }
    public MakeupClearColliderTag GetTouchCollider(MakeupClearTag tag, Vector3 screenPosition)
    {
        List<MakeupClearColliderTag> result = CCCollider.GetComponents<MakeupClearColliderTag>(Camera.main, screenPosition);

        foreach (var item in result)
        {
            if (item.ColliderTag == tag)
                return item;
        }
        return null;
    }
}
