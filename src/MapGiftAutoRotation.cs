/*
 * Spins this object about its local Z axis at m_RotationSpeed degrees per second. A new loop
 * starts each time the object is enabled, and it steps once per frame end.
 */
using System.Collections;
using UnityEngine;

public class MapGiftAutoRotation : MonoBehaviour
{
    [SerializeField]
    float m_RotationSpeed = 90f;

    private void OnEnable()
    {
        StartCoroutine(PlayAnim());    
    }

    private IEnumerator PlayAnim()
    {
        while(true)
        {
            this.gameObject.transform.localEulerAngles += Vector3.back * Time.deltaTime * m_RotationSpeed;
            yield return new WaitForEndOfFrame();
        }
    }
}
