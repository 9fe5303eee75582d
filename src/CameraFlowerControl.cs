/*
 * Drives the main camera along an animated path: an Animation clip moves m_MoveTrans, which is
 * turned each frame to face m_LookTrans, and the camera copies its local position and world
 * rotation. PlayAnimation starts the frame-stepped PlayByFrame coroutine, keeping it in
 * m_PlayCoroutine so that Stop or a later call can cancel it. Play is a time-based variant that
 * the caller runs itself. Length reads 0 until Start has run.
 */
using UnityEngine;
using System.Collections;

public class CameraFlowerControl : MonoBehaviour 
{
    [SerializeField]
    Transform m_MoveTrans;
    [SerializeField]
    Transform m_LookTrans;

    float m_length;
    Coroutine m_PlayCoroutine;

    public float Length{get{return m_length;}}
	// Use this for initialization
	void Start () 
    {
	    // Caches the default clip's duration for Length.
	    m_length = GetComponent<Animation>().clip.length;
	}

    public void PlayAnimation()
    {
        // Stopping the earlier coroutine first keeps two runs from writing the camera in the same
        // frame.
        if(m_PlayCoroutine!=null)
            StopCoroutine(m_PlayCoroutine);
        m_PlayCoroutine = StartCoroutine(PlayByFrame());
    }

    public IEnumerator Play(string aniName="")
    {
        Animation ani = GetComponent<Animation>();
        if (aniName == string.Empty)
            ani.Play();
        else
            ani.Play(aniName);

        float length = CCTool.GetAnimLength(gameObject, aniName == string.Empty ? ani.clip.name : aniName);

        float time = Time.time;
        while (true) 
        {
            // Ends once the clip's length in scaled seconds has passed since the call, so a 2 s
            // clip stops on the first frame after 2 s.
            if ((Time.time - time) > (length))
                break;

            if (m_MoveTrans == null || m_LookTrans == null)
                yield break;

            m_MoveTrans.LookAt(m_LookTrans.position);
            Camera.main.transform.localPosition = m_MoveTrans.localPosition;
            Camera.main.transform.eulerAngles = m_MoveTrans.eulerAngles;
            yield return new WaitForEndOfFrame();
        }
    }

    public IEnumerator PlayByFrame(string aniName="")
    {
        Animation ani = GetComponent<Animation>();
        AnimationClip clip;
        if (aniName == string.Empty)
            clip = ani.clip;
        else
            clip = ani.GetClip(aniName);

        if (clip == null)
            yield break;

        float length = CCTool.GetAnimLength(gameObject, clip.name);
        // Samples at a fixed 30 steps per second of clip, one step per rendered frame: a 2 s clip
        // gives 60 steps, sampled at 1/60 through 60/60 of its length.
        int allframe = (int)(length * 30f);
        float currentFrame = 0;
        while (currentFrame < allframe)
        {
            // While timeScale is zero the loop waits without advancing, so playback resumes where
            // it paused.
            if (Time.timeScale == 0)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }
            currentFrame++;
            clip.SampleAnimation(gameObject, (currentFrame / allframe) * length);
            clip.SampleAnimation(gameObject, (currentFrame / allframe) * length);
            m_MoveTrans.LookAt(m_LookTrans.position);
            Camera.main.transform.localPosition = m_MoveTrans.localPosition;
            Camera.main.transform.eulerAngles = m_MoveTrans.eulerAngles;
            yield return new WaitForEndOfFrame();
        }
    }

    public void Stop()
    {
        if(m_PlayCoroutine!=null)
            StopCoroutine(m_PlayCoroutine);
    }
}
