/*
 * Shows tutorial hints for nail categories: circle markers over the nail colliders that a
 * NailColliderControl supplies, and finger-drag hints through a CCGuideManager from a given start
 * point to a per-category target. InitGuide must run first, since building markers and placing the
 * accessory marker both read colliders from the stored control. Ring and Shape markers are rebuilt
 * on every ShowGuide call, while the single serialized accessory marker is placed by
 * InitAccessoryPosition and is only shown or hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class NailGuideControl : MonoBehaviour
{

    private List<CCGuideCircle> m_RingGuide;
    private List<CCGuideCircle> m_ShapeGuide;
    public CCGuideCircle m_AccessoryGuide;
    private bool m_AccessoryOffsetApplied;

    private NailColliderControl m_ColliderControl;

    [SerializeField]
    private Transform m_ShapePos;

    [SerializeField]
    private Transform m_RingPos;

    [SerializeField]
    private Transform m_AccessoryPos;

    [SerializeField]
    private CCGuideManager m_GuideManager;

    public void InitGuide(NailColliderControl colliderControl)
    {
        m_ColliderControl = colliderControl;
        // The accessory marker starts with its arrow off, like the markers that CreateGuide makes.
        m_AccessoryGuide.SetArrowEnable(false);
    }

    private void InitRingGuide()
    {
        // Any previous guides are destroyed before a fresh list is built, so every ShowGuide call
        // for Ring instantiates a new set of guides.
        if (m_RingGuide != null)
            foreach (var old in m_RingGuide) Destroy(old.gameObject);
        m_RingGuide = new List<CCGuideCircle>();

        List<NailItemTag> ringList = m_ColliderControl.GetColliderList(NailCategory.Ring);

        foreach (var tag in ringList)
        {
            CCGuideCircle circle = CreateGuide(tag.transform.position);
            m_RingGuide.Add(circle);
        }
    }

    private void InitShapeGuide()
    {
        if (m_ShapeGuide != null)
            foreach (var old in m_ShapeGuide) Destroy(old.gameObject);
        m_ShapeGuide = new List<CCGuideCircle>();

        // Shape markers come from the Shape colliders; ShowGuide also uses them for Polish,
        // Pattern and any category not handled separately.
        List<NailItemTag> tagList = m_ColliderControl.GetColliderList(NailCategory.Shape);

        foreach (var tag in tagList)
        {
            CCGuideCircle circle = CreateGuide(tag.transform.position);
            m_ShapeGuide.Add(circle);
        }
    }

    private CCGuideCircle CreateGuide(Vector3 position)
    {
        // Each marker is loaded under this object, given unit scale and placed at the collider's
        // scene position converted to a UI world position.
        GameObject guide_go = CCLoad.LoadGameObject("nail_guide", transform, Vector3.zero);
        guide_go.transform.localScale = Vector3.one;

        CCGuideCircle tip = guide_go.GetComponent<CCGuideCircle>();
        tip.SetTipPosition(CCTool.GetSceneToUIWorldPos(position), GuideArrowType.Up);
        tip.SetArrowEnable(false);
        return tip;
    }

    public void ShowRingGuide()
    {
        // Before the first ShowGuide call for a category no list exists, so showing and hiding do
        // nothing.
        if (m_RingGuide == null) { return; }

        foreach (var guide in m_RingGuide)
            guide.ShowTip(0);
    }

    public void HideRingGuide()
    {
        if (m_RingGuide == null) { return; }

        foreach (var circle in m_RingGuide)
            circle.HideTip();
    }

    public void ShowShapeGuide()
    {
        if (m_ShapeGuide == null) { return; }

        foreach (var circle in m_ShapeGuide)
            circle.ShowTip(0);
    }

    public void HideShapeGuide()
    {
        if (m_ShapeGuide == null) { return; }

        foreach (var circle in m_ShapeGuide)
            circle.HideTip();
    }

    public void InitAccessoryPosition()
    {
        // Places the marker over the first Accessory collider, so the list must hold at least one.
        Vector3 position = m_ColliderControl.GetColliderList(NailCategory.Accessory)[0].transform.position;
        m_AccessoryGuide.SetTipPosition(CCTool.GetSceneToUIWorldPos(position), GuideArrowType.Up);
        // Clearing the flag lets the next ShowAccessoryGuide apply its shift again after this
        // repositioning.
        m_AccessoryOffsetApplied = false;
    }

    public void ShowAccessoryGuide()
    {
        if (m_AccessoryGuide == null) { return; }
        m_AccessoryGuide.ShowTip(0);
        // The arrow is shifted by (6, 22) once, on the first show after InitAccessoryPosition.
        if (m_AccessoryOffsetApplied) { return; }
        m_AccessoryOffsetApplied = true;
        m_AccessoryGuide.transform.AddLocal(new Vector3(6, 22, 0));
    }


    public void HideAccessoryGuide()
    {
        if (m_AccessoryGuide == null) { return; }
        m_AccessoryGuide.HideTip();
    }

    public void ShowGuide(NailCategory category)
    {
        // Accessory only shows its existing marker, while Ring and the default case first rebuild
        // their markers from the colliders present at that moment.
        switch (category)
        {
            case NailCategory.Accessory:
                ShowAccessoryGuide();
                break;

            case NailCategory.Ring:
                InitRingGuide();
                ShowRingGuide();
                break;

            default:
                InitShapeGuide();
                ShowShapeGuide();
                break;
        }
    }


    public void HideGuide(NailCategory category)
    {
        // Hiding never destroys markers; that happens on the next ShowGuide for Ring or the
        // default case.
        switch (category)
        {
            case NailCategory.Accessory:
                HideAccessoryGuide();
                break;

            case NailCategory.Ring:
                HideRingGuide();
                break;

            default:
                HideShapeGuide();
                break;
        }
    }


    public void ShowCategoryGuide(NailCategory category, Vector3 startpos)
    {
        // Shape, Polish and Pattern share the shape target, Ring and Accessory each have their
        // own, and any other category shows no finger.
        switch (category)
        {
            case NailCategory.Shape: ShowShapeGuide(startpos);
                break;
            case NailCategory.Polish: ShowShapeGuide(startpos);
                break;
            case NailCategory.Pattern: ShowShapeGuide(startpos);
                break;
            case NailCategory.Ring: ShowRingGuide(startpos);
                break;
            case NailCategory.Accessory: ShowAccessoryGuide(startpos);
                break;
        }
    }

    private void ShowShapeGuide(Vector3 start_pos)
    {
        m_GuideManager.ShowFinger(start_pos, m_ShapePos.position, false);
    }

    private void ShowRingGuide(Vector3 start_pos)
    {
        m_GuideManager.ShowFinger(start_pos, m_RingPos.position, false);
    }

    private void ShowAccessoryGuide(Vector3 start_pos)
    {
        m_GuideManager.ShowFinger(start_pos, m_AccessoryPos.position, false);
    }

    public void StopFinger()
    {
        // Hides the finger hint; circle markers are handled separately through HideGuide.
        m_GuideManager.Hide();
    }
}
