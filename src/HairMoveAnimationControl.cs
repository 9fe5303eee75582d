/*
 * Plays a start, loop and end animation sequence on the attached Animation component, using clip
 * names built from base_str plus a suffix. JointString must run before any begin call, because it
 * creates the three clip descriptors that the begin methods compare against and pass to
 * CoroutinePlay. Each begin method stops the running coroutine and starts a new one, unless the
 * object is inactive or that phase is already current. CoroutinePlay cross-fades the clip; when
 * the non-looping start clip finishes it chains into the loop phase, and when the end clip
 * finishes it clears the current phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;

public class HairMoveAnimationControl : GameView
{
	/// <summary>
	/// Clip name prefix: for example "hair" yields "hair_start", "hair_loop" and "hair_end".
	/// </summary>
	public string base_str = string.Empty;
	private string start_str = "start";
	private string loop_str = "loop";
	private string end_str = "end";

	[HideInInspector()]
	public Animation m_animation;
	/// <summary>
	/// The phase now playing. It is null before the first play and after the end clip finishes, so
	/// any phase can be started again from that state.
	/// </summary>
	private CCAnimationData m_CurrAnimData;

	private CCAnimationData startA;
	private CCAnimationData loopA;
	private CCAnimationData endA;

	private Coroutine m_Coroutine;

	private void Awake()
	{
		m_animation = GetComponent<Animation>();
	}

	public void JointString()
	{
		startA = new CCAnimationData(base_str + "_" + start_str, string.Empty, WrapMode.ClampForever);
		loopA = new CCAnimationData(base_str + "_" + loop_str, string.Empty, WrapMode.Loop);
		endA = new CCAnimationData(base_str + "_" + end_str, string.Empty, WrapMode.ClampForever);
	}

	public void beginStart()
	{
		// StartCoroutine cannot run on an inactive GameObject, so the call is dropped instead.
		if(!this.gameObject.activeSelf)
		{
			return;
		}
		// Ignores a repeat request for the phase already playing. Before JointString runs, startA
		// and m_CurrAnimData are both null, so this call does nothing.
		if(m_CurrAnimData == startA)
		{
			return;
		}
		if(m_Coroutine != null)
		{
			StopCoroutine(m_Coroutine);
			m_Coroutine = null;
		}
		m_Coroutine = StartCoroutine(CoroutinePlay(startA));
	}

	public void beginLoop()
	{
		if(!this.gameObject.activeSelf)
		{
			return;
		}
		if(m_CurrAnimData == loopA)
		{
			return;
		}
		if(m_Coroutine != null)
		{
			StopCoroutine(m_Coroutine);
			m_Coroutine = null;
		}
		m_Coroutine = StartCoroutine(CoroutinePlay(loopA));
	}

	public void beginEnd()
	{
		if(!this.gameObject.activeSelf)
		{
			return;
		}
		if(m_CurrAnimData == endA)
		{
			return;
		}
		if(m_Coroutine != null)
		{
			StopCoroutine(m_Coroutine);
			m_Coroutine = null;
		}
		m_Coroutine = StartCoroutine(CoroutinePlay(endA));
	}

	public IEnumerator CoroutinePlay(CCAnimationData pAnimData)
	{
        AnimationClip animClip = m_animation.GetClip(pAnimData.AnimName);
        if (animClip == null)
		{
			Debug.LogError("Animation lost : " + pAnimData.AnimName);
			yield break;
		}

        // The current phase is recorded only after the clip is found, so a missing clip leaves the
        // previous phase in place.
        m_CurrAnimData = pAnimData;
        m_animation.Stop();
        m_animation.wrapMode = pAnimData.mWrapMode;
        // Stops every playing state, then fades the new clip in over 0.1 seconds using the phase's
        // wrap mode.
        m_animation.CrossFade(pAnimData.AnimName, 0.1f);

		float AniLength = animClip.length;
        if (pAnimData.mWrapMode == WrapMode.Loop)
		{
			// The loop phase waits indefinitely. It ends only when a later begin call stops
			// m_Coroutine.
			while(true)
			{
				yield return new WaitForSeconds(AniLength);
			}
		}
		else
		{
	        yield return new WaitForSeconds(AniLength);
			if(pAnimData == startA)
			{
				// beginLoop stops this coroutine through m_Coroutine and stores the new loop
				// coroutine in its place.
				beginLoop();
			}
			else if(pAnimData == endA)
			{
				m_CurrAnimData = null;
			}
		}
	}
}
