// Stand-in for Unity UI's Graphic (engine not available here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Nothing is drawn: a graphic keeps its colour, material and raycast flag. CrossFadeAlpha fades
    // the separate canvas alpha (not color), as Unity does, over Time.time or Time.unscaledTime.
    public class Graphic : UIBehaviour
    {
        private static Material s_DefaultMaterial;

        private Color m_Color = Color.white;
        private Material m_Material;
        private bool m_RaycastTarget = true;

        private float m_FadeFrom = 1f;
        private float m_FadeTo = 1f;
        private float m_FadeStart;
        private float m_FadeDuration;
        private bool m_FadeUnscaled;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        // Unity's shared default UI material when none is set.
        public virtual Material material
        {
            get
            {
                if (m_Material != null)
                {
                    return m_Material;
                }
                if (s_DefaultMaterial == null)
                {
                    s_DefaultMaterial = new Material(Shader.Find("UI/Default"));
                    s_DefaultMaterial.name = "Default UI Material";
                }
                return s_DefaultMaterial;
            }
            set { m_Material = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        // The canvas alpha the fade has reached now.
        internal float canvasAlpha
        {
            get
            {
                float now = m_FadeUnscaled ? Time.unscaledTime : Time.time;
                if (m_FadeDuration <= 0f || now - m_FadeStart >= m_FadeDuration)
                {
                    return m_FadeTo;
                }
                return m_FadeFrom + (m_FadeTo - m_FadeFrom) * ((now - m_FadeStart) / m_FadeDuration);
            }
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            m_FadeFrom = canvasAlpha;
            m_FadeTo = alpha;
            m_FadeUnscaled = ignoreTimeScale;
            m_FadeStart = ignoreTimeScale ? Time.unscaledTime : Time.time;
            m_FadeDuration = duration;
        }

        // The base graphic has no natural size; Image and RawImage take theirs from their art.
        public virtual void SetNativeSize()
        {
        }

        internal RectTransform rectTransformOrNull
        {
            get { return transform as RectTransform; }
        }
    }
}
