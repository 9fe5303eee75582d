/*
 * Tracks a set of finished entries of any type, ignoring duplicates, and reports how many there
 * are or their share of a given maximum.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 进度条数据类
/// </summary>
public class SceneProcessData<T>
{
    private List<T> m_FinishedData;

    public SceneProcessData()
    {
        m_FinishedData = new List<T>();
    }

    public void AddFinished(T category)
    {
        if (!m_FinishedData.Contains(category))
        {
            m_FinishedData.Add(category);
        }
    }

    public int GetFinishedCount()
    {
        return m_FinishedData.Count;
    }

    public float GetFinishedScore(int MaxCount)
    {
        // A maximum of zero returns 0 instead of dividing; otherwise 3 finished of 4 gives 0.75,
        // and the result is not capped at 1.
        if (MaxCount == 0) return 0;
        return (float)m_FinishedData.Count / (float)MaxCount;
    }

}
