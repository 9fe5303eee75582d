/*
 * Base class for hair-salon draggable items. It holds the drag-enable flag, the rest and drag
 * sprites, a trigger rect and the injected animation-switch signal.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HairSalonBaseItem : CCDragButton
{
    [SerializeField]
    protected bool m_EnableDrag = true;
    public Image baseImg;

    public Sprite baseSp;
    public Sprite dragSp;
    public RectTransform Trigger;

    protected float dragRoatationZ = 0;

    protected bool m_Finished = false;

    [Inject]
    public HairSalonSwitchAnimationSignal switchAnimation { get; set; }

    public bool enableDrag
    {
        get
        {
            return m_EnableDrag;
        }

        set
        {
            m_EnableDrag = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Any baseSp set in the inspector is replaced by the image's starting sprite here.
        baseSp = baseImg.sprite;
    }
}
