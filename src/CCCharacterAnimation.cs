using System;
using UnityEngine;

/// <summary>
/// Plays a character's clips on its Animator. A clip other than a Loop one finishes when its state
/// has played through once: m_OnFinishAnimation hears it, and with auto switch on the scene's
/// animation data picks the next clip. A clip's sound plays on the character while the clip does.
/// With cross on, a new clip fades in from the one playing instead of cutting to it.
/// </summary>
public class CCCharacterAnimation : MonoBehaviour
{
    // Length of a cross fade, as a part of the new clip's length.
    private const float CrossFadeTime = 0.2f;

    private Animator m_Animator;
    private ISceneAnimationData m_SceneAnimData;
    private CCAnimationData m_CurrAnimData;
    private bool m_AutoSwitch = true;
    private bool m_CrossEnable;
    private bool m_Playing;
    private bool m_Finished;
    private bool m_SoundPlaying;

    /// <summary>
    /// Hears each clip that finishes.
    /// </summary>
    public Action<CCAnimationData> m_OnFinishAnimation;

    // Found while the character is active, since an inactive one's children are not searched
    // (scenes reach the animator after hiding the character).
    void Awake()
    {
        m_Animator = GetComponentInChildren<Animator>();
    }

    public Animator animator
    {
        get
        {
            if (m_Animator == null)
            {
                m_Animator = GetComponentInChildren<Animator>();
            }
            return m_Animator;
        }
    }

    public ISceneAnimationData SceneAnimData
    {
        get { return m_SceneAnimData; }
    }

    /// <summary>
    /// The clip playing or played last; null before the first.
    /// </summary>
    public CCAnimationData CurrAnimData
    {
        get { return m_CurrAnimData; }
    }

    #region Setup
    /// <summary>
    /// Gives the animator the controller loaded from Resources by name.
    /// </summary>
    public void SetAnimatorController(string controllerName)
    {
        if (animator == null)
        {
            Debug.LogWarning("CCCharacterAnimation: no Animator on " + name);
            return;
        }
        RuntimeAnimatorController controller = Resources.Load<RuntimeAnimatorController>(controllerName);
        if (controller == null)
        {
            Debug.LogWarning("CCCharacterAnimation: animator controller not found: " + controllerName);
            return;
        }
        animator.runtimeAnimatorController = controller;
    }

    public void SetAnimationData(ISceneAnimationData data)
    {
        m_SceneAnimData = data;
    }

    /// <summary>
    /// With auto switch on, a finished clip is followed by the scene's next one, also a clip that
    /// finished while it was off.
    /// </summary>
    public void SetAutoSwithEnable(bool enable)
    {
        m_AutoSwitch = enable;
    }

    public void SetCrossEnable(bool enable)
    {
        m_CrossEnable = enable;
    }
    #endregion

    #region Play
    /// <summary>
    /// Plays the scene's next clip; nothing without animation data.
    /// </summary>
    public void SwitchAnimation()
    {
        if (m_SceneAnimData == null)
        {
            return;
        }
        PlayAnimation(m_SceneAnimData.GetNextAnimData());
    }

    /// <summary>
    /// Plays the animator state of that name once, without sound.
    /// </summary>
    public void PlayAnimation(string animName)
    {
        PlayAnimation(new CCAnimationData(animName, string.Empty, WrapMode.ClampForever));
    }

    public void PlayAnimation(CCAnimationData data)
    {
        if (data == null)
        {
            return;
        }
        bool fade = m_CrossEnable && m_CurrAnimData != null;
        m_CurrAnimData = data;
        m_Playing = true;
        m_Finished = false;

        if (animator != null)
        {
            if (fade)
            {
                animator.CrossFade(data.AnimName, CrossFadeTime);
            }
            else
            {
                animator.Play(data.AnimName, 0, 0f);
            }
        }
        PlaySound(data);
    }

    /// <summary>
    /// Plays the scene's reaction to a touch on the part, if it has one.
    /// </summary>
    public void PlayTouch(CharacterPart touchPart)
    {
        if (m_SceneAnimData == null)
        {
            return;
        }
        PlayAnimation(m_SceneAnimData.GetTouchData(touchPart));
    }

    /// <summary>
    /// Stops following clips: the current one no longer finishes or switches, and its sound stops.
    /// </summary>
    public void Stop()
    {
        m_Playing = false;
        m_Finished = false;
        SetStopSound();
    }
    #endregion

    #region Sound
    private void PlaySound(CCAnimationData data)
    {
        SetStopSound();
        if (string.IsNullOrEmpty(data.SoundName))
        {
            return;
        }
        CCSound.Play(gameObject, data.SoundName, data.mWrapMode == WrapMode.Loop);
        m_SoundPlaying = true;
    }

    public void SetStopSound()
    {
        if (!m_SoundPlaying)
        {
            return;
        }
        m_SoundPlaying = false;
        CCSound.Stop(gameObject);
    }
    #endregion

    void Update()
    {
        if (m_Playing && IsCurrentFinished())
        {
            m_Playing = false;
            m_Finished = true;
            if (m_OnFinishAnimation != null)
            {
                m_OnFinishAnimation(m_CurrAnimData);
            }
        }
        if (m_Finished && m_AutoSwitch)
        {
            m_Finished = false;
            SwitchAnimation();
        }
    }

    // The animator has reached the clip's state and played it through once. Loop clips and clips
    // on a character without an animator never finish.
    private bool IsCurrentFinished()
    {
        if (m_CurrAnimData == null || m_CurrAnimData.mWrapMode == WrapMode.Loop || animator == null)
        {
            return false;
        }
        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
        return info.IsName(m_CurrAnimData.AnimName) && info.normalizedTime >= 1f;
    }
}
