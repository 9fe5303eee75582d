/*
 * Marks a collider with the face region that MakeupClearControl matches against.
 */
using UnityEngine;

public class MakeupClearColliderTag : MonoBehaviour {

    public MakeupClearTag ColliderTag;
}
