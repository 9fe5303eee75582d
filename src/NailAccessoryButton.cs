/*
 * An item button that drops an accessory on a nail while it is being dragged. On each drag move in
 * the default drag mode, it hit-tests the accessory collider under the pointer. It then replaces
 * that finger's accessory tag with a new one and adds particle and sound feedback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NailAccessoryButton : NailItemButton
{
	[SerializeField]
	Image m_Icon;

	protected override void Init ()
	{
		base.Init ();
		m_Icon.SetSprite(m_Data.GetIconPath(),true);
	}

	protected override void OnCCDragMove(PointerEventData eventData)
	{
		base.OnCCDragMove(eventData);

		// Ignores moves unless the drag is in the default drag mode.
		if (m_DefaultDragType != CurMoveType)
		{
			return;
		}

		NailItemTag item = m_ColliderControl.GetTouchItem(NailCategory.Accessory,Input.mousePosition);
		AddItem(item);
	}

	void AddItem(NailItemTag colider)
	{
		if (colider == null)
		{
			return;
		}

		// The collider tag remembers the last applied texture, so dragging repeatedly over the
		// same nail applies this accessory only once.
		if (colider.texture_index == m_Data.texture_index)
		{
			return;
		}

		m_IsUsed = true;
		colider.texture_index = m_Data.texture_index;
		NailItemTag item = NailItemTag.CreateItemTag(NailCategory.Accessory,colider.index,m_Data.texture_index,m_NailControl.transform);
		// Removes the old accessory before registering the new one. Because RemoveItem matches the
		// first tag by index, this order keeps the new tag registered.
		m_NailControl.RemoveItem(item.category,item.index);
		m_NailControl.AddItem(item);
		m_Character.Dress.BindDress(item.gameObject);

		GameObject ps = CCLoad.LoadGameObject("particle/Particle_nail_star_002",GameMainController.Canvas_UI.transform,true);
		ps.transform.position = CCTool.GetSceneToUIWorldPos(colider.transform.position);

		CCSound.Play(GameAudioType.Nail_Replace);
	}
}
