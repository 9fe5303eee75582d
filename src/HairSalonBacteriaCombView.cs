/*
 * Draggable comb that counts time while held near its trigger and, after one second in range,
 * stops the drag, dispatches a Direr step finish and opens the find-bug popup. Starting a drag
 * plays a sound, enables cross-fading, dispatches the Zhayanjing animation and calls
 * skipPos(true). Ending the drag calls skipPos(false). hasShowBug blocks any further detection
 * until the reset signal clears it. The item's sprite and rotation switch between a dragging pose
 * and a resting pose.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale.Zenmenia;

public class HairSalonBacteriaCombView : HairSalonBaseItem
{
    public RectTransform paoWaterParent;
    public AudioSource audio;

    /// <summary>
    /// hasShowBug stops detection once the bug has been found.
    /// </summary>
    private bool hasShowBug = false;
    /// <summary>
    /// Seconds counted only on drag-move calls made inside the trigger range. The count is not
    /// reset when the comb leaves the range, so separate passes add up.
    /// </summary>
    private float showBugtime = 0;
    private float showBugNeedTime = 1;

    [Inject]
    public HairSalonStepFinish stepFinishSignal { get; set; }
    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }
    [Inject]
    public HairSalonBacteriaCombResetSignal resetSignal { get; set; }

    protected override void AddListeners()
    {
        base.AddListeners();
        resetSignal.AddListener(ResetShowBug);
    }

    protected override void RemoveListeners()
    {
        resetSignal.RemoveListener(ResetShowBug);
        base.RemoveListeners();
    }
    protected override void OnCCDragStart(PointerEventData eventData)
    {
        // When dragging is disabled, the base drag start is skipped as well.
        if (!enableDrag)
        {
            return;
        }
        base.OnCCDragStart(eventData);

        CCSound.Play(m_SoundType);
        m_CharacterManager.MainCharacter.Animation.SetCrossEnable(true);
        switchAnimation.Dispatch(GameData.Instance.CA_Salon_Zhayanjing, true);
        var data = m_CharacterManager.MainCharacter.Animation.SceneAnimData as HairSalonAnimationData;
        if (data != null)
        {
            data.skipPos(true);
        }
    }

    protected override void OnCCDragEnd(PointerEventData eventData)
    {
        base.OnCCDragEnd(eventData);
        
        HairSalonAnimationData data = m_CharacterManager.MainCharacter.Animation.SceneAnimData as HairSalonAnimationData;
        if (data != null)
        {
            data.skipPos(false);
        }
    }

    protected override void OnCCDragMove(PointerEventData eventData)
    {
        base.OnCCDragMove(eventData);
        if(hasShowBug)
        {
            return;
        }
        // Two-sided checks: only comb positions within 50 of the trigger on both axes count.
        if (Mathf.Abs(paoWaterParent.position.x - Trigger.position.x) < 50)
        {
            if (Mathf.Abs(paoWaterParent.position.y -Trigger.position.y) < 50)
            {
                // For example, at 60 frames per second, about 60 in-range move frames reach the
                // one-second threshold.
                showBugtime += Time.deltaTime;

                // Plays only when sound is enabled and the clip is not already playing, so it is
                // not restarted on every frame.
                if (CCSound.GetSoundEnable() && audio != null && !audio.isPlaying)
                {
                    audio.Play();
                }

                if (showBugtime >= showBugNeedTime)
                {
                    // The flag is set before the drag stops, so any later move call returns early.
                    hasShowBug = true;
                    StopDrag();
                    stepFinishSignal.Dispatch(HairSalonStepType.Direr);
                    m_MainCtrl.ShowPopup("HairSalonFindBug");
                    // Resets the count so that the next detection needs a full second again.
                    showBugtime = 0;
                }
            }
        }
    }

    private void stepFinishHandler(HairSalonStepType stepType)
    {
        // Finishing CutHair disables dragging for this item.
        if (stepType == HairSalonStepType.CutHair)
        {
            enableDrag = false;
        }
    }

    public override void MoveBackFinish()
    {
        base.MoveBackFinish();
        // If dragSp is null, the sprite was never swapped, so nothing needs restoring.
        if (dragSp != null)
        {
            baseImg.sprite = baseSp;
            baseImg.SetNativeSize();
        }

        // The resting pose is a 90-degree rotation around z.
        transform.localEulerAngles = new Vector3(0, 0, 90);
        m_CharacterManager.MainCharacter.Animation.SetCrossEnable(false);
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        if (dragSp != null)
        {
            baseImg.sprite = dragSp;
            baseImg.SetNativeSize();
        }
        // Uses dragRoatationZ when it is positive, otherwise 30. Because the base default is 0,
        // the drag pose is 30 degrees unless a subclass sets a value.
        transform.localEulerAngles = new Vector3(0, 0, dragRoatationZ > 0 ? dragRoatationZ : 30);
    }

    private void ResetShowBug()
    {
        hasShowBug = false;
    }
}
