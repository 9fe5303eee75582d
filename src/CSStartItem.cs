/*
 * A tappable cover choice in the start popup: InitPosition stores its layout position and lifts it
 * to local Y 768, Show tweens it back, and a click plays its particle and reports itself through
 * onPhotoClick.
 */
using UnityEngine;

public class CSStartItem : CCButton
{
    [SerializeField]CoverPhotoID m_PhotoID;
    public CoverPhotoID PhotoID
    {
        get
        {
            return m_PhotoID;
        }
    }

    Vector3 m_StartPositon;

    public System.Action<CSStartItem> onPhotoClick = (CSStartItem t) => { };
    protected override void OnButtonClick()
    {
        base.OnButtonClick();
        GetComponentInChildren<ParticleSystem>().Play();
        onPhotoClick(this);
    }

    public void InitPosition()
    {
        m_StartPositon = transform.localPosition;
        transform.SetLocal_Y(768);
    }

    public void Show()
    {
        CCAction.MoveLocal(gameObject, m_StartPositon, 0.8f, LeanTweenType.easeOutBack);
    }
}
