// Stand-in for Unity UI's Image (engine not available here).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        // Clamped to [0, 1], as Unity does.
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        // Sizes the rect to the sprite's pixel size.
        public override void SetNativeSize()
        {
            RectTransform rt = rectTransformOrNull;
            if (sprite != null && rt != null)
            {
                rt.sizeDelta = sprite.rect.size;
            }
        }
    }
}
