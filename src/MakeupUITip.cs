using UnityEngine;

/// <summary>
/// Component that exposes a tip Transform assigned in the Inspector.
/// </summary>
public class MakeupUITip : MonoBehaviour {
    public Transform tipTrans;
}
