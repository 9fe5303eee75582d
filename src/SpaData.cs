/*
 * A singleton created on first access that holds the spa scene's shared state. It stores the
 * active character and particle controllers, the fixed pimple, pouch and concealer positions, and
 * each step's progress. The cleanser and mask steps fill their position lists on demand and then
 * use them up, so their completion checks look at what remains. Pimple progress is kept in index
 * lists that InitPimpleData clears. The instance is only created while _this is null and is never
 * replaced, so its state carries over from one scene to the next.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpaData
{
	public SpaCharacterControl m_CharacterControl;
	public SpaParticleControl m_Particle;
	public bool isPasteMask = false;

	private static SpaData _this;

    /// <summary>
    /// Seven positions in 0–1 coordinates, used both to paint pimples and as the indices that
    /// pimple progress refers to.
    /// </summary>
    public Vector2[] m_PimplePos = null;
    public SpaItemData m_PouchData;
    public SpaItemData m_ConcealerData;


	public List<UnityEngine.Vector2> m_PaintPosList = null;
	public List<UnityEngine.Vector2> m_NozzlePos = null;
	public List<UnityEngine.Vector3> m_CucumberPos = null;

	public bool canDrag = true;
	public List<int> m_PimpleSwabData = new List<int>();
	public List<int> m_PimpleData = new List<int>();

	/// <summary>
	/// Private, so Instance is the only way to get the object; the fixed positions are built once
	/// here.
	/// </summary>
	private SpaData()
	{
		InitSpaData();
	}

	public static SpaCharacterControl CharacterControl { get { return Instance.m_CharacterControl; } }
	public static SpaParticleControl Particle { get { return Instance.m_Particle; } }

	public static SpaData Instance
	{
		get
		{
			if (_this == null)
			{
				_this = new SpaData();
			}
			return _this;
		}
	}

    /// <summary>
    /// Step order for the category list. PimpleSwab is left out, and Perfume is included even
    /// though it has no overlay texture.
    /// </summary>
    public static SpaCategory[] GetCategory()
    {
        SpaCategory[] category = new SpaCategory[]
        {
                SpaCategory.Cleanser,
                SpaCategory.Mask,
                SpaCategory.Pimple,
                SpaCategory.Nosestrip,
                SpaCategory.Steam,
                SpaCategory.Pouch,
                SpaCategory.Concealer,
                SpaCategory.Perfume
        };
        return category;
    }


    private void InitSpaData()
    {
        m_PimplePos = new Vector2[] {
            new Vector2(0.5186f,0.5664f),
            new Vector2(0.5957f,0.5476f),
            new Vector2(0.5781f,0.4639f),
            new Vector2(0.3839f,0.3135f),
            new Vector2(0.4277f,0.2354f),
            new Vector2(0.6709f,0.3281f),
            new Vector2(0.7471f,0.2871f)
        };
        // Two pouch spots and four concealer spots; SpaItemData.IsAllFinished compares finished
        // entries against these counts.
        m_PouchData = new SpaItemData(new Vector2(0.3574f, 0.373f), new Vector2(0.7461f, 0.373f));
        m_ConcealerData = new SpaItemData(new Vector2(0.48f, 0.236f), new Vector2(0.453f, 0.297f), new Vector2(0.72f, 0.233f), new Vector2(0.758f, 0.291f));
    }

    /// <summary>
    /// Rebuilds eight paint points and seven nozzle points, so each call restarts cleanser
    /// progress. The nozzle list leaves out (0.48, 0.27).
    /// </summary>
    public void InitCleanserData()
    {
        m_PaintPosList = new List<UnityEngine.Vector2>();
        m_PaintPosList.Add(new UnityEngine.Vector2(0.59f, 0.18f));
        m_PaintPosList.Add(new UnityEngine.Vector2(0.453f, 0.297f));
        m_PaintPosList.Add(new UnityEngine.Vector2(0.48f, 0.27f));
        m_PaintPosList.Add(new UnityEngine.Vector2(0.719f, 0.272f));
        m_PaintPosList.Add(new UnityEngine.Vector2(0.592f, 0.423f));
        m_PaintPosList.Add(new UnityEngine.Vector2(0.508f, 0.52f));
        m_PaintPosList.Add(new UnityEngine.Vector2(0.7f, 0.546f));
        m_PaintPosList.Add(new UnityEngine.Vector2(0.579f, 0.561f));


        m_NozzlePos = new List<UnityEngine.Vector2>();
        m_NozzlePos.Add(new UnityEngine.Vector2(0.59f, 0.18f));
        m_NozzlePos.Add(new UnityEngine.Vector2(0.453f, 0.297f));
        m_NozzlePos.Add(new UnityEngine.Vector2(0.719f, 0.272f));
        m_NozzlePos.Add(new UnityEngine.Vector2(0.592f, 0.423f));
        m_NozzlePos.Add(new UnityEngine.Vector2(0.508f, 0.52f));
        m_NozzlePos.Add(new UnityEngine.Vector2(0.7f, 0.546f));
        m_NozzlePos.Add(new UnityEngine.Vector2(0.579f, 0.561f));
    }

    /// <summary>
    /// Two cucumber slots; InCucumberState and InCucumberFinished derive progress from how many
    /// slots remain.
    /// </summary>
    public void InitMaskData()
    {
        m_CucumberPos = new List<Vector3>();

        m_CucumberPos.Add(new UnityEngine.Vector3(-332, 316, 0));
        m_CucumberPos.Add(new UnityEngine.Vector3(-143, 316, 0));
    }

    /// <summary>
    /// Hands out slots in list order and removes each one; on a missing or empty list it logs an
    /// error and returns the zero vector.
    /// </summary>
    public Vector3 GetCucumberPos()
    {
        if (m_CucumberPos == null || m_CucumberPos.Count == 0)
        {
            Debug.LogError(" GetCucumberPos null");
            return Vector3.zero;
        }

        Vector3 outPos = m_CucumberPos[0];
        m_CucumberPos.RemoveAt(0);
        return outPos;
    }

    /// <summary>
    /// Removes and returns the slot closest to pos. For example, pos (-300, 316, 0) is 32 from the
    /// first slot and 157 from the second, so the first slot is taken.
    /// </summary>
    public Vector3 GetCucumberNearPos(Vector3 pos)
    {
        if (m_CucumberPos == null || m_CucumberPos.Count == 0)
        {
            Debug.LogError(" GetCucumberPos null");
            return Vector3.zero;
        }

        int index = -1;
        float minDis = 10000;

        var count = m_CucumberPos.Count;
        for (int i = 0; i < count; i++)
        {
            float temp = (m_CucumberPos[i] - pos).magnitude;
            if (temp < minDis)
            {
                minDis = temp;
                index = i;
            }
        }
        Vector3 outPos = m_CucumberPos[index];
        m_CucumberPos.RemoveAt(index);

        return outPos;
    }

    /// <summary>
    /// True once any slot has been taken, because the count is no longer 2; it stays true after
    /// both are gone.
    /// </summary>
    public bool InCucumberState()
    {
        return !(m_CucumberPos.Count == 2);
    }

    public bool InCucumberFinished()
    {
        return m_CucumberPos.Count == 0;
    }

    /// <summary>
    /// Called from SpaCharacterControl.InitCharacter at scene start.
    /// </summary>
    public void InitPimpleData()
    {
        m_PimpleSwabData.Clear();
        m_PimpleData.Clear();
    }

    /// <summary>
    /// No duplicate check, so the same index can be stored more than once; the Contains checks
    /// below still answer correctly.
    /// </summary>
    public void AddPimple(int index)
    {
        m_PimpleData.Add(index);
    }

    public void AddPimpleSwab(int index)
    {
        m_PimpleSwabData.Add(index);
    }

    public bool ContainsPimpleSwab(int index)
    {
        return m_PimpleSwabData.Contains(index);
    }

    public bool ContainsPimpleZhen(int index)
    {
        return m_PimpleData.Contains(index);
    }

    public bool IsCleaserFinished()
    {
        // The cleanser step is done once every point from InitCleanserData has been removed.
        return SpaData.Instance.m_PaintPosList.Count == 0;
    }
}
