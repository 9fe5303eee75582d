/*
 * Drives the dryer tool: while its 2D icon is dragged, a 3D model follows the pointer on the plane
 * z = -0.23. Every move tests each HairSalonPaoWater under paoWaterParent against Trigger.
 * Clear-water signals are counted, and once the count reaches the number of waters the step ends.
 * The drag is closed, the character switches animation, and the complete-effect and next-step
 * signals are dispatched. animationSignal carries 1, 2 and 3 for drag start, move and end.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using TabTale.Plugins.Ads;
using TabTale;
using GameData = TabTale.Zenmenia.GameData;

public class HairSalonDirerView : HairSalonBaseItem
{
    public Transform itemObjParent;
    public Collider m_Collider;

    public RectTransform paoWaterParent;
    public RectTransform moveTarget;

    public Image lineImg;
    public GameObject dropWater;

    /// <summary>
    /// Filled once in Awake from paoWaterParent's children. Its size, paoLen, is the number of
    /// clear-water signals needed to finish.
    /// </summary>
    private List<HairSalonPaoWater> paoWaterList;
    private Camera m_UICamera;
    private int paoLen;
    private int hasClearWaterCount;
    private bool ended;

    private GameObject itemObj;

    public string m_3DItemName = string.Empty;

    #region Binding
    [Inject]
    public HairSalonClearWaterSignal clearWaterSignal {get;set;}
    [Inject]
    public HairSalonStepFinish stepFinishSignal {get;set;}
    [Inject]
    public HairSalonToNextStepSignal toNextStepSignal {get;set;}
    [Inject]
    public HairSalonPlayCompletePSSignal completePsSignal{ get; set; }
    [Inject]
    public CCCharacterManager m_CharacterManager {get;set;}
    [Inject]
    public HairSalonDyeAnimationSignal animationSignal {get;set;}

    #endregion
    protected override void Awake()
    {
        base.Awake();

        paoWaterList = new List<HairSalonPaoWater>();
        paoWaterList.AddRange(paoWaterParent.GetComponentsInChildren<HairSalonPaoWater>());
        paoLen = paoWaterList.Count;

        // Z tilt applied to the icon in OnBeginDrag.
        dragRoatationZ = 20f;

        m_UICamera = GameObject.FindWithTag ("UICamera").GetComponent<Camera>();

        // Each water gets its own drop-water instance with a random interval between 1.5 and 3 s,
        // so drops fall at uneven times. Passing false to SetParent keeps the drop's local layout
        // under the water's rect.
        for (int i = 0; i < paoLen; i++) {
            HairSalonDropWaterControl ctrl = getOneDropWater();
            ctrl.hzTime = Random.Range(1.5f, 3f);
            ctrl.imgRect.SetParent(paoWaterList[i].waterRect,false);
        }
    }

    protected override void AddListeners()
    {
        base.AddListeners();
        clearWaterSignal.AddListener(clearWaterHandler);
        stepFinishSignal.AddListener(stepFinishHandler);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        clearWaterSignal.RemoveListener(clearWaterHandler);
        stepFinishSignal.RemoveListener(stepFinishHandler);
    }

    private void clearWaterHandler()
    {
        // Once m_Finished is set, later signals do nothing. With 5 waters the fifth signal
        // finishes the step; with paoLen 0 the first one does.
        if(m_Finished) return;
        hasClearWaterCount++;
        if (hasClearWaterCount >= paoLen){
            m_Finished = true;
            OnCCDragEnd(null);
            StartCoroutine(delayPlayZhaojingziAnmation());
        }
    }

    /// <summary>
    /// Hides moveTarget and waits one end of frame before switching the character to
    /// CA_Salon_Zhaojingzi. The 3D model is destroyed last, after the next-step signal.
    /// </summary>
    private IEnumerator delayPlayZhaojingziAnmation()
    {
        moveTarget.gameObject.SetActive(false);

        yield return new WaitForEndOfFrame();
        switchAnimation.Dispatch(GameData.Instance.CA_Salon_Zhaojingzi,true);

        HairSalonAnimationData data = m_CharacterManager.MainCharacter.Animation.SceneAnimData as HairSalonAnimationData;
        if(data != null){
            data.skipPos(false);
        }

        completePsSignal.Dispatch(HairSalonStepType.Direr);
        baseImg.color = Color.white;

        toNextStepSignal.Dispatch(HairSalonStepType.Direr);
        Destroy(itemObj);
    }

    /// <summary>
    /// Only the finish of this step locks dragging; other step types are ignored.
    /// </summary>
    private void stepFinishHandler(HairSalonStepType stepType)
    {
        if(stepType == HairSalonStepType.Direr){
            enableDrag = false;
        }
    }

    protected override void OnCCDragStart(PointerEventData eventData)
    {
        if (!enableDrag) {
            return;
        }

        base.OnCCDragStart(eventData);
        
        CCSound.Play(m_SoundType);
        CCSound.Play(gameObject, GameAudioType.HairSalon_wind, true);

        Load3DItem();

        AudioSource dropWaterAudio = moveTarget.GetComponentInChildren<AudioSource>();
        // moveTarget is shown during the drag, so its drop-water sound is stopped here when
        // CCSound reports sound disabled.
        if(dropWaterAudio != null && ! CCSound.GetSoundEnable()){
            dropWaterAudio.Stop();
        }

        animationSignal.Dispatch(1);
    }

    protected override void OnCCDragEnd(PointerEventData eventData)
    {
        base.OnCCDragEnd(eventData);
        // Every water stops shaking on drag end. This path is also taken from clearWaterHandler
        // with a null event.
        for (int i = 0; i < paoLen; i++) {
            HairSalonPaoWater w = paoWaterList[i];
            w.stopWaterShake();
        }
        animationSignal.Dispatch(3);
        moveTarget.gameObject.SetActive(false);
        baseImg.color = Color.white;

        if (itemObj != null) {
            itemObj.SetActive(false);
        }
    }

    protected override void OnCCDragMove(PointerEventData eventData)
    {
        base.OnCCDragMove(eventData);

        // Over the collider, the icon is fully opaque and moveTarget and the model are hidden.
        // Otherwise the icon is made transparent through alpha 0 rather than by disabling the
        // Image, and the other two are shown.
        if (IsOutFrame())
        {
            baseImg.color = Color.white;
            moveTarget.gameObject.SetActive(false);
            itemObj.SetActive(false);
        }else{
            Color color = Color.white;
            color.a = 0;
            baseImg.color = color;

            moveTarget.gameObject.SetActive(true);
            itemObj.SetActive(true);
        }

        // Clear-water hits are tested on every move, whichever branch above ran.
        for (int i = 0; i < paoLen; i++) {
            HairSalonPaoWater w = paoWaterList[i];
            w.testClearWaterHit(Trigger);
        }

        MoveTransform(eventData);
        animationSignal.Dispatch(2);
    }
    
    private HairSalonDropWaterControl getOneDropWater()
    {
        GameObject go = Instantiate(dropWater) as GameObject;
        return go.GetComponent<HairSalonDropWaterControl>();
    }

    public override void MoveBackFinish()
    {
        base.MoveBackFinish();
        // Undoes OnBeginDrag's sprite swap and tilt, and stops the wind loop started at drag
        // start.
        if (dragSp != null) {
            baseImg.sprite = baseSp;
            baseImg.SetNativeSize();
        }

        transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		CCSound.Stop(gameObject);
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        if (dragSp != null) {
            baseImg.sprite = dragSp;
            baseImg.SetNativeSize();
        }

        // Falls back to 30 degrees when dragRoatationZ is zero or negative; Awake sets it to 20.
        transform.localEulerAngles = new Vector3(0f, 0f, dragRoatationZ > 0 ? dragRoatationZ : 30f);
    }


    private void Load3DItem()
    {
        if (itemObj == null) {
            itemObj = CCLoad.LoadGameObject(m_3DItemName, itemObjParent, true);
            itemObj.SetActive(false);
        } else {
            itemObj.SetActive(false);
        }
    }

    private bool IsOutFrame()
    {
        return CCCollider.GetHitEnable(m_Collider, Input.mousePosition, m_UICamera);
    }

    private void MoveTransform(PointerEventData eventData)
    {
        // Same plane projection as the curler, cutting the ray at z = -0.23 and keeping y at 0.15
        // or above, but with no drop regions.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        float distance = (-0.23f - ray.origin.z) / ray.direction.z;
        Vector3 pos = ray.GetPoint(distance);

        if (pos.y < 0.15f)
        {
            pos.y = 0.15f;
        }

        itemObj.transform.position = pos;
    }
}
