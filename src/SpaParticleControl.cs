/*
 * Places three particle systems at screen positions through the camera on this object, and
 * registers itself in SpaData so other code can call it.
 */
using UnityEngine;

public class SpaParticleControl : MonoBehaviour 
{
    [SerializeField]
    ParticleSystem m_pimple;

    [SerializeField]
    ParticleSystem m_Steam;

    [SerializeField]
    ParticleSystem m_Perfume;
    
    Camera m_Camera;

	void Start () 
    {
        SpaData.Instance.m_Particle = this;
        m_Camera = GetComponent<Camera>();
    }

    public void ShowPimple(Vector3 screenPos)
    {
        Vector3 pos = screenPos;
        // z is the distance from the camera in world units: pimple bursts appear 3.2 units out,
        // steam and perfume 1 unit out.
        pos.z = 3.2f;
        m_pimple.transform.position = m_Camera.ScreenToWorldPoint(pos);
        m_pimple.Play();
    }

    bool InShowSteam = false;
    public void ShowSteam(Vector3 screenPos)
    {
        Vector3 pos = screenPos;
        pos.z = 1f;
        m_Steam.transform.position = m_Camera.ScreenToWorldPoint(pos);
        // Steam moves to the new position on every call but starts playing only once, until
        // HideSteam clears the flag.
        if(!InShowSteam)
        {
            InShowSteam = true;
            m_Steam.Play();
        }

    }

    public void HideSteam()
    {
        m_Steam.Stop();
        InShowSteam = false;
    }


    public void ShowPerfume(Vector3 screenPos)
    {
        Vector3 pos = screenPos;
        pos.z = 1f;
        m_Perfume.transform.position = m_Camera.ScreenToWorldPoint(pos);
        // Perfume relies on the system's own isPlaying state rather than a separate flag.
        if(!m_Perfume.isPlaying)
            m_Perfume.Play();
    }

    public void HidePerfume()
    {
        m_Perfume.Stop();
    }
}
