/*
 * Shows progress by setting the fill image's fillAmount, from 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class HairSalonChangeColorLoadingControl : MonoBehaviour
{
    public RectTransform rect;
    public Image fill;

    public void setPer(float value)
    {
        fill.fillAmount = value;
    }
}
