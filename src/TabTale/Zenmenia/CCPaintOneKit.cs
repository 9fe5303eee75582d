using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Paint kit with one canvas on one material texture, as each nail has. The canvas starts as a
	/// copy of the texture the material had and replaces it, so painting never touches a texture
	/// shared with other materials. Painting lays the brush (or pattern) through the mask into the
	/// canvas; erasing brings the painted pixels back to the picture the canvas started from.
	/// </summary>
	public class CCPaintOneKit
	{
		Material m_Material;
		string m_PropertyName;
		Texture m_OriginalTexture;
		Texture2D m_Texture;
		CocoMakeupCanvas m_Canvas;

		public CCPaintOneKit(Material material, string texturePropertyName)
		{
			m_Material = material;
			m_PropertyName = texturePropertyName;
			m_OriginalTexture = material.GetTexture(texturePropertyName);

			m_Canvas = CocoMakeupCanvas.FromTexture(m_OriginalTexture as Texture2D);

			m_Texture = new Texture2D(m_Canvas.Width, m_Canvas.Height, TextureFormat.ARGB32, false);
			m_Texture.name = texturePropertyName + "_paint";
			WriteDirty();
			m_Material.SetTexture(m_PropertyName, m_Texture);
		}

		public CocoMakeupBrush CurrentBrush { get; set; }

		public CocoMakeupMask CurrentPaintMask { get; set; }

		public CocoMakeupPattern CurrentPattern { get; set; }

		/// <summary>
		/// While set, Paint erases instead of painting.
		/// </summary>
		public bool IsEraseMode { get; set; }

		/// <summary>
		/// Paints (or erases) at a texture coordinate of the material's mesh, e.g. the
		/// textureCoord of a raycast hit. Does nothing after CleanTexture.
		/// </summary>
		public void Paint(Vector2 textureCoord)
		{
			if (m_Canvas == null)
			{
				return;
			}
			m_Canvas.Paint(CurrentBrush, CurrentPaintMask, CurrentPattern, textureCoord, IsEraseMode);
			WriteDirty();
		}

		/// <summary>
		/// Replaces the whole canvas with eraseTex (stretched to the canvas size), which from now
		/// on is also what erasing brings back, and shows the canvas on the given material. A
		/// null eraseTex brings back the picture the canvas last started from.
		/// </summary>
		public void ResetTexture(Material material, Texture2D eraseTex)
		{
			if (m_Canvas == null)
			{
				return;
			}
			if (eraseTex != null)
			{
				m_Canvas.Load(new CocoMakeupImage(eraseTex));
			}
			else
			{
				m_Canvas.Restore();
			}
			WriteDirty();
			m_Material = material;
			m_Material.SetTexture(m_PropertyName, m_Texture);
		}

		/// <summary>
		/// Releases the canvas: the material gets back the texture it had before the kit, and the
		/// canvas texture is destroyed. Later calls do nothing.
		/// </summary>
		public void CleanTexture()
		{
			if (m_Canvas == null)
			{
				return;
			}
			if (m_Material != null && m_Material.GetTexture(m_PropertyName) == m_Texture)
			{
				m_Material.SetTexture(m_PropertyName, m_OriginalTexture);
			}
			Object.Destroy(m_Texture);
			m_Texture = null;
			m_Canvas = null;
		}

		void WriteDirty()
		{
			if (!m_Canvas.IsDirty)
			{
				return;
			}
			CocoMakeupCanvas.Write(m_Canvas.Pixels, m_Canvas.Width, m_Texture,
				m_Canvas.DirtyXMin, m_Canvas.DirtyYMin, m_Canvas.DirtyXMax, m_Canvas.DirtyYMax);
			m_Canvas.ClearDirty();
		}
	}
}
