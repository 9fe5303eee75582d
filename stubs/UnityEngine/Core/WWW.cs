// Stand-in for Unity's WWW (engine not available here).
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// A download. file:// URLs read the local file (done when created, so it is complete when
    /// the coroutine resumes); there is no network here, so other URLs end with an error.
    /// </summary>
    public class WWW : IDisposable
    {
        private const string FileScheme = "file://";
        private byte[] m_Bytes;
        private readonly string m_Error;

        public WWW(string url)
        {
            if (url != null && url.StartsWith(FileScheme, StringComparison.OrdinalIgnoreCase))
            {
                string path = url.Substring(FileScheme.Length);
                try
                {
                    m_Bytes = File.ReadAllBytes(path);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
                {
                    m_Error = "Couldn't open file " + path;
                }
            }
            else
            {
                m_Error = "Cannot connect to destination host";
            }
        }

        /// <summary>Null on success, else what went wrong.</summary>
        public string error
        {
            get { return m_Error; }
        }

        /// <summary>A new texture of the downloaded image; an 8 x 8 placeholder when the data is no PNG, as Unity's.</summary>
        public Texture2D texture
        {
            get
            {
                if (m_Bytes == null)
                {
                    return null;
                }
                Texture2D texture = new Texture2D(2, 2);
                if (!texture.LoadImage(m_Bytes))
                {
                    texture = new Texture2D(8, 8);
                }
                return texture;
            }
        }

        public void Dispose()
        {
            m_Bytes = null;
        }
    }
}
