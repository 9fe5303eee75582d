// Stand-in for Unity's RenderTexture (engine not available here).
namespace UnityEngine
{
    // Nothing is drawn: a camera "rendering" into it only leaves its background colour as the content,
    // which Texture2D.ReadPixels copies while this texture is active.
    public class RenderTexture : Texture
    {
        private readonly int m_Width;
        private readonly int m_Height;

        internal Color m_Content = Color.clear;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width;
            m_Height = height;
        }

        public static RenderTexture active { get; set; }

        public override int width { get { return m_Width; } }
        public override int height { get { return m_Height; } }

        public bool Create()
        {
            // Nothing to allocate here.
            return true;
        }

        public void Release()
        {
            m_Content = Color.clear;
        }
    }
}
