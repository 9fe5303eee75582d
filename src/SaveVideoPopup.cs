/*
 * Shows the recorded video snapshot, then animates a copy of it flying into flyTarget before the
 * popup closes itself. Start gives both images the same texture and crop. Show and Hide scale the
 * main panel in and out. OnShow then runs a timed sequence: flash, fly, icon pulse with particles,
 * close.
 */
using UnityEngine;
using System.Collections;
using TabTale;
using UnityEngine.UI;

public class SaveVideoPopup : CCPopupView {

    [SerializeField]
    RawImage mainTexture;
    [SerializeField]
    RawImage flyTexture;

    [SerializeField]
    GameObject flyTarget;
    [SerializeField]
    GameObject mainPanel;

    [SerializeField]
    ParticleSystem flashParticle;
    [Inject]
    public PartyStepControlSignal partyStepSignal { get; set; }

    /// <summary>
    /// The popup's state comes from the shared PartyData instance and not from an injected model.
    /// </summary>
    PartyData gameData { get { return PartyData.Instance; } }



    #region system

    protected override void OnRegister()
    {
        base.OnRegister();
        popupkey = "SaveVideoPopup";
    }


    protected override void  Start (){
        base.Start();

        // With no texture stored, both images keep their serialized content.
        if(gameData.recordVideoTempTexture != null)
        {             
            var tex = gameData.recordVideoTempTexture;
            mainTexture.texture = tex;
            flyTexture.texture = tex;

            RectTransform rt = mainTexture.gameObject.GetComponent<RectTransform>();
            // The crop is computed from the main image's rect and also applied to the fly copy, so
            // the two images line up.
            var imageRect = CCTool.AutoAdaptImage(rt,tex);
            mainTexture.uvRect = imageRect;
            flyTexture.uvRect = imageRect;
        }
	
    }
    #endregion

    #region override
    protected override float Show()
    {
        transform.localScale = Vector3.one;
        gameObject.SetActive(true);

        mainPanel.transform.localScale = Vector3.zero;
        // setIgnoreTimeScale lets the scale play even when the time scale is zero.
        LeanTween.scale(mainPanel,Vector3.one,0.5f).setEase(LeanTweenType.easeInOutSine).setIgnoreTimeScale(true);
        // The return value is taken as the show duration and matches the 0.5 s tween.
        return 0.5f;
    }

    protected override float Hide()
    {
        LeanTween.scale(mainPanel,Vector3.zero,0.5f).setEase(LeanTweenType.easeInOutSine).setIgnoreTimeScale(true);
        return 0.5f;
    }

    protected override void OnShow ()
    {        
		base.OnShow ();
        StartCoroutine(StartProcessCaptureUI());
    }

    #endregion

    #region private

    IEnumerator StartProcessCaptureUI()
    {
        if(flashParticle != null)
        {
            flashParticle.Play();
            // This wait only happens when a flash particle is assigned, so the fly starts after
            // 1.4 s with a flash and after 1.2 s without one.
            yield return new WaitForSeconds(0.2f);
        }

        yield return new WaitForSeconds(1.2f);

        CCSound.Play(GameAudioType.Story_Move);
        LeanTween.move(flyTexture.gameObject,flyTarget.transform.position,0.5f);
        LeanTween.scale(flyTexture.gameObject,Vector3.zero,0.5f);
        // The fly copy shrinks to zero while moving, so it vanishes at the target after 0.5 s.
        yield return new WaitForSeconds(0.5f);


        StarItweenScale();
        yield return new WaitForSeconds(0.1f);
        // This closes the popup 0.1 s into the pulse, while the pulse itself takes 0.23 s in
        // total.
        ClosePopup();
    }
    void StarItweenScale()
    {

        // The target pops to 1.3 times its size over 0.08 s and then settles back to 1 over 0.15
        // s.
        LeanTween.scale (flyTarget, Vector3.one * 1.3f, 0.08f).setOnComplete (() => {
            LeanTween.scale (flyTarget, Vector3.one, 0.15f);
        });
		CCLoad.LoadGameObject ("particle_getfree", flyTarget.transform,true);
        CCSound.Play(GameAudioType.Button_Open);
    }

    #endregion
}
