using System;
using System.Collections;
using UnityEngine;
using TabTale;

/// <summary>
/// The spa's drag tool. It shows itself for each treatment that SpaCategorySignal announces, and
/// while SpaCategoryControl drags it over the face it works on the face layers through the spa
/// character's paint kits as the treatment requires: cleanser and mask are painted on the detail
/// kit and then washed off, pimples, pouches and concealer spots are erased from their layers,
/// steam and perfume are held on the face. When a treatment is done it dispatches SpaNextSignal.
/// The tool hides by sliding off by m_HideOffset, so it stays active and keeps listening.
/// </summary>
public class GameSpaNozzleItemView : GameView
{
    /// <summary>
    /// How near (in texture coordinates) the tool must pass a marker to reach it.
    /// </summary>
    const float MARK_RADIUS = 0.06f;
    const float PIMPLE_RADIUS = 0.04f;

    /// <summary>
    /// Seconds the steamer and the perfume must be held on the face.
    /// </summary>
    const float STEAM_TIME = 3f;
    const float PERFUME_TIME = 2f;

    const float MOVE_TIME = 0.3f;

    /// <summary>
    /// Brush of the steamer, which has no setup of its own on the character.
    /// </summary>
    const int STEAM_BRUSH_SIZE = 64;

    [SerializeField]
    Collider m_Collider;

    /// <summary>
    /// The tool's tip; it works under the finger when there is none.
    /// </summary>
    [SerializeField]
    Transform m_PaintTrans;

    [SerializeField]
    Vector3 m_HideOffset = new Vector3(0, -300, 0);

    [Inject]
    public SpaCategorySignal m_CategorySignal { get; set; }

    [Inject]
    public SpaNextSignal m_NextSignal { get; set; }

    SpaCategory m_Category = SpaCategory.None;

    Vector3 m_ShowPos;
    Vector3 m_HidePos;
    Vector3 m_DragOffset;
    Vector3 m_TipPos;
    bool m_IsShown = false;
    bool m_InDrag = false;

    /// <summary>
    /// Second part of a treatment: washing off the cleanser or the mask, or swabbing the pimples.
    /// </summary>
    bool m_Cleaning = false;

    /// <summary>
    /// The mask is on and the cucumbers are being placed; the tool waits hidden until
    /// SpaMaskControl shows it again.
    /// </summary>
    bool m_WaitCucumber = false;

    bool m_StepDone = false;
    float m_WorkTime = 0f;
    CocoMakeupBrush m_SteamBrush;

    protected override void OnRegister()
    {
        m_ShowPos = transform.localPosition;
        m_HidePos = m_ShowPos + m_HideOffset;
        transform.localPosition = m_HidePos;
        base.OnRegister();
    }

    protected override void AddListeners()
    {
        base.AddListeners();
        m_CategorySignal.AddListener(OnCategory);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_CategorySignal.RemoveListener(OnCategory);
    }

    #region show and hide

    /// <summary>
    /// Slides the tool in. After the cucumbers are off, this starts washing off the mask.
    /// </summary>
    public void Show()
    {
        if (m_Category == SpaCategory.Mask && m_WaitCucumber)
        {
            m_WaitCucumber = false;
            m_Cleaning = true;
        }
        m_IsShown = true;
        LeanTween.cancel(gameObject);
        LeanTween.moveLocal(gameObject, m_ShowPos, MOVE_TIME).setEase(LeanTweenType.easeOutQuad);
    }

    /// <summary>
    /// Slides the tool out, ending any drag, and calls onHidden once the slide has had its time,
    /// also when the tool was hidden already, so a new treatment never starts under the old tool.
    /// </summary>
    public void Hide(Action onHidden)
    {
        StopWork();
        m_InDrag = false;
        m_IsShown = false;
        LeanTween.cancel(gameObject);
        LeanTween.moveLocal(gameObject, m_HidePos, MOVE_TIME).setEase(LeanTweenType.easeInQuad);
        if (onHidden != null)
        {
            StartCoroutine(CallAfterMove(onHidden));
        }
    }

    IEnumerator CallAfterMove(Action onMoved)
    {
        yield return new WaitForSeconds(MOVE_TIME);
        onMoved();
    }

    void OnCategory(SpaCategory category)
    {
        // The finished last treatment is announced again; the tool stays away then.
        if (category == m_Category && m_StepDone)
        {
            return;
        }
        m_Category = category;
        m_Cleaning = false;
        m_WaitCucumber = false;
        m_StepDone = false;
        m_WorkTime = 0f;

        SpaCharacterControl character = SpaData.CharacterControl;
        character.DetailPaintKit.IsEraseMode = false;
        character.HidePimpleGuide();
        if (category == SpaCategory.Pimple)
        {
            character.MainPaintKit.SetCurrentCanvasLayer(SpaCategory.Pimple.GetPaintLayer());
            character.ShowPimpleGuide(SpaCategory.Pimple);
        }
        else if (category == SpaCategory.Steam)
        {
            InitSteam(character.MainPaintKit);
        }
        else if (category == SpaCategory.Pouch)
        {
            character.ShowPouchGuide();
        }
        Show();
    }

