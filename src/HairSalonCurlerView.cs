/*
 * Drives the curler tool: dragging its 2D icon over the character shows a 3D curler that follows
 * the pointer on a fixed depth plane. Moving the curler into one of three regions plays that
 * region's curl clip on the shared fake hair. Progress is kept in
 * HairSalonData.Instance.curlyAnimList, so each region is accepted once. After each clip the
 * coroutine re-enables dragging. Once three entries are recorded, it runs the oil sequence, plays
 * the put-down clip and dispatches the next-step signal.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using TabTale.Plugins.Ads;
using TabTale;
using GameData = TabTale.Zenmenia.GameData;

public class HairSalonCurlerView : HairSalonBaseItem
{
    public Transform itemObjParent;
    public Collider m_Collider;
    public Camera m_UICamera;

    private GameObject itemObj;

    private Animation hairAnim;
    /// <summary>
    /// Cleared on the first region hit and not set back here. From then on OnCCDragEnd leaves the
    /// 2D icon hidden instead of showing it again.
    /// </summary>
    private bool canPlayAnim = true;

    [SerializeField]
    private GameObject mask;
    [SerializeField]
    private Material[] mats;
    [SerializeField]
    private ParticleSystem oilPS;

    /// <summary>
    /// The _Discolor value of the icon's material, read in Start and copied onto each region's
    /// material when its curl starts.
    /// </summary>
    private Color selfColor;

    public string m_3DItemName = string.Empty;
    #region Binding
    [Inject]
    public CCCharacterManager m_CharacterManager {get;set;}
    [Inject]
    public HairSalonStepFinish stepFinishSignal{ get; set; }
    [Inject]
    public HairSalonToNextStepSignal toNextStepSignal{ get; set; }
    [Inject]
    public HairSalonPlayCompletePSSignal completePsSignal{ get; set; }

    #endregion
    protected override void Start()
    {
        base.Start();
        hairAnim = HairSalonData.Instance.fakeHair.GetComponent<Animation>();
        Material m = baseImg.material;
        selfColor = m.GetColor("_Discolor");
    }

    protected override void AddListeners()
    {
        base.AddListeners();
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
    }

    protected override void OnCCDragStart(PointerEventData eventData)
    {
        if (!enableDrag) {
            return;
        }

        base.OnCCDragStart(eventData);
        // The 3D curler is loaded only when itemObj is null, which means on the first drag or
        // after a region hit destroyed it. It stays hidden until the hit test in OnCCDragMove
        // shows it.
        Load3DItem();

        switchAnimation.Dispatch(GameData.Instance.CA_Salon_Zhayanjing, false);
        GameMainController.Guide.Hide();
    }

    protected override void OnCCDragMove(PointerEventData eventData)
    {
        if (!enableDrag) {
            return;
        }

        base.OnCCDragMove(eventData);
        // When the collider hit test on the pointer succeeds, the 2D icon is shown and the 3D
        // curler hidden. Otherwise the icon is hidden and the curler is shown.
        if (IsOutFrame()) {
            baseImg.enabled = true;
            itemObj.SetActive(false);
        } else {
            baseImg.enabled = false;
            if (itemObj != null) {
                itemObj.SetActive(true);
            }
        }

        MoveTransform(eventData);
    }

    protected override void OnCCDragEnd(PointerEventData eventData)
    {
        base.OnCCDragEnd(eventData);
        if (canPlayAnim) {
            baseImg.enabled = true;
        } else {
            baseImg.enabled = false;
        }

        if (itemObj != null) {
            itemObj.SetActive(false);
        }

        // The standby animation is restored only while no region has been curled yet.
        if (HairSalonData.Instance.curlyAnimList.Count == 0) {
            switchAnimation.Dispatch(GameData.Instance.CA_Salon_Standby, true);
        }
    }

    public override void MoveBackFinish()
    {
        base.MoveBackFinish();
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
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Cuts the pointer ray at the plane z = -0.23 with t = (-0.23 - origin.z) / direction.z.
        // For example, origin z -10 and direction z 1 give t 9.77, so the curler always sits on
        // that depth plane, kept at y 0.15 or above.
        float distance = (-0.23f - ray.origin.z) / ray.direction.z;
        Vector3 pos = ray.GetPoint(distance);

        if (pos.y < 0.15f) {
            pos.y = 0.15f;
        }
        itemObj.transform.position = pos;

        // The three regions share the band 0.88 < y < 1.5 and split x into (-0.04, 0.02), (0.02,
        // 0.08) and (0.08, 0.14). For example, pos (0.05, 1.0) falls in the second region and
        // starts hair_02. Exact boundaries such as x = 0.02 match no region.
        if (pos.x < 0.02f 
            && pos.x > -0.04f 
            && pos.y < 1.5f 
            && pos.y > 0.88f
            && !HairSalonData.Instance.curlyAnimList.Contains ("hair_01")) {
            // Recording the name first stops this region from firing again. The curler is then
            // destroyed, dragging is locked and the drag is closed before the clip coroutine
            // starts.
            HairSalonData.Instance.curlyAnimList.Add ("hair_01");
            canPlayAnim = false;
            Object.Destroy (itemObj);
            enableDrag = false;
            OnCCDragEnd (eventData);

            StartCoroutine (PlayCurlyAnim ("hair_01"));
            mask.SetActive (true);
            // mats is indexed by region: 0, 1 and 2 for hair_01 to hair_03.
            mats [0].SetColor ("_Discolor", selfColor);
            return;
        }

        if (pos.x < 0.08f && pos.x > 0.02f && pos.y < 1.5f && pos.y > 0.88f && !HairSalonData.Instance.curlyAnimList.Contains("hair_02")) {
            HairSalonData.Instance.curlyAnimList.Add("hair_02");
            canPlayAnim = false;
            Object.Destroy(itemObj);
            enableDrag = false;
            OnCCDragEnd(eventData);

            StartCoroutine(PlayCurlyAnim("hair_02"));
            mask.SetActive(true);
            mats[1].SetColor("_Discolor", selfColor);
            return;
        }

        if (pos.x < 0.14f && pos.x > 0.08f && pos.y < 1.5f && pos.y > 0.88f && !HairSalonData.Instance.curlyAnimList.Contains("hair_03")) {
            HairSalonData.Instance.curlyAnimList.Add("hair_03");
            canPlayAnim = false;
            Object.Destroy(itemObj);
            enableDrag = false;
            OnCCDragEnd(eventData);

            StartCoroutine(PlayCurlyAnim("hair_03"));
            mask.SetActive(true);
            mats[2].SetColor("_Discolor", selfColor);
            return;
        }
    }

    private IEnumerator PlayCurlyAnim(string name)
    {
        baseImg.raycastTarget = false;
        baseImg.enabled = false;
        hairAnim.Play(name);
        // The curler sound loops on this object until hairAnim stops reporting the clip as
        // playing, which is checked at each end of frame.
        CCSound.Play(gameObject, GameAudioType.HairSalon_Curler, true);

        while (hairAnim.IsPlaying(name))
        {
            yield return new WaitForEndOfFrame();
        }

        CCSound.Stop(gameObject);

        // Three recorded names mean every region is curled, so the oil sequence runs from the
        // coroutine of the last clip.
        if (HairSalonData.Instance.curlyAnimList.Count == 3)
        {
            // The oil is loaded unparented, tweened to local x -0.325 over 1 s, then put under the
            // main character. The waits allow 1 s of travel, then 0.5 s until the particles, then
            // 2.5 s more before the sound, particles and oil object are stopped and destroyed.
            HairSalonData.Instance.oil = CCLoad.LoadGameObject("salon_oil", null, false);
            CCAction.MoveLocalX(HairSalonData.Instance.oil, -0.325f, 1f, LeanTweenType.linear);
            HairSalonData.Instance.oil.transform.SetParent(m_CharacterManager.MainCharacter.transform);

            yield return new WaitForSeconds(1f);
            Animation oilAnim = HairSalonData.Instance.oil.GetComponent<Animation>();
            oilAnim.Play();
            CCSound.Play(HairSalonData.Instance.oil, GameAudioType.HairSalon_Oil, true);
            
            yield return new WaitForSeconds(0.5f);
            oilPS.Play();
            
            yield return new WaitForSeconds(2.5f);
            CCSound.Stop(HairSalonData.Instance.oil);
            oilPS.Stop();
            Object.Destroy(HairSalonData.Instance.oil);
            
            switchAnimation.Dispatch(GameData.Instance.CA_Salon_Look, true);
            completePsSignal.Dispatch(HairSalonStepType.Curler);

            // The next step is signalled only after hair_putdownhair has finished.
            hairAnim.Play("hair_putdownhair");
			HairSalonData.Instance.fakeHair.GetComponent<DefaultHairMatCtrl>().ChangeLightEffect(2);

            while (hairAnim.IsPlaying("hair_putdownhair"))
            {
                yield return new WaitForEndOfFrame();
            }
            toNextStepSignal.Dispatch(HairSalonStepType.Curler);
        }
        // Reached after every clip, so the mask is removed and dragging re-enabled for the next
        // region. After the last region this follows the next-step signal.
        mask.SetActive(false);
        enableDrag = true;
    }
}
