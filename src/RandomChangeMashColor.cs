/*
 * Every m_Time seconds, recolors the materials of this object's and its children's mesh renderers
 * with colors picked from m_Colors, keeping each material's own alpha. Start gathers the renderers
 * once and starts the coroutine, which restarts itself after each wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RandomChangeMashColor : MonoBehaviour
{

    [SerializeField]
    private Color[] m_Colors;
    [SerializeField]
    private bool m_RandomSameColor = true;

    [SerializeField]
    private float m_Time = 1.5f;

    List<MeshRenderer> m_RenderList;

    void Start()
    {

        // Renderers added later are not included.
        m_RenderList = new List<MeshRenderer>(transform.GetComponentsInChildren<MeshRenderer>());
        StartCoroutine(SetMeshColor());
    }

    IEnumerator SetMeshColor()
    {
        Color tColor = GetColor();
        foreach (MeshRenderer mesh in m_RenderList)
        {
            if (!m_RandomSameColor)
            {
                // With m_RandomSameColor false, each renderer gets its own pick.
                tColor = GetColor();
            }
            Material tMat = mesh.material;
            MatProperty tMatInfo = GetCurClor(tMat);
            if (tMatInfo == null) continue;
            // Only the RGB changes; alpha stays the material's.
            tColor.a = tMatInfo.color.a;

            tMat.SetColor(tMatInfo.propertyName, tColor);
        }
        yield return new WaitForSeconds(m_Time);
        StartCoroutine(SetMeshColor());
    }

    Color GetColor()
    {
        // An empty array yields Color.clear.
        if (m_Colors.Length == 0) return Color.clear;
        return m_Colors[Random.Range(0, m_Colors.Length)];
    }

    MatProperty GetCurClor(Material pMat)
    {
        // _TintColor wins when a material has both properties.
        if (pMat.HasProperty("_TintColor")) return new MatProperty("_TintColor", pMat.GetColor("_TintColor"));
        if (pMat.HasProperty("_ConeColor")) return new MatProperty("_ConeColor", pMat.GetColor("_ConeColor"));
        return null;
    }

}
