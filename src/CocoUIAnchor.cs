/*
 * Edit-mode component holding one UIAnchorPos value, Middle by default.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CocoUIAnchor : MonoBehaviour 
{
	public UIAnchorPos anchorPos = UIAnchorPos.Middle;
}
