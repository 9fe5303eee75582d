/*
 * Keeps a per-category registry of the NailItemTag objects under this object and drives their
 * materials. It swaps pattern materials onto shape nails and builds one paint kit per shape nail.
 * Awake fills the registry from child tags, and AddItem, RemoveItem and the lookups keep it in
 * step with tag objects that are created and destroyed. The pattern and paint methods find a
 * finger's nail through its Shape tag, so Shape tags must be registered before those methods are
 * used.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCNailControl : MonoBehaviour
{
	public Texture2D m_BrushTexture;
	/// <summary>
	/// Maps each category to its list of tags. A list may hold several tags with one finger index,
	/// and every lookup returns the first match in list order.
	/// </summary>
	public Dictionary<NailCategory, List<NailItemTag>> m_NailTagDict;

	/// <summary>
	/// Paint kits keyed by Shape tag finger index. It stays null until InitPaintDict runs, so
	/// GetPainKit needs that call first.
	/// </summary>
	Dictionary<int, TabTale.Zenmenia.CCPaintOneKit> m_PaintDict;

	void Awake()
	{
		m_NailTagDict = new Dictionary<NailCategory, List<NailItemTag>>();

		NailItemTag[] nailTags = GetComponentsInChildren<NailItemTag>();

		for (int i = 0; i < nailTags.Length;i++)
		{
			NailItemTag tag = nailTags[i];
			// Shape tags get their mesh collider set up before they are registered.
			if (tag.category == NailCategory.Shape)
			{
				tag.InitMeshCollider();
			}
			AddItem(tag);
		}
	}

	public void AddItem(NailItemTag tag)
	{
		if (!m_NailTagDict.ContainsKey(tag.category))
		{
			m_NailTagDict.Add(tag.category,new List<NailItemTag>());
		}
		m_NailTagDict[tag.category].Add(tag);
	}

	/// <summary>
	/// Removes and destroys only the first tag in the category that has this finger index. A
	/// missing category or index does nothing.
	/// </summary>
	public void RemoveItem(NailCategory category, int fingerIndex)
	{
		if (!m_NailTagDict.ContainsKey(category))
		{
			return;
		}
		List<NailItemTag> tags = m_NailTagDict[category];
		NailItemTag tag = null;
		foreach(NailItemTag t in tags)
		{
			if (t.category == category && t.index == fingerIndex)
			{
				tag = t;
				break;
			}
		}
		if (tag != null)
		{
			tags.Remove(tag);
			Destroy(tag.gameObject);
		}
	}

	public NailItemTag GetItem(NailCategory category, int finger_index)
	{
		if (!m_NailTagDict.ContainsKey(category))
		{
			return null;
		}
		List<NailItemTag> tags = m_NailTagDict[category];
		foreach(NailItemTag t in tags)
		{
			if (t.index == finger_index)
			{
				return t;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns null rather than an empty array for a category that was never registered.
	/// </summary>
	public NailItemTag[] GetItems(NailCategory category)
	{
		if (!m_NailTagDict.ContainsKey(category))
		{
			return null;
		}
		List<NailItemTag> tags = m_NailTagDict[category];
		return tags.ToArray();
	}

	/// <summary>
	/// Rebuilds the finger's materials as two: its base material plus a copy of it that carries the
	/// pattern texture. Any earlier second material is replaced. Does nothing if the finger has no
	/// Shape tag.
	/// </summary>
	public void SetPattern(int finger_index, int texture_index)
	{
		NailItemTag tag = GetItem(NailCategory.Shape, finger_index);
		if (tag == null)
		{
			return;
		}

		SkinnedMeshRenderer render = tag.GetComponentInChildren<SkinnedMeshRenderer>();
		Material m_finger = render.materials[0];
		Material m = new Material(m_finger);
		Texture2D texture = Resources.Load<Texture2D>(NailCategoryExtensions.GetTexturePath(NailCategory.Pattern, texture_index));
		m.SetTexture("_MainTex", texture);

		m.name = NailCategoryExtensions.GetRVKey(NailCategory.Pattern, texture_index);

		Material[] materials = new Material[2];
		materials[0] = m_finger;
		materials[1] = m;
		render.materials = materials;
	}

	/// <summary>
	/// Cuts the nail back to its base material, then also unregisters and destroys the finger's
	/// Pattern tag.
	/// </summary>
	public void RemovePattern(int finger_index)
	{
		NailItemTag tag = GetItem(NailCategory.Shape, finger_index);
		if (tag == null)
		{
			return;
		}
		SkinnedMeshRenderer render = tag.GetComponentInChildren<SkinnedMeshRenderer>();
		Material[] materials = new Material[1];
		materials[0] = render.materials[0];
		render.materials = materials;
		RemoveItem(NailCategory.Pattern,finger_index);
	}

	/// <summary>
	/// Cleans the textures of the old kits and discards them first. It then builds one kit per
	/// Shape tag, painting that nail's base material _MainTex. A Shape entry must exist in the
	/// registry, and two Shape tags with the same index would make Add throw.
	/// </summary>
	public void InitPaintDict()
	{
		ClearPaintData();
		
		m_PaintDict = new Dictionary<int, TabTale.Zenmenia.CCPaintOneKit>();
		List<NailItemTag> tags = m_NailTagDict[NailCategory.Shape];
		foreach(NailItemTag tag in tags)
		{
			SkinnedMeshRenderer render = tag.GetComponentInChildren<SkinnedMeshRenderer>();
			Material m = render.materials[0];
			TabTale.Zenmenia.CCPaintOneKit paint = new TabTale.Zenmenia.CCPaintOneKit(m,"_MainTex");
			m_PaintDict.Add(tag.index,paint);
			paint.CurrentBrush = new CocoMakeupBrush(m_BrushTexture);
			paint.CurrentBrush.Size = new Vector2(60,60);
			paint.CurrentBrush.PointMaxSpacing = new Vector2(30,30);
			// The mask is built from Unity's built-in white texture.
			paint.CurrentPaintMask = new CocoMakeupMask(Texture2D.whiteTexture);
		}
	}

	public TabTale.Zenmenia.CCPaintOneKit GetPainKit(int index)
	{
		if (m_PaintDict.ContainsKey(index))
		{
			return m_PaintDict[index];
		}

		return null;
	}

	public void ClearPaintData()
	{
		if (m_PaintDict == null)
		{
			return;
		}

		foreach(KeyValuePair<int,TabTale.Zenmenia.CCPaintOneKit> kpv in m_PaintDict)
		{
			kpv.Value.CleanTexture();
		}
		
		m_PaintDict.Clear();
	}
}
