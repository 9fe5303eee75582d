/*
 * Eyelash brush button. While dragged it tilts the brush and sends the brush tip's screen position
 * through the paint signal on every move. It also uses MakeupClearControl to find which eye
 * collider the tip is over. Entering a different eye collider plays a one-sided eye clip and
 * shifts the eyelash and the "eyeC" object toward that side. Leaving all eye colliders hands
 * animation back to auto switching. Release sends the paint end signal with this object's name and
 * resets the eye offset.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
///<summary>
///化妆道具－睫毛按钮
///</summary>
public class MakeupEyelashButton : MakeupItemButton
{
    [SerializeField] private Image m_BgIcon;
    [SerializeField] private Transform m_PaintTrans;
    [SerializeField] private Transform m_StandbyAngle;
    [SerializeField] private Transform m_MoveAngle;

    private Camera m_UICamera;
    private GameObject Eye;
    /// <summary>
    /// False while a side-specific eye clip holds the animation; the first move off all eye
    /// colliders restores auto switching and sets this back to true.
    /// </summary>
    private bool m_EyeAnimationEnable = true;
    /// <summary>
    /// The eye collider the tip was over on the previous move, compared so that side clips start
    /// only when the collider changes; cleared at drag start and end.
    /// </summary>
    private MakeupClearColliderTag m_CurCollider;

    [Inject]
    public MakeupPaintSignal m_PaintSignal { get; set; }
    [Inject]
    public MakeupPaintEndSignal m_PaintEndSignal { get; set; }



    protected override void Init()
    {
        base.Init();
        if(m_BgIcon == null)
        {
            Debug.LogError("m_BgIcon = bull");
        }
        CCLoad.SetSprite(m_BgIcon,m_Data.iconPath,true);
        // Texture indices below 5 share brush sprite 000; higher ones use their own index padded
        // to three digits, so index 12 gives makeup_eyelash_brush_012.
        if (m_Data.textureIndex < 5)
        {
            CCLoad.SetSprite(m_MoveTrans.GetComponentInChildren<Image>(), "makeup_item_icon/eyelash/makeup_eyelash_brush_000", false);
        }
        else
        {
            string path = string.Format("makeup_item_icon/eyelash/makeup_eyelash_brush_{0:D3}", m_Data.textureIndex);
            CCLoad.SetSprite(m_MoveTrans.GetComponentInChildren<Image>(), path, false);
        }
        m_UICamera = GameMainController.UICamera;
        // Found by name on each Init; both drag end and PlayEyelashAnimation move this object.
        Eye = GameObject.Find ("eyeC");
    }

    protected override void OnDragIconStart()
    {
        base.OnDragIconStart();
        onItemClick(this);
        m_MoveTrans.transform.localEulerAngles = m_MoveAngle.localEulerAngles;
        m_Character.Animation.SetAutoSwithEnable(false);
        m_EyeAnimationEnable = true;
        m_CurCollider = null;
    }
    protected override void OnDragIconMove(PointerEventData eventData)
    {
        base.OnDragIconMove(eventData);
        // The brush tip's position, converted with the UI camera, drives both painting and eye
        // selection, rather than the finger position.
        Vector3 pos = m_UICamera.WorldToScreenPoint(m_PaintTrans.position);
        m_PaintSignal.Dispatch(pos);
        PlayEyelashAnimation(pos);
    }
    protected override void OnDragIconEnd(PointerEventData eventData)
    {
        base.OnDragIconEnd(eventData);
        m_PaintEndSignal.Dispatch(this.transform.name);
        onItemClick(null);
        m_Character.Animation.SetAutoSwithEnable(true);
        m_Character.Animation.SwitchAnimation();
        Eye.transform.localPosition = new Vector3(-0.01f,0,0);
        m_CurCollider = null;
    }

    public override void MoveBackFinish()
    {
        base.MoveBackFinish();
        m_MoveTrans.transform.position = m_StandbyAngle.position;
        m_MoveTrans.transform.localEulerAngles = m_StandbyAngle.localEulerAngles;
    }

    private void PlayEyelashAnimation(Vector3 screenPosition)
    {

        MakeupClearColliderTag colliderTag = m_CurCollider;
        m_CurCollider = m_ClearControl.GetTouchCollider(MakeupClearTag.Eye, screenPosition);

        if (m_CurCollider == null)
        {
            if (!m_EyeAnimationEnable)
            {
                m_EyeAnimationEnable = true;
                m_Character.Animation.SetAutoSwithEnable(true);
                m_Character.Animation.SwitchAnimation();
            }
            return;
        }
        m_GuideControl.Stop();

        // Only a change of collider replays a clip, so holding the tip over one eye does not
        // restart the animation on every move.
        bool b = m_CurCollider != null && m_CurCollider != colliderTag;
        if (!b)
            return;
        // A positive local x on the hit collider selects the branch named left.
        bool left = m_CurCollider.transform.localPosition.x > 0;
        if (left)
        {
            m_Character.Animation.SetAutoSwithEnable(false);
            m_Character.Dress.body.Eyelash.transform.localPosition = new Vector3(-0.016f, 0.013f, 0.047f);
            Eye.transform.localPosition = new Vector3(-0.037f, 0, 0);
            m_EyeAnimationEnable = false;
            m_Character.Animation.PlayAnimation(m_GameData.CA_Makeup_face_eyeblack_left);
        }
        else
        {
            m_Character.Animation.SetAutoSwithEnable(false);
            m_Character.Dress.body.Eyelash.transform.localPosition = new Vector3(0.015f, 0.013f, 0.047f);
            Eye.transform.localPosition = new Vector3(0.017f, 0, 0);
            m_EyeAnimationEnable = false;
            m_Character.Animation.PlayAnimation(m_GameData.CA_Makeup_face_eyeblack_right);
        }
    }  
}
