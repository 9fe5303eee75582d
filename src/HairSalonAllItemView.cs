/*
 * Moves the tool panel between hair-salon steps by sliding it down, swapping which tool rect is
 * visible, and sliding it back up. toNextStepHandler starts the exit tween and passes the next
 * step as the completion parameter. exitComplete then advances the process bar, toggles the rects
 * and starts the return tween, whose callback lifts the input mask. The switches give the order
 * CutHair, Shampoo, Shower, Direr, Curler, HairFront, and reaching HairFront slides midRightRect
 * in and enables dragging. playCompletePSHandler separately records completed steps and plays the
 * shared hair particle.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;

public class HairSalonAllItemView : GameView
{
    public RectTransform shampooRect, showerRect, direrRect, cutHairRect, curlerRect, dyeRect, combRect,midRightRect;
    public Transform target;
    public Image plateRect;
    public GameObject process;

    [Inject]
    public HairSalonToNextStepSignal toNextStepSignal { get; set; }
    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }
    [Inject]
    public HairSalonPlayCompletePSSignal completePsSignal { get; set; }
    [Inject]
    public HairSalonSwitchAnimationSignal switchAnimation { get; set; }

    protected override void AddListeners()
    {
        base.AddListeners();
        toNextStepSignal.AddListener(toNextStepHandler);
        completePsSignal.AddListener(playCompletePSHandler);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        toNextStepSignal.RemoveListener(toNextStepHandler);
        completePsSignal.RemoveListener(playCompletePSHandler);     
    }

    /// <summary>
    /// The step most recently left. A repeated signal for the same step is ignored, so it cannot
    /// start a second tween.
    /// </summary>
    private HairSalonStepType m_CurStep = HairSalonStepType.None;
    public int stepCount = 0;
    /// <summary>
    /// Duration in seconds of both the downward exit tween and the upward return tween.
    /// </summary>
    private float exitTime = 0.5f;
    private void toNextStepHandler(HairSalonStepType stepType)
    {
        if (m_CurStep == stepType)
        {
            return;
        }
        m_CurStep = stepType;

        // Each case names the step being left, and the completion parameter names the step to show
        // next. For example, Shampoo slides the panel to local y -300 and then calls
        // exitComplete(Shower). Other step types start no tween.
        switch (stepType)
        {
            case HairSalonStepType.Shampoo:
                LeanTween.moveLocalY(this.gameObject, -300, exitTime).setEase(LeanTweenType.easeInBack).setOnComplete(exitComplete).setOnCompleteParam(HairSalonStepType.Shower);

                break;
            case HairSalonStepType.Shower:
                LeanTween.moveLocalY(this.gameObject, -300, exitTime).setEase(LeanTweenType.easeInBack).setOnComplete(exitComplete).setOnCompleteParam(HairSalonStepType.Direr);

                break;
            case HairSalonStepType.Direr:
                LeanTween.moveLocalY(this.gameObject, -300, exitTime).setEase(LeanTweenType.easeInBack).setOnComplete(exitComplete).setOnCompleteParam(HairSalonStepType.Curler);
                break;
            case HairSalonStepType.CutHair:
                LeanTween.moveLocalY(this.gameObject, -300, exitTime).setEase(LeanTweenType.easeInBack).setOnComplete(exitComplete).setOnCompleteParam(HairSalonStepType.Shampoo);
                break;
            case HairSalonStepType.Curler:
                LeanTween.moveLocalY(this.gameObject, -300, exitTime).setEase(LeanTweenType.easeInBack).setOnComplete(exitComplete).setOnCompleteParam(HairSalonStepType.HairFront);
                break;
            default:
                break;
        }
        // The mask blocks input during the tween; onShowEndHandler, onCurlerReady or SetDrag lifts it.
        m_Mask.gameObject.SetActive(true);
    }

    private void playCompletePSHandler(HairSalonStepType step)
    {
        // Each step is added to completeStepList once; duplicates are skipped.
        if (!HairSalonData.Instance.completeStepList.Contains(step))
        {
            HairSalonData.Instance.completeStepList.Add(step);
        }

        // The particle plays only for steps other than HairBack, HairFront and HeadDress, and only
        // when a particle has been assigned.
        if(step != HairSalonStepType.HairBack && step != HairSalonStepType.HairFront && step != HairSalonStepType.HeadDress && HairSalonData.Instance.hairParticle != null)
        {
            if(!HairSalonData.Instance.hairParticle.gameObject.activeSelf)
            {
                HairSalonData.Instance.hairParticle.gameObject.SetActive(true);
            }
            // Simulate(0f) restarts the system at time zero, so a repeated completion replays the
            // effect from the start.
            HairSalonData.Instance.hairParticle.Simulate(0f);
            HairSalonData.Instance.hairParticle.Play();
            CCSound.Play(GameAudioType.hairSalon_changeType);
        }
    }

    private void exitComplete(object obj)
    {
        // Every finished exit tween adds the scene's star value for the Released state to the
        // process bar, including the HairFront exit.
        int star = GameData.Instance.GetSceneStar(GameSceneID.HairSalon, SceneStarState.Released);
        GameSignal.Instance.ProcessBarAdd(star);

        // obj is the step boxed by setOnCompleteParam, so the cast must match the type that was
        // passed there.
        HairSalonStepType type = (HairSalonStepType)obj;
        switch (type)
        {
            case HairSalonStepType.Shower:
                this.shampooRect.gameObject.SetActive(false);
                this.showerRect.gameObject.SetActive(true);
                // Returns the panel to its resting local y of -6.
                LeanTween.moveLocalY(this.gameObject, -6, exitTime).setEase(LeanTweenType.easeOutBack).setOnComplete(onShowEndHandler);
                break;

            case HairSalonStepType.Direr:
                this.showerRect.gameObject.SetActive(false);
                this.direrRect.gameObject.SetActive(true);
                LeanTween.moveLocalY(this.gameObject, -6, exitTime).setEase(LeanTweenType.easeOutBack).setOnComplete(onShowEndHandler);

                break;
            case HairSalonStepType.Shampoo:
                this.cutHairRect.gameObject.SetActive(false);
                this.shampooRect.gameObject.SetActive(true);
                LeanTween.moveLocalY(this.gameObject, -6, exitTime).setEase(LeanTweenType.easeOutBack).setOnComplete(onShowEndHandler);

                break;
            case HairSalonStepType.Curler:
                this.direrRect.gameObject.SetActive(false);
                this.curlerRect.gameObject.SetActive(true);

                // The Curler step ends in onCurlerReady instead, so a finger hint is shown from
                // the tip start to the tip end.
                LeanTween.moveLocalY(this.gameObject, -6, exitTime).setEase(LeanTweenType.easeOutBack).setOnComplete(onCurlerReady);
                break;
            // HairFront has no return tween: the panel stays at -300 and midRightRect slides in
            // instead.
            case HairSalonStepType.HairFront:
                HairSalonAnimationData animData = m_CharacterManager.MainCharacter.Animation.SceneAnimData as HairSalonAnimationData;
                if (animData != null)
                {
                    animData.skipPos(false);
                }
                
                ShowMidRect();
                break;
        }
    }

    private void onShowEndHandler()
    {
        m_Mask.gameObject.SetActive(false);
    }

    [SerializeField]
    private Transform m_CurlerTipStart;
    [SerializeField]
    private Transform m_CurlerTipEnd;
    [SerializeField]
    private GameObject m_Mask;
    private void onCurlerReady()
    {
        m_Mask.gameObject.SetActive(false);
        // Lifts the mask and shows a finger guide between the two curler tip transforms.
        GameMainController.Guide.ShowFinger(m_CurlerTipStart.position, m_CurlerTipEnd.position, true);
    }

    private void ShowMidRect()
    {
		midRightRect.gameObject.SetActive(true);
        // Slides midRightRect to the target's local x over 0.5 seconds and calls SetDrag when it
        // arrives. The process object moves to local x -101 at the same time.
        LeanTween.moveLocalX(midRightRect.gameObject, target.localPosition.x, 0.5f).setOnComplete(SetDrag);
        LeanTween.moveLocalX(process, -101, 0.5f);
    }

    private void SetDrag()
    {
        // Sets the shared HairSalonData flag that permits dragging, then lifts the mask.
        HairSalonData.Instance.canDrag = true;
        m_Mask.gameObject.SetActive(false);
    }
}
