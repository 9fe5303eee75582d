/*
 * Sets this RectTransform to 768 units high, with the width following the screen aspect: a
 * 2048×1536 screen gives 1024×768.
 */
using UnityEngine;

public class SetRectTransformWidthByScreenWidth : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
    {
        float tWidth = Screen.width;
        float tHeight = Screen.height;

        // Zero height is only logged, and the division still runs.
        if (tHeight == 0)
        {
            Debug.LogError("!!!!!!!!!!! tHeight = 0");
        }

        RectTransform tRectTrans =gameObject.GetComponent<RectTransform>();

        if (tRectTrans != null)
        {
            tRectTrans.sizeDelta = new Vector2(tWidth / tHeight * 768f, 768f);
        }
	}
}
