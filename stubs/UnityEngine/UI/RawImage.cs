// Stand-in for Unity UI's RawImage (engine not available here).
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture { get; set; }

        public Rect uvRect
        {
            get { return m_UVRect; }
            set { m_UVRect = value; }
        }

        // Sizes the rect to the shown part of the texture.
        public override void SetNativeSize()
        {
            RectTransform rt = rectTransformOrNull;
            if (texture != null && rt != null)
            {
                rt.sizeDelta = new Vector2(texture.width * m_UVRect.width, texture.height * m_UVRect.height);
            }
        }
    }
}