    void InitSteam(CocoMakeupPaintKit kit)
    {
        if (m_SteamBrush == null)
        {
            m_SteamBrush = new CocoMakeupBrush(Resources.Load<Texture2D>("brush/brush"));
            m_SteamBrush.SetSize(STEAM_BRUSH_SIZE);
        }
        kit.IsEraseMode = true;
        kit.SetCurrentCanvasLayer(SpaCategory.Steam.GetPaintLayer());
        kit.CurrentPaintMask = new CocoMakeupMask(Texture2D.whiteTexture);
        kit.CurrentBrush = m_SteamBrush;
    }

    #endregion

    #region drag

    public bool IsTouch()
    {
        return m_IsShown && CCCollider.IsTouchCollider(GameMainController.UICamera, m_Collider);
    }

    public void DragStart()
    {
        if (!m_IsShown || m_StepDone)
            return;
        m_InDrag = true;
        LeanTween.cancel(gameObject);
        m_TipPos = Input.mousePosition;
        m_DragOffset = transform.position - CCTool.GetScreenToUIWorldPos(m_TipPos);
    }

    public void OnDrag(Vector2 screenPos)
    {
        if (!m_InDrag)
            return;
        transform.position = CCTool.GetScreenToUIWorldPos(screenPos) + m_DragOffset;
        m_TipPos = screenPos;
        if (m_PaintTrans != null)
        {
            m_TipPos = CCTool.GetUIToScreenPos(m_PaintTrans.position);
        }
        Work(m_TipPos);
    }

    public void DragEnd()
    {
        if (!m_InDrag)
            return;
        m_InDrag = false;
        if (m_Category == SpaCategory.Nosestrip && SpaData.CharacterControl.IsTouchFace(m_TipPos))
        {
            PasteNosestrip();
            return;
        }
        StopWork();
        if (m_Category == SpaCategory.Pouch)
        {
            SpaData.CharacterControl.ShowPouchGuide();
        }
        LeanTween.moveLocal(gameObject, m_ShowPos, MOVE_TIME).setEase(LeanTweenType.easeOutQuad);
    }

    #endregion

    #region work

    void Work(Vector3 screenPos)
    {
        SpaCharacterControl character = SpaData.CharacterControl;
        bool onFace = character.IsTouchFace(screenPos);
        if (!onFace)
        {
            StopWork();
            return;
        }
        Vector2 uv = CCCollider.GetColliderHit(character.HeadCollider, screenPos).textureCoord;
        switch (m_Category)
        {
            case SpaCategory.Cleanser:
            case SpaCategory.Mask:
                WorkCleanser(character, uv);
                break;
            case SpaCategory.Pimple:
                WorkPimple(character, uv, screenPos);
                break;
            case SpaCategory.Steam:
                SpaData.Particle.ShowSteam(screenPos);
                character.MainPaintKit.Paint(uv);
                HoldOnFace(STEAM_TIME);
                break;
            case SpaCategory.Pouch:
                WorkSpots(character, uv, SpaData.Instance.m_PouchData);
                break;
            case SpaCategory.Concealer:
                WorkSpots(character, uv, SpaData.Instance.m_ConcealerData);
                break;
            case SpaCategory.Perfume:
                SpaData.Particle.ShowPerfume(screenPos);
                HoldOnFace(PERFUME_TIME);
                break;
        }
    }

    /// <summary>
    /// Ends the current stroke and stops the held effects.
    /// </summary>
    void StopWork()
    {
        SpaCharacterControl character = SpaData.CharacterControl;
        if (character == null || character.MainPaintKit == null)
            return;
        character.MainPaintKit.PaintEnd();
        character.DetailPaintKit.PaintEnd();
        if (SpaData.Particle != null)
        {
            if (m_Category == SpaCategory.Steam)
                SpaData.Particle.HideSteam();
            else if (m_Category == SpaCategory.Perfume)
                SpaData.Particle.HidePerfume();
        }
    }

