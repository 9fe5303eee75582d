/*
 * A clickable cover-photo thumbnail that reports itself through onPhotoClick and switches between
 * selected and normal visuals.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSResultItem : CCButton
{
    /// <summary>
    /// Defaults to a no-op, so a click with no subscriber does not throw.
    /// </summary>
    public System.Action<CSResultItem> onPhotoClick = _ => { };

    [SerializeField]
    CoverPhotoID m_PhotoID;

    [SerializeField]
    GameObject m_Selected;
    [SerializeField]
    GameObject m_Normal;

    [SerializeField]
    Image m_Photo;

    public CoverPhotoID PhotoID
    {
        get { return m_PhotoID; }
    }

    public void SetSprite(Sprite _sprite)
    {
        m_Photo.sprite = _sprite;
    }

    protected override void OnButtonClick()
    {
        base.OnButtonClick();

        onPhotoClick(this);
    }

    public void SetSelected(bool enable)
    {
        // The selected and normal objects are always in opposite states.
        m_Selected.SetActive(enable);
        m_Normal.SetActive(!enable);
    }
    
}
