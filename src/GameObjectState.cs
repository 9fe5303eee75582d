/*
 * Snapshots a Transform's world position and rotation, local scale and parent; Load writes them
 * back to that same Transform and does nothing before Save.
 */
using UnityEngine;

public class GameObjectState
{
	Vector3 position;
	Quaternion rotation;
	Vector3 scale;
	Transform parent;

	Transform m_target;

	public GameObjectState()
	{ }

	public void Save(Transform trans)
	{
		position = trans.position;
		rotation = trans.rotation;
		scale = trans.localScale;
		parent = trans.parent;

		m_target = trans;
	}

	public void Load()
	{
		if (m_target == null)
			return;

		// Reparenting first lets the world values set below land exactly.
		m_target.parent = parent;
		m_target.position = position;
		m_target.rotation = rotation;
		m_target.localScale = scale;
	}
}
