/*
 * Shows the find-bug popup of the haircut step. On Start it tints the two hair images to match the
 * character's back hair and activates the four bugs. It scales in from the world origin and back
 * out with 0.5 s tweens. Leaving through doneExit sets toNext, so PlayEnd advances the CutHair
 * step with the win animation and completion effect, while the close button closes without
 * advancing.
 */
using UnityEngine;
using TabTale;
using UnityEngine.UI;
using GameData = TabTale.Zenmenia.GameData;

public class HairSalonFindBugView : CCPopupView
{
    public RectTransform panel;
    public Image hair1;
    public Image hair2;

    public HairSalonBug1View bug1;
    public HairSalonBug1View bug2;
    public HairSalonBug1View bug3;
    public HairSalonBug1View bug4;
    public CCButton closeBtn;

    /// <summary>
    /// Set only by doneExit and cleared in OnDisable, so each opening starts out not advancing.
    /// </summary>
    private bool toNext;

    #region Binding
    [Inject]
    public CCCharacterManager m_CharacterManager {get;set;}
    [Inject]
    public HairSalonSwitchAnimationSignal switchAnimation {get;set;}
    [Inject]
    public HairSalonToNextStepSignal toNextStepSignal{ get; set; }
    [Inject]
    public HairSalonPlayCompletePSSignal completePsSignal{ get; set; }
    [Inject]
    public HairSalonBacteriaCombResetSignal resetSignal{ get; set; }

    #endregion
    protected override void Start()
    {
        base.Start();

        CCSound.Play(GameAudioType.Button_Normal);
        CCDressItemData hairData = m_CharacterManager.MainCharacter.Dress.GetDressItem(DressCategory.HairBack);

        GameObject hairGo = m_CharacterManager.MainCharacter.Dress.GetDressObject(DressCategory.HairBack);

        // _Discolor is read from the first skinned mesh under the hair object, inactive ones
        // included. An alpha of 0 is normalised to transparent white.
        Material m = hairGo.GetComponentInChildren<SkinnedMeshRenderer>(true).material;
        Color col = m.GetColor("_Discolor");
        if (col.a == 0) {
            col = Color.white;
            col.a = 0;
        }

        // Colour indices 4, 19, 20 and 21 swap both images to the Resources materials Hair_1 to
        // Hair_4. Indices 20 and 21 also reset the tint to transparent white, and any other index
        // keeps the images' current materials.
        if (hairData.colorIndex == 4) {
            Material temp_m = Resources.Load("Hair_1", typeof(Material)) as Material;
            hair1.material = temp_m;
            hair2.material = temp_m;
            temp_m = null;
        }

        if (hairData.colorIndex == 19) {
            Material temp_m = Resources.Load("Hair_2", typeof(Material)) as Material;
            hair1.material = temp_m;
            hair2.material = temp_m;
            temp_m = null;
        }

        if (hairData.colorIndex == 20) {
            Material temp_m = Resources.Load("Hair_3", typeof(Material)) as Material;
            hair1.material = temp_m;
            hair2.material = temp_m;
            col = Color.white;
            col.a = 0;
            temp_m = null;
        }

        if (hairData.colorIndex == 21) {
            Material temp_m = Resources.Load("Hair_4", typeof(Material)) as Material;
            hair1.material = temp_m;
            hair2.material = temp_m;
            col = Color.white;
            col.a = 0;
            temp_m = null;
        }

        // Both images end with the same tint. For the swapped indices it is written into the
        // loaded material.
        hair1.material.SetColor("_Discolor", col);
        hair2.material.SetColor("_Discolor", col);

        bug1.gameObject.SetActive(true);
        bug2.gameObject.SetActive(true);
        bug3.gameObject.SetActive(true);
        bug4.gameObject.SetActive(true);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        closeBtn.onClick += closeHandler;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        toNext = false;
        closeBtn.onClick -= closeHandler;
    }

    protected override float Show()
    {
        // Stores the placed position, drops the popup to the world origin at scale 0, then tweens
        // it back while it grows. The return value 0.5 is the length of both tweens.
        Vector3 tempV3 = transform.position;

        transform.position = Vector3.zero;

        transform.localScale = Vector3.zero;
        gameObject.SetActive(true);
        LeanTween.scale(this.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);
        LeanTween.move(this.gameObject, tempV3, 0.5f).setEase(LeanTweenType.easeInOutSine);
        return 0.5f;
    }

    protected override float Hide()
    {
        // Mirrors Show: shrinks to zero while moving to the world origin over 0.5 s.
        LeanTween.scale(this.gameObject, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInBack);
        LeanTween.move(this.gameObject, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutSine);
        return 0.5f;
    }

    protected override void PlayEnd()
    {
        base.PlayEnd();

        // The bug hit count is reset on every close, whether or not the step advances.
        HairSalonData.Instance.hitBugs = 0;

        if (toNext) {
            toNextStepSignal.Dispatch(HairSalonStepType.CutHair);
            switchAnimation.Dispatch(GameData.Instance.CA_Salon_Win, true);
            completePsSignal.Dispatch(HairSalonStepType.CutHair);
        }
    }

    void closeHandler(CCButton btn)
    {
        ClosePopup();
    }

    public void doneExit()
    {
        toNext = true;
        ClosePopup();
    }


    #region PopView
    public override void OnDelayClose()
    {
		// The comb reset signal is dispatched before the base close logic runs.
		resetSignal.Dispatch();
        base.OnDelayClose();
    }
    #endregion
}