    /// <summary>
    /// Paints the cleanser (or mask) over every cleanser point, then washes it off over every
    /// nozzle point. The mask waits for the cucumbers between the two.
    /// </summary>
    void WorkCleanser(SpaCharacterControl character, Vector2 uv)
    {
        CocoMakeupPaintKit kit = character.DetailPaintKit;
        kit.IsEraseMode = m_Cleaning;
        kit.Paint(uv);
        if (!m_Cleaning)
        {
            RemoveReached(SpaData.Instance.m_PaintPosList, uv);
            if (!SpaData.Instance.IsCleaserFinished())
                return;
            kit.PaintEnd();
            if (m_Category == SpaCategory.Mask)
            {
                // The cucumbers go on with the eyes closed and the face held still.
                m_WaitCucumber = true;
                SpaData.Instance.isPasteMask = true;
                SpaData.Instance.canDrag = false;
                character.SetEyeOpenEnable(false);
                Hide(null);
            }
            else
            {
                m_Cleaning = true;
            }
            return;
        }
        RemoveReached(SpaData.Instance.m_NozzlePos, uv);
        if (SpaData.Instance.m_NozzlePos.Count == 0)
        {
            kit.Reset();
            FinishStep();
        }
    }

    /// <summary>
    /// First the needle pops each pimple, then the swab cleans each one; both erase their own copy
    /// of the pimples.
    /// </summary>
    void WorkPimple(SpaCharacterControl character, Vector2 uv, Vector3 screenPos)
    {
        SpaData data = SpaData.Instance;
        CocoMakeupPaintKit kit = character.MainPaintKit;
        for (int i = 0; i < data.m_PimplePos.Length; i++)
        {
            bool done = m_Cleaning ? data.ContainsPimpleSwab(i) : data.ContainsPimpleZhen(i);
            if (done || (data.m_PimplePos[i] - uv).magnitude > PIMPLE_RADIUS)
                continue;
            kit.Paint(data.m_PimplePos[i]);
            kit.PaintEnd();
            if (m_Cleaning)
            {
                data.AddPimpleSwab(i);
            }
            else
            {
                data.AddPimple(i);
                SpaData.Particle.ShowPimple(screenPos);
            }
            character.ShowPimpleGuide(m_Cleaning ? SpaCategory.PimpleSwab : SpaCategory.Pimple);
        }

        if (!m_Cleaning && data.m_PimpleData.Count >= data.m_PimplePos.Length)
        {
            m_Cleaning = true;
            kit.SetCurrentCanvasLayer(SpaCategory.PimpleSwab.GetPaintLayer());
            character.ShowPimpleGuide(SpaCategory.PimpleSwab);
        }
        else if (m_Cleaning && data.m_PimpleSwabData.Count >= data.m_PimplePos.Length)
        {
            character.HidePimpleGuide();
            FinishStep();
        }
    }

    /// <summary>
    /// Erases the layer under the tool; the treatment is done once every spot has been reached.
    /// </summary>
    void WorkSpots(SpaCharacterControl character, Vector2 uv, SpaItemData spots)
    {
        character.MainPaintKit.Paint(uv);
        for (int i = 0; i < spots.m_PosData.Count; i++)
        {
            if ((spots.m_PosData[i] - uv).magnitude <= MARK_RADIUS)
                spots.AddFinished(i);
        }
        if (spots.IsAllFinished())
        {
            if (m_Category == SpaCategory.Pouch)
                character.HidePouchGuide();
            FinishStep();
        }
    }

    void HoldOnFace(float needTime)
    {
        m_WorkTime += Time.deltaTime;
        if (m_WorkTime >= needTime)
        {
            FinishStep();
        }
    }

    void PasteNosestrip()
    {
        m_StepDone = true;
        Hide(null);
        SpaNosestripControl control = FindObjectOfType<SpaNosestripControl>();
        if (control != null)
        {
            control.PasteStrip(() => m_NextSignal.Dispatch(SpaCategory.Nosestrip));
        }
        else
        {
            SpaData.CharacterControl.EraseTextures(SpaCategory.Nosestrip);
            SpaData.CharacterControl.PlayFaceEffect();
            m_NextSignal.Dispatch(SpaCategory.Nosestrip);
        }
    }

    static void RemoveReached(System.Collections.Generic.List<Vector2> points, Vector2 uv)
    {
        points.RemoveAll(p => (p - uv).magnitude <= MARK_RADIUS);
    }

    /// <summary>
    /// Clears what is left of the treatment's layer at once and moves on to the next treatment.
    /// </summary>
    void FinishStep()
    {
        StopWork();
        m_StepDone = true;
        m_InDrag = false;
        SpaCharacterControl character = SpaData.CharacterControl;
        if (m_Category != SpaCategory.Perfume)
        {
            character.EraseTextures(m_Category);
            if (m_Category == SpaCategory.Pimple)
                character.EraseTextures(SpaCategory.PimpleSwab);
        }
        character.PlayFaceEffect();
        m_NextSignal.Dispatch(m_Category);
    }

    #endregion
}
