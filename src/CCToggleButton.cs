/*
 * Button that flips isOn on each enabled click and shows onSprite or offSprite, resizing the image
 * to the sprite; SetOn sets the state from code. Its click override skips the base, so it plays no
 * sound and raises no onClick, though onPress still fires.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;

public class CCToggleButton : CCButton
{
    [SerializeField]
    public Sprite onSprite;
    [SerializeField]
    public Sprite offSprite;
    [SerializeField]
    public Image m_IconImage;
    [SerializeField]
    public bool isOn;

    protected override void Awake()
    {
        // Falls back to this object's own Image.
        if (m_IconImage == null)
        {
            m_IconImage = GetComponent<Image>();
        }
        UpdateSprite();
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnButtonClick()
    {
        if (m_IconImage == null)
        {
            return;
        }

        isOn = !isOn;
        UpdateSprite();
    }

    protected virtual void UpdateSprite()
    {
        if (onSprite == null || offSprite == null)
        {
            return;
        }
        m_IconImage.sprite = (isOn == true) ? onSprite : offSprite;
        m_IconImage.SetNativeSize();
    }

    public void SetOn(bool enable)
    {
        isOn = enable;
        UpdateSprite();
    }
};
