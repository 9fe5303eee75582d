/*
 * Holds one scene's saved progress: the bar value, the value of stars not yet collected, and a
 * list of completed items without duplicates; Clear resets all three.
 */
using UnityEngine;
using System.Collections.Generic;
using TabTale.Zenmenia;

public class SceneProcessData
{
    public GameSceneID sceneID;

    private List<GameItemID> m_CompletedItems = new List<GameItemID>();
    public SceneProcessData(GameSceneID pID)
    {
        this.sceneID = pID;
    }

    public int SceneValue { get; set; }

    public int SceneValue_Unpick { get; set; }

    public int CompleteTime 
    {
        get
        {
            // The count is read from SceneCountData for the scene GameData marks as current, not
            // for sceneID.
            return SceneCountData.Instance.Get(TabTale.Zenmenia.GameData.Instance.CurSceneID);
        }
    }

    public void AddItem(GameItemID ID)
    {
        if (!m_CompletedItems.Contains(ID))
        {
            m_CompletedItems.Add(ID);
        }

    }

    public bool IsItemCompleted(GameItemID ID)
    {
        return m_CompletedItems.Contains(ID);
    }

    public void Clear()
    {
        m_CompletedItems.Clear();
        this.SceneValue_Unpick = 0;
        this.SceneValue = 0;
    }
}
