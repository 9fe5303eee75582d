/*
 * Slides a plant panel out and back in whenever the category signal names a new category. The
 * hidden position is the local position at registration, and the shown position adds m_ShowOffset
 * to it. A switch waits for any running move, shows the mask, slides to hidden, swaps the loaded
 * plant, slides to shown and then hides the mask. m_IsMoving keeps moves running one at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;

public class SpaPlantControl : GameView 
{
    SpaCategory m_CurCategory;

    GameObject m_Plant;
    public GameSpaNozzleItemView nozzle;

    [SerializeField]
    Vector3 m_ShowOffset = new Vector3(0, 224, 0);

    [SerializeField]
    GameObject m_mask;

    Vector3 m_HidePos;
    Vector3 m_ShowPos;
    float m_ShowDistance;
    bool m_IsMoving = false;

    [Inject]
    public SpaCategorySignal m_CategorySignal { get; set; }

    protected override void OnRegister()
    {
        base.OnRegister();
        m_HidePos = transform.localPosition;
        m_ShowPos = m_HidePos + m_ShowOffset;
        m_ShowDistance = m_ShowOffset.magnitude;
    }

    protected override void AddListeners()
    {
        base.AddListeners();
        m_CategorySignal.AddListener(OnCategoryClick);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_CategorySignal.RemoveListener(OnCategoryClick);
    }

    /// <summary>
    /// A repeat of the current category is ignored, and m_CurCategory starts at the enum's default
    /// value, so a first dispatch of that value does nothing. A new category stops the switch in
    /// progress and starts another one.
    /// </summary>
    void OnCategoryClick(SpaCategory category)
    {
        if (m_CurCategory == category)
            return;
        m_CurCategory = category;

        if(m_SwitchPlantCoroutine != null)
        {
            StopCoroutine(m_SwitchPlantCoroutine);
            m_SwitchPlantCoroutine = null;
        }
        m_SwitchPlantCoroutine = StartCoroutine(SwitchPlant(m_CurCategory.GetPlantName()));
    }

    Coroutine m_SwitchPlantCoroutine;

    IEnumerator SwitchPlant(string plantName)
    {
        while (m_IsMoving)
        {
            yield return new WaitForEndOfFrame();
        }

        m_mask.gameObject.SetActive(true);
        yield return StartCoroutine(MoveTo(m_HidePos));

        if (m_Plant != null)
        {
            Destroy(m_Plant);
            m_Plant = null;
        }

        // An empty plant name brings the panel back with no plant in it.
        if (!string.IsNullOrEmpty(plantName))
        {
            m_Plant = CCLoad.LoadGameObject(plantName, transform, true);
        }

        yield return StartCoroutine(MoveTo(m_ShowPos));
        m_SwitchPlantCoroutine = null;
        m_mask.gameObject.SetActive(false);
    }

    IEnumerator MoveTo(Vector3 pos)
    {
        while (m_IsMoving)
        {
            yield return new WaitForEndOfFrame();
        }

        m_IsMoving = true;

        // A move over the full offset takes 0.3 s, scaled by the distance left; with the default
        // 224-unit offset, a move from 112 units away takes 0.15 s.
        float moveTime = 0.300f * Vector3.Distance(transform.localPosition, pos) / m_ShowDistance;
        LeanTween.moveLocal(gameObject, pos, moveTime).setEase(LeanTweenType.easeOutQuad);
        yield return new WaitForSeconds(moveTime);

        m_IsMoving = false;
    }

    /// <summary>
    /// Leaves the mask active; only a later switch turns it off.
    /// </summary>
    public void Hide()
    {
        m_mask.gameObject.SetActive(true);
        StartCoroutine(MoveTo(m_HidePos));
    }

}
