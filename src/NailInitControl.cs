/*
 * Resets a character's nails to a default state. Each of fingers 1–5 gets a fresh Shape tag with
 * texture 1, and any patterns, rings and accessories are stripped.
 */
using UnityEngine;

public class NailInitControl : MonoBehaviour
{
	CCNailControl m_NailControl;
	CCCharacterControl m_Character;

	public void Init(CCCharacterControl character)
	{
		m_Character = character;
		m_NailControl = character.Dress.NailControl;

		InitShape();
		RemovePattern();
		RemoveRing();
		RemoveAccessory();
	}

	void InitShape()
	{
		for (int i = 1; i <= 5 ;i++)
		{
			NailItemTag tag = NailItemTag.CreateItemTag(NailCategory.Shape,i,1,m_NailControl.transform);
			m_Character.Dress.BindDress(tag.gameObject);
			// The old Shape tag is removed before the new one is added, so the index lookup can
			// only hit the old tag.
			m_NailControl.RemoveItem(NailCategory.Shape,i);
			m_NailControl.AddItem(tag);
		}
	}

	void RemovePattern()
	{
		for (int i = 1;i <= 5;i++)
		{
			m_NailControl.RemovePattern(i);
		}
	}

	void RemoveRing()
	{
		for (int i = 1; i <= 5; i++)
		{
			m_NailControl.RemoveItem(NailCategory.Ring,i);
			// Rings and accessories are cleared for indices 1 to 10: i covers 1–5 and i + 5 covers
			// 6–10.
			m_NailControl.RemoveItem(NailCategory.Ring,i + 5);
		}
	}

	public void RemoveAccessory()
	{
		for (int i = 1; i <= 5; i++)
		{
			m_NailControl.RemoveItem(NailCategory.Accessory,i);
			m_NailControl.RemoveItem(NailCategory.Accessory,i + 5);
		}
	}
}
